/*
 * Plain data classes that carry search filters, purchases, subscriptions, settlements,
 * notifications, groups and payment responses between the app's screens, its local store and
 * remote calls. Almost every member is an auto-property with no logic, so values are whatever the
 * caller or deserializer assigns, and reference-typed members start as null. Models that inherit
 * ApiResponse carry an Error flag and a Message next to their own data. ClientNotificationModel,
 * PendingGiftScores and ScoreBookPurchaseModel raise PropertyChanged so bound views refresh, and
 * in ClientNotificationModel setting IsRead also rewrites the Status and StatusColor display pair.
 * SignUpModel carries SQLite attributes for local table storage.
 */
using System;
using System.Collections.Generic;

namespace IxdeVex
{
    /// <summary>
    /// Search filter bundle. Every filter is a non-nullable int or decimal, so a filter the caller
    /// never sets arrives as 0 rather than null, and the consumer has to decide what 0 means for
    /// each field.
    /// </summary>
    public class AdvancedSearchParams
    {
        public int ComposerId { get; set; }
        public int GenreId { get; set; }
        public int Theme { get; set; }
        public int Level { get; set; }
        public int Period{ get; set; }
        public decimal MinPrice { get; set; }
        public decimal MaxPrice { get; set; }
        /// <summary>
        /// The name is spelled SortyBy, so any name-based serialization matches that exact
        /// spelling. It is an int whose allowed range nothing in this class limits.
        /// </summary>
        public int SortyBy { get; set; }
        public Guid ClientId { get; set; }
    }
    /// <summary>
    /// Inherits Error and Message, so one object returns both the balance figures and the outcome
    /// of the call that produced them.
    /// </summary>
    public class ClientBalanceModel: ApiResponse
    {
        public Guid ClientId { get; set; }
        public decimal PurchaseBalance { get; set; }
        public decimal MonthBonus { get; set; }
        /// <summary>
        /// The two pending flags and HasHistory are independent booleans, and nothing here keeps
        /// them consistent with the balance amounts.
        /// </summary>
        public bool HasPendingPurchaseSettlement { get; set; }
        public bool HasPendingBonusSettlement { get; set; }
        public bool HasHistory { get; set; }
    }
    /// <summary>
    /// Amount and AmountString are separate properties, and Status and StatusColor are display
    /// strings separate from the IsPending, IsPaid and IsRejected flags. Whoever fills the model
    /// has to keep each pair in step, because nothing here derives one from the other.
    /// </summary>
    public class SettlementModel
    {
        public Guid Id { get; set; }
        public Guid ClientId { get; set; }
        public int TypeId { get; set; }
        public decimal Amount { get; set; }
        public string AmountString { get; set; }
        public string Reference { get; set; }
        public string PaymentDetails { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool IsPending { get; set; }
        public bool IsPaid { get; set; }
        /// <summary>
        /// Nullable, so it has three states: true, false, and null when no value was supplied.
        /// </summary>
        public bool? IsRejected { get; set; }
        public string Notes{ get; set; }
        public string SettlementTypeName { get; set; }
        public string Status { get; set; }
        public string StatusColor { get; set; }
    }

    public class UserProfile
    {
        public string Fullname { get; set; }
        public string About { get; set; }
        public int TotalScores { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Photo { get; set; }
        public DateTime CreatedDate { get; set; }
        public string SubscriberTypeName { get; set; }
        public int FollowersCount { get; set; }
        public int FollowingsCount { get; set; }
        /// <summary>
        /// Follower and following data are held as single strings rather than collections, so any
        /// splitting or parsing happens outside this class. FollowersCount and FollowingsCount are
        /// not computed from them.
        /// </summary>
        public string FollowersArray { get; set; }
        public string FollowingsArray { get; set; }
    }
    /// <summary>
    /// Pairs a boolean with a day count. The two are set independently and nothing here checks that
    /// they agree.
    /// </summary>
    public class ExpiryPrompt
    {
        public bool AboutHasExpired { get; set; }
        public int Days { get; set; }
    }
    public class GroupMemberModel
    {
        public Guid Id { get; set; }
        public Guid GroupId { get; set; }
        public Guid ClientId { get; set; }
        public DateTime CreatedDate { get; set; }
        public string MemberName { get; set; }
        public int SubscriptionTypeId { get; set; }
        public string SubscriptionTypeName { get; set; }
        public string Username{ get; set; }
    }
    public class AddMembersToGroupModel
    {
        public Guid GroupId { get; set; }
        /// <summary>
        /// Not initialized, so it is null until assigned, and code that enumerates it must handle
        /// null as well as an empty list.
        /// </summary>
        public List<Guid> NewMembers { get; set; }
    }
    public class NewGroupModel
    {
        public Guid CreatedBy { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// Starts as null until a caller assigns a list. Duplicate ids in the list are not filtered
        /// here.
        /// </summary>
        public List<Guid> MemberIdList { get; set; }
    }

    /// <summary>
    /// Purchase record in which amounts are nullable, so "not supplied" stays distinct from zero.
    /// Card fields and mobile-number fields sit side by side, and nothing here enforces which
    /// subset is filled for a given PaidBy value.
    /// </summary>
    public class ScorePurchaseModel
    {
        public Guid Id { get; set; }
        public Guid ClientId { get; set; }
        public Guid ScoreId { get; set; }
        public decimal? Price { get; set; }
        public decimal? Discount { get; set; }
        public decimal? AmountDue { get; set; }
        public bool StaffIncluded { get; set; }
        /// <summary>
        /// StaffIncluded above is a plain bool, while this and the other inclusion flags are
        /// nullable, so only these can be absent.
        /// </summary>
        public bool? SolfaIncluded { get; set; }
        public bool? LyricsIncluded { get; set; }
        public bool? HumanRecordingIncluded { get; set; }
        public string PaidBy { get; set; }
        public int? NetworkId { get; set; }
        public string DebitNumber { get; set; }
        public string CardType { get; set; }
        public string CardName { get; set; }
        public string CCV { get; set; }
        public string Expiry { get; set; }
        public string CardNumber { get; set; }
        public DateTime CreatedDate { get; set; }
        public string TransReference { get; set; }
        /// <summary>
        /// The gift fields IsGift, PurchasedFor, Redeemed and GiftBy are all nullable and set
        /// independently of each other.
        /// </summary>
        public bool? IsGift { get; set; }
        public Guid? PurchasedFor { get; set; }
        public bool? Redeemed { get; set; }
        public string ClientName { get; set; }
        public string NetworkName { get; set; }
        public Guid? GiftBy { get; set; }
        /// <summary>
        /// Null unless assigned. It lets one purchase carry several group ids.
        /// </summary>
        public List<Guid> GroupIds { get; set; }
        public bool IsDollarPayment { get; set; }

    }
    /// <summary>
    /// Subscription update. ExpiryDate is nullable, so a record can exist without an end date.
    /// NumberOfMonths defaults to 0 when unset.
    /// </summary>
    public class UpdateClientSubscriptionModel
    {
        public Guid Id { get; set; }
        public Guid ClientId { get; set; }
        public int SubscriptionTypeId { get; set; }
        public decimal? AmountPaid { get; set; }
        public string PaidBy { get; set; }
        public int? NetworkId { get; set; }
        public string DebitPhoneNumber { get; set; }
        public string CardType { get; set; }
        public string CardName { get; set; }
        public string CCV { get; set; }
        public string Expiry { get; set; }
        public string CardNumber { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string TransReference { get; set; }
        public string ClientName { get; set; }
        /// <summary>
        /// Declared as int, unlike the string display names elsewhere in this model, so it cannot
        /// take a network's text name directly.
        /// </summary>
        public int NetworkName  { get; set; }
        public string SubscriberTypeName  { get; set; }
        public int NumberOfMonths { get; set; }
        public bool IsDollarPayment { get; set; }
        public int SelectedPackageId { get; set; }
    }

    /// <summary>
    /// NumberOfCopies, ComposerId and GenreId are nullable, so a request can name a score without a
    /// count or category. The *Name fields are display values filled separately from the ids.
    /// </summary>
    public class HardCopyRequestModel
    {
        public Guid Id { get; set; }
        public Guid ClientId { get; set; }
        public string TitleOfScore { get; set; }
        public int? ComposerId { get; set; }
        public int? GenreId { get; set; }
        public int? NumberOfCopies { get; set; }
        public string ClientName { get; set; }
        public string ComposerName { get; set; }
        public string GenreName { get; set; }
    }

    public class NotFoundSearchRequestModel
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Nullable here, unlike the request model above, so a not-found request can be recorded
        /// without any client attached.
        /// </summary>
        public Guid? ClientId { get; set; }
        public string TitleOfScore { get; set; }
        public int? GenreId { get; set; }
        public int? ComposerId { get; set; }
        public DateTime RequestDate { get; set; }
        public string ClientName { get; set; }
        public string ComposerName { get; set; }
        public string GenreName { get; set; }
    }

    public class CommentModel
    {
        public Guid ClientId { get; set; }
        public Guid ScoreId { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Extends NameValuePair with a Price and Discount plus a separate USD figure. Nothing here
    /// computes USD from Price or applies Discount.
    /// </summary>
    public class SubscribtionTypeModel : NameValuePair
    {
        public decimal Price { get; set; }
        public decimal Discount { get; set; }
        public decimal USD { get; set; }
    }

    /// <summary>
    /// Notification row for bound views. Assigning IsRead rewrites the Status and StatusColor
    /// display pair, and each of the three raises its own change event.
    /// </summary>
    public class ClientNotificationModel: System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public Guid Id { get; set; }
        public Guid ClientId { get; set; }
        public int NotificationTypeId { get; set; }
        public string Message { get; set; }
        public DateTime CreatedDate { get; set; }
        public string NotificationTypeName { get; set; }

        public bool HasMore { get; set; }
        /// <summary>
        /// A display string kept apart from CreatedDate. Nothing here formats one from the other.
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// A new instance starts with _isRead false while Status and StatusColor are null.
        /// Assigning false then returns at the guard below, so the unread labels appear only after
        /// a change from true to false or a direct Status assignment.
        /// </summary>
        private bool _isRead;
        public bool IsRead
        {
            get => _isRead;
            set
            {
                // Returns without raising anything when the value is unchanged, so repeated
                // assignments do not refresh bound views.
                if (_isRead == value)
                    return;

                _isRead = value;

                // For example, setting true on an unread item assigns Status "Read", which raises
                // a Status event, then StatusColor "Gray", which raises a StatusColor event, and
                // only after both does the IsRead event below fire.
                if (_isRead)
                {
                    Status = "Read";
                    StatusColor = "Gray";
                }
                else
                {
                    Status = "Unread";
                    // The unread state uses a hex color string where the read state uses a named
                    // color, so consumers must accept both forms.
                    StatusColor = "#ED467C";
                }

                // CallerMemberName fills in "IsRead" here, because the call sits inside that
                // property's setter.
                OnPropertyChanged();
            }
        }
        private string _status;
        public string Status
        {
            get { return _status; }
            set
            {
                // String equality compares values, so assigning an equal string raises no event,
                // and null compares equal to null.
                if (_status == value)
                    return;

                _status = value;
                OnPropertyChanged();
            }
        }

        private string _statusColor;
        public string StatusColor
        {
            get { return _statusColor; }
            set
            {
                if (_statusColor == value)
                    return;

                _statusColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The null-conditional invoke makes raising an event with no subscribers a no-op. The name
        /// defaults to the calling member through CallerMemberName.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// TotalAmtDue is stored rather than calculated from Price and Discount, so the caller sets it.
    /// IsFree is a separate flag and does not zero any amount.
    /// </summary>
    public class PurchaseModel
    {
        public Guid ScoreId { get; set; }
        public decimal Price { get; set; }
        public decimal Discount { get; set; }
        public decimal TotalAmtDue { get; set; }
        public string PayBy { get; set; }
        public int? NetworkId { get; set; }
        public bool IsFree { get; set; }
        public Guid ClientId { get; set; }
        public string MomoNumber { get; set; }
        public string CardNumber { get; set; }
        public string CardExpDate { get; set; }
        public string CardCVV { get; set; }
        public string CardName { get; set; }
        public int SubscriberType { get; set; } 
    }

    /// <summary>
    /// Shop request that also carries Error and Message. The three dates are nullable so unset
    /// stages stay null, and Countdown is preformatted text.
    /// </summary>
    public class ShopRequestModel : ApiResponse
    {
        public Guid Id { get; set; }
        public Guid ClientId { get; set; }
        public string Phone { get; set; }
        public string WhatsAppNumber { get; set; }
        public string Email { get; set; }
        public DateTime? RequestDate { get; set; }
        public DateTime? ExpectedApprovalDate { get; set; }
        public bool IsApproved { get; set; }
        public DateTime? ApprovalDate { get; set; }
        public string Photo { get; set; }
        public string Countdown { get; set; }
        public bool IsSuspended { get; set; }
    }

    /// <summary>
    /// Reminder state is spread across DailyReminders (nullable DateTime), ReminderOn and the
    /// ReminderTime string. These are independent properties that nothing here synchronizes.
    /// </summary>
    public class NotificationSettingsModel
    {
        public Guid Id { get; set; }
        public Guid ClientId { get; set; }
        public bool NewFollower { get; set; }
        public bool ScoreAddedToFavorites { get; set; }
        public bool ScoreComment { get; set; }
        public bool ScorePurchased { get; set; }
        public bool Events { get; set; }
        public DateTime? DailyReminders { get; set; }
        public bool ReminderOn { get; set; }
        public bool ScoreViewed { get; set; }
        public string ReminderTime{ get; set; }
    }
    public class UpdateReminder
    {
        public Guid ClientId { get; set; }
        public bool IsEnabled { get; set; }
        public string TimeString { get; set; }
        /// <summary>
        /// A double whose unit this class does not fix. It travels next to TimeString without being
        /// applied to it.
        /// </summary>
        public double Offset { get; set; }
    }

    /// <summary>
    /// Two dates with no check that End is after Start.
    /// </summary>
    public class StartEndOfMonth
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    public class AppPersonalizationModel
    {
        public Guid Id { get; set; }
        public Guid ClientId { get; set; }
        public int? FavComposer { get; set; }
        public int? FavStyle { get; set; }
        public int? FavTheme { get; set; }
        public int? MusicLevelId { get; set; }
    }

    public class NewSubscriberModel
    {
        public Guid ClientId { get; set; }
        public decimal TotalAmtDue { get; set; }
        /// <summary>
        /// PayBy is an int here but a string in PurchaseModel, so the value cannot be copied
        /// between the two models without a conversion.
        /// </summary>
        public int PayBy { get; set; }
        public string MomoNumber { get; set; }
        public int NetworkId { get; set; }
        public string CardNumber { get; set; }
        public string CardExpDate { get; set; }
        public string CardCVV { get; set; }
        public string CardName { get; set; }
        public int SubscriberType { get; set; }
    }

    public class PaymentOrder
    {
        public decimal TotalAmt { get; set; }
        public string Narration { get; set; }
    }

    /// <summary>
    /// PortNumber is a string, so it has to be parsed to a number before any mail client can use
    /// it, and a non-numeric value fails at that point rather than here.
    /// </summary>
    public class MailServerSettingsModel
    {
        public string EmailAddress { get; set; }
        public string From { get; set; }
        public string HostName { get; set; }
        public string Password { get; set; }
        public string PortNumber { get; set; }
        public string Username { get; set; }
    }


    /// <summary>
    /// Score view data with three independent price forms: a float Price, a decimal PriceWithoutCcy
    /// and the Price_str text. Nothing here derives one from another.
    /// </summary>
    public class ScoreModel
    {
        public int GenreId { get; set; }
        public string GenreName { get; set; }
        public string ScoreImg { get; set; }
        public string UploadedByName { get; set; }
        public bool IsFav { get; set; }
        public bool IsWish { get; set; }
        public string Details { get; set; }
        public int PriceId { get; set; }
        public decimal PriceWithoutCcy { get; set; }
        public string UploadedById { get; set; }
        public string PdfThumbnail { get; set; }
        public string Title { get; set; }
        public Guid ScoreId { get; set; }
        public float Price { get; set; }
        public string Price_str { get; set; }
        public DateTime UploadDate { get; set; }
        public string PriceGenreSummary { get; set; }
        public int Comments { get; set; }
        public int Views { get; set; }
        public string Staff { get; set; }
        public string Solfa { get; set; }
        /// <summary>
        /// Typed as object, so it holds whatever a deserializer or caller assigns, and readers have
        /// to inspect its runtime type.
        /// </summary>
        public object Lyrics { get; set; }
        public string MidiPm3 { get; set; }
        public string HumanRecording { get; set; }
        public string FirstPage { get; set; }
        public string About { get; set; }
        /// <summary>
        /// A nested composer object that stays null unless filled, so readers must check it before
        /// reading its members.
        /// </summary>
        public AboutComposerModel AboutComposer { get; set; }
        public string HumanAudio { get; set; }
        public string MidiAudio { get; set; }
        public bool HasGroups { get; set; }
        public bool HasPendingGiftPurchases { get; set; }
        public int? DifficultyLevel { get; set; }
        public int? ThemeId { get; set; }
        public bool PendingEdit { get; set; }
        public bool PendingDelete { get; set; }
        /// <summary>
        /// A display pair set independently of PendingEdit, PendingDelete, IsSuspended and
        /// IsApproved. No flag updates these strings.
        /// </summary>
        public string Status { get; set; }
        public string StatusColor { get; set; }
        public bool IsTopScore { get; set; }
        public bool IsSuspended { get; set; }
        public bool IsApproved { get; set; }

    }

    /// <summary>
    /// Transcription job record. CreatedDate and ResponseDate are nullable, so a job without a
    /// response has a null ResponseDate, and IsCompleted is a separate flag.
    /// </summary>
    public class ClientTransriptionModel
    {
        public Guid Id { get; set; }
        public int TransciptionTypeId { get; set; }
        public Guid ClientId { get; set; }
        public string Title { get; set; }
        public string InitialFile { get; set; }
        public string ResultFile { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool IsActive { get; set; }
        public DateTime? ResponseDate { get; set; }
        public bool IsCompleted { get; set; }
        public string Status { get; set; }
        public string StatusColor{ get; set; }
        public string TrascriptionTypeName { get; set; }
        public bool Showdownload { get; set; }

    }

    /// <summary>
    /// Only IsOn raises PropertyChanged. Changing any other property after binding leaves views
    /// showing the old value.
    /// </summary>
    public class PendingGiftScores : System.ComponentModel.INotifyPropertyChanged
    {

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Id is a string while ScoreId is a Guid, so matching the two requires a conversion.
        /// </summary>
        public string Id { get; set; }
        public string Benefactor { get; set; }
        public string ScoreTitle { get; set; }
        public string ServerUrl{ get; set; }
        public DateTime Date { get; set; }
        public string DateString { get; set; }
        public Guid ScoreId { get; set; }
        public decimal Price { get; set; }
        public int GenreId { get; set; }
        public string PayBy { get; set; }

        private bool _isOn;
        public bool IsOn
        {
            get => _isOn;
            set
            {
                // Equal values return early, so toggling to the current state raises no event.
                if (_isOn == value)
                    return;

                _isOn = value;
                OnPropertyChanged();
            }
        }

        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Same shape as WishItemItemModel below, but with no shared base type the two cannot be passed
    /// interchangeably.
    /// </summary>
    public class FavoriteItemModel
    {
        public Guid Id { get; set; }
        public Guid ClientId { get; set; }
        public Guid ScoreId { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ScoreTitle { get; set; }
        public string Price_str { get; set; }
        public string PdfThumbnail { get; set; }
    }

    public class WishItemItemModel
    {
        public Guid Id { get; set; }
        public Guid ClientId { get; set; }
        public Guid ScoreId { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ScoreTitle { get; set; }
        public string Price_str { get; set; }
        public string PdfThumbnail { get; set; }
    }

    /// <summary>
    /// Holds the same five fields that open UserProfile, without photo or follower data.
    /// </summary>
    public class AboutComposerModel
    {
        public string Fullname { get; set; }
        public string About { get; set; }
        public int TotalScores { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
    }
    public class CaroselItem
    {
        public string Image{ get; set; }
        public string Text { get; set; }
        public int GenreId { get; set; }
    }


    /// <summary>
    /// Stored locally as well as returned from calls. Its Error and Message come from ApiResponse.
    /// </summary>
    public class SignUpModel : ApiResponse
    {
        /// <summary>
        /// sqlite-net assigns this key on insert, so new rows leave it at 0 and read the generated
        /// value afterwards.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public string Fname { get; set; }
        public string Lname { get; set; }
        public string Email { get; set; }
        public string Username { get; set; }
        public string Phone { get; set; }
        public int CountryId { get; set; }
        public int ComposerId { get; set; }
        public int MusicLevel { get; set; }
        public int GenreId { get; set; }
        public string CountryName { get; set; }
        public string ComposerName { get; set; }
        public string MusicLevelName { get; set; }
        public string GenreName { get; set; }
        /// <summary>
        /// UserId is the account's Guid and is separate from the local integer Id above.
        /// </summary>
        public Guid UserId { get; set; }
        public string SubscriberTypeName { get; set; }
        public int SubscriberTypeId { get; set; }
        public bool AccountSuspended { get; set; }
        public string VerifyBy { get; set; }
    }

    /// <summary>
    /// Base for response-shaped models. Error defaults to false and Message to null when a response
    /// omits them.
    /// </summary>
    public class ApiResponse
    {
        public bool Error { get; set; }
        public string Message { get; set; }
    }

    public class ChangePinModel
    {
        public Guid ClientId { get; set; }
        public string OldPin { get; set; }
        public string NewPin { get; set; }
    }

    /// <summary>
    /// Carries only the new PIN, unlike ChangePinModel, which also sends the old one.
    /// </summary>
    public class ReplacePinModel
    {
        public Guid ClientId { get; set; }
        public string NewPin { get; set; }
    }

    public class MarkSalesAsRedeemed
    {
        public Guid ClientId { get; set; }
        /// <summary>
        /// Null unless assigned. Duplicate ids are not removed here.
        /// </summary>
        public List<Guid> SaleIds { get; set; }
    }

    /// <summary>
    /// Edit proposal for a score. The lookup ids are nullable so an edit can leave them unset, and
    /// approval and rejection are recorded through separate nullable dates plus IsApproved.
    /// </summary>
    public class EditScoreModel
    {
        public Guid Id { get; set; }
        public Guid ScoreId { get; set; }
        public int? PriceId { get; set; }
        public int? StyleId { get; set; }
        public int? DifficultyLevelId { get; set; }
        public int? ThemeId { get; set; }
        public string About { get; set; }
        public string Title { get; set; }
        public string Mp3 { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool IsApproved { get; set; }
        public DateTime? ApprovalDate { get; set; }
        public DateTime? RejectDate { get; set; }
        public string RejectComment { get; set; }
        public Guid ClientId { get; set; }
    }

    public class ScoreBookItemModel
    {
        public string Title { get; set; }
        public string Type { get; set; }
        public string Date { get; set; }
        public int Id { get; set; }
        public string EncryptedFile { get; set; }
        public string ServerReference{ get; set; }
    }

    /// <summary>
    /// Purchase data in the same shape as ScorePurchaseModel, except that StaffIncluded is nullable
    /// here. It adds GenreId, display fields and an IsOn toggle, and only IsOn notifies bound
    /// views.
    /// </summary>
    public class ScoreBookPurchaseModel: System.ComponentModel.INotifyPropertyChanged
    {    
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public Guid Id { get; set; }
        public Guid ClientId { get; set; }
        public Guid ScoreId { get; set; }
        public decimal? Price { get; set; }
        public decimal? Discount { get; set; }
        public decimal? AmountDue { get; set; }
        public bool? StaffIncluded { get; set; }
        public bool? SolfaIncluded { get; set; }
        public bool? LyricsIncluded { get; set; }
        public bool? HumanRecordingIncluded { get; set; }
        public string PaidBy { get; set; }
        public int? NetworkId { get; set; }
        public string DebitNumber { get; set; }
        public string CardType { get; set; }
        public string CardName { get; set; }
        public string CCV { get; set; }
        public string Expiry { get; set; }
        public int GenreId { get; set; }
        public string CardNumber { get; set; }
        public DateTime CreatedDate { get; set; }
        public string TransReference { get; set; }
        public bool? IsGift { get; set; }
        public Guid? PurchasedFor { get; set; }
        public bool? Redeemed { get; set; }
        public Guid? GiftBy { get; set; }

        public string ScoreTitle { get; set; }
        public string FileUrl { get; set; }
        public string FileType { get; set; }
        public string DateString { get; set; }

        private bool _isOn;
        public bool IsOn
        {
            get => _isOn;
            set
            {
                // Unchanged values return early, so no event is raised.
                if (_isOn == value)
                    return;

                _isOn = value;
                OnPropertyChanged();
            }
        }

        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Lower-case property names match the snake_case payload field names, so a name-matching
    /// deserializer can fill them without attributes.
    /// </summary>
    public class InitializeTransactionResponse
    {
        public bool status { get; set; }
        public string message { get; set; }
        /// <summary>
        /// Null when the payload has no data object, so status and message must be checked before
        /// reading it.
        /// </summary>
        public InitData data { get; set; }
    }

    public class InitData
    {
        public string authorization_url { get; set; }
        public string access_code { get; set; }
        public string reference { get; set; }
    }

    public class Mobile_Money
    {
        public string phone { get; set; }
        public string provider { get; set; }
    }

    public class MomoInitiateResponse
    {
        public bool status { get; set; }
        public string message { get; set; }
        /// <summary>
        /// The same pattern as InitData: data may be null, and reference links the initiated
        /// payment to later lookups.
        /// </summary>
        public DataObj data { get; set; }
    }

    public class DataObj
    {
        public string reference { get; set; }
        public string status { get; set; }
        public string display_text { get; set; }
    }

    /// <summary>
    /// TypeId is an int whose meaning this class does not define. Amt is a decimal with no sign or
    /// range check.
    /// </summary>
    public class InitMomoPayRequestModel
    {
        public int TypeId { get; set; }
        public decimal Amt { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Subtotal is stored, not computed from Price, Discount and MemberCount, so the producer must
    /// fill it consistently.
    /// </summary>
    public class GroupSummary
    {
        public Guid GroupId { get; set; }
        public string GroupName { get; set; }
        public int MemberCount { get; set; }
        public string Details { get; set; }
        public decimal Price { get; set; }
        public decimal Discount { get; set; }
        public decimal Subtotal { get; set; }
    }

    /// <summary>
    /// Carries the same Price, Discount and Subtotal trio as GroupSummary, again with no
    /// calculation here.
    /// </summary>
    public class AppUser
    {
        public Guid UserId { get; set; }
        public string Username { get; set; }
        public int SubscriberTypeId { get; set; }
        public string SubscriberTypeName { get; set; }
        public decimal Price { get; set; }
        public decimal Discount { get; set; }
        public decimal Subtotal { get; set; }
    }

    public class TabListItem
    {
        public string Title { get; set; }
        public string Details { get; set; }
        public string Img { get; set; }
        public string CommandText { get; set; }
        /// <summary>
        /// An int for display order. Duplicate or missing values are not checked, so any sorting is
        /// decided by the caller.
        /// </summary>
        public int Order { get; set; }
        public int FileCount { get; set; }
        public bool IsOn { get; set; }
    }

    public class ContactUsModel
    {
        public string Phone { get; set; }
        public string Email { get; set; }
        public string WhatsappLine { get; set; }
        public string Twitter { get; set; }
        public string Facebook { get; set; }
        public string Telegram { get; set; }
    }

    public class AppSettingsModel
    {
        public string Privacy { get; set; }
        public string TermsAndConditions { get; set; }
    }

    public class AppSmsModel
    {
        public string Message { get; set; }
        /// <summary>
        /// ClientId is a string here, while other models use Guid, so it needs a conversion before
        /// it can be compared with them.
        /// </summary>
        public string ClientId { get; set; }
        public string Phone { get; set; }
        public bool IsSent { get; set; }
    }
}
