// Stand-in for the ElnoVik backend's database: the server's whole state, in memory, seeded from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace ElnoVikServer
{
	public class Lookup
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public decimal Value { get; set; }
		public string Img { get; set; }
		public string Code { get; set; }
	}

	public class PlanType
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public decimal Price { get; set; }
		public decimal USD { get; set; }
		public decimal Discount { get; set; }
	}

	public class Settings
	{
		public string Privacy { get; set; }
		public string TermsAndConditions { get; set; }
		public decimal ScoreUSDPrice { get; set; }
		public decimal UsdToGhs { get; set; }
		public decimal ComposerSharePercent { get; set; }
		public int ShopApprovalDays { get; set; }
		public Dictionary<string, string> ShareLinks { get; set; } = new Dictionary<string, string>();
		public Dictionary<string, string> Contact { get; set; } = new Dictionary<string, string>();
		public Dictionary<string, string> MailServer { get; set; } = new Dictionary<string, string>();
	}

	public class User
	{
		public Guid UserId { get; set; }
		public string Username { get; set; }
		public string Pin { get; set; }
		public string Fname { get; set; }
		public string Lname { get; set; }
		public string Email { get; set; }
		public string Phone { get; set; }
		public int CountryId { get; set; }
		public int GenreId { get; set; }
		public int MusicLevel { get; set; }
		public int ComposerId { get; set; }
		public int? ThemeId { get; set; }
		public int SubscriberTypeId { get; set; } = 1;
		public DateTime? SubscriptionExpiry { get; set; }
		public bool AccountSuspended { get; set; }
		public string DeviceId { get; set; }
		public string About { get; set; }
		public string Photo { get; set; }
		public DateTime CreatedDate { get; set; }
		public DateTime? DeleteRequested { get; set; }
		public List<Guid> Followers { get; set; } = new List<Guid>();
		public List<Guid> Followings { get; set; } = new List<Guid>();
		public NotifySwitches Notify { get; set; } = new NotifySwitches();
		public decimal BonusEarned { get; set; }
		public string FullName => (Fname + " " + Lname).Trim();
	}

	public class NotifySwitches
	{
		public Guid Id { get; set; } = Guid.NewGuid();
		public bool NewFollower { get; set; } = true;
		public bool ScoreAddedToFavorites { get; set; } = true;
		public bool ScoreComment { get; set; } = true;
		public bool ScorePurchased { get; set; } = true;
		public bool ScoreViewed { get; set; } = true;
		public bool Events { get; set; } = true;
		public bool ReminderOn { get; set; }
		public string ReminderTime { get; set; } = "08:00:00";
		public double ReminderOffset { get; set; }
	}

	public class Score
	{
		public Guid ScoreId { get; set; }
		public string Title { get; set; }
		public int GenreId { get; set; }
		public int PriceId { get; set; }
		public int? ThemeId { get; set; }
		public int? DifficultyLevel { get; set; }
		public int ComposerId { get; set; }
		public string About { get; set; }
		public DateTime UploadDate { get; set; }
		public Guid UploadedById { get; set; }
		public string Staff { get; set; }
		public string FirstPage { get; set; }
		public string Solfa { get; set; }
		public string Lyrics { get; set; }
		public string HumanRecording { get; set; }
		public string MidiPm3 { get; set; }
		public string PdfThumbnail { get; set; }
		public int Views { get; set; }
		public bool IsApproved { get; set; }
		public bool IsSuspended { get; set; }
		public bool PendingEdit { get; set; }
		public bool PendingDelete { get; set; }
	}

	public class Sale
	{
		public Guid Id { get; set; }
		public Guid ClientId { get; set; }
		public Guid ScoreId { get; set; }
		public decimal Price { get; set; }
		public decimal Discount { get; set; }
		public decimal AmountDue { get; set; }
		public bool StaffIncluded { get; set; }
		public bool SolfaIncluded { get; set; }
		public bool LyricsIncluded { get; set; }
		public bool HumanRecordingIncluded { get; set; }
		public string PaidBy { get; set; }
		public int? NetworkId { get; set; }
		public string DebitNumber { get; set; }
		public string CardType { get; set; }
		public string CardName { get; set; }
		public string CardNumber { get; set; }
		public string Expiry { get; set; }
		public DateTime CreatedDate { get; set; }
		public string TransReference { get; set; }
		public bool IsGift { get; set; }
		public Guid? GiftBy { get; set; }
		public bool Redeemed { get; set; }
		public bool Rejected { get; set; }
		public bool IsDollarPayment { get; set; }
		public decimal Credit { get; set; }
	}

	public class SubscriptionPayment
	{
		public Guid Id { get; set; }
		public Guid ClientId { get; set; }
		public string Kind { get; set; }
		public int FromTypeId { get; set; }
		public int ToTypeId { get; set; }
		public int Months { get; set; }
		public decimal AmountPaid { get; set; }
		public string PaidBy { get; set; }
		public string TransReference { get; set; }
		public bool IsDollarPayment { get; set; }
		public DateTime CreatedDate { get; set; }
		public DateTime? NewExpiry { get; set; }
	}

	public class Item
	{
		public Guid Id { get; set; }
		public Guid ClientId { get; set; }
		public Guid ScoreId { get; set; }
		public DateTime CreatedDate { get; set; }
	}

	public class Comment
	{
		public Guid Id { get; set; }
		public Guid ClientId { get; set; }
		public Guid ScoreId { get; set; }
		public string Message { get; set; }
		public DateTime CreatedDate { get; set; }
	}

	public class ViewRecord
	{
		public Guid ScoreId { get; set; }
		public Guid ClientId { get; set; }
		public DateTime Date { get; set; }
	}

	public class Group
	{
		public Guid GroupId { get; set; }
		public Guid CreatedBy { get; set; }
		public string GroupName { get; set; }
		public DateTime CreatedDate { get; set; }
		public List<GroupMember> Members { get; set; } = new List<GroupMember>();
	}

	public class GroupMember
	{
		public Guid Id { get; set; }
		public Guid ClientId { get; set; }
		public DateTime CreatedDate { get; set; }
	}

	public class Notification
	{
		public Guid Id { get; set; }
		public Guid ClientId { get; set; }
		public int NotificationTypeId { get; set; }
		public string Message { get; set; }
		public DateTime CreatedDate { get; set; }
		public bool IsRead { get; set; }
	}

	public class ShopRequest
	{
		public Guid Id { get; set; }
		public Guid ClientId { get; set; }
		public string Phone { get; set; }
		public string WhatsAppNumber { get; set; }
		public string Email { get; set; }
		public DateTime RequestDate { get; set; }
		public DateTime ExpectedApprovalDate { get; set; }
		public bool IsApproved { get; set; }
		public DateTime? ApprovalDate { get; set; }
		public string Photo { get; set; }
		public bool IsSuspended { get; set; }
	}

	public class Transcription
	{
		public Guid Id { get; set; }
		public Guid ClientId { get; set; }
		public int TransciptionTypeId { get; set; }
		public string Title { get; set; }
		public string InitialFile { get; set; }
		public string ResultFile { get; set; }
		public DateTime CreatedDate { get; set; }
		public DateTime? ResponseDate { get; set; }
	}

	public class Settlement
	{
		public Guid Id { get; set; }
		public Guid ClientId { get; set; }
		public int TypeId { get; set; }
		public decimal Amount { get; set; }
		public string Reference { get; set; }
		public string PaymentDetails { get; set; }
		public DateTime CreatedDate { get; set; }
		public bool IsPaid { get; set; }
		public bool IsRejected { get; set; }
		public string Notes { get; set; }
		public bool IsPending => !IsPaid && !IsRejected;
	}

	public class Request
	{
		public Guid Id { get; set; }
		public string Kind { get; set; }
		public Guid? ClientId { get; set; }
		public string ClientName { get; set; }
		public string TitleOfScore { get; set; }
		public int? GenreId { get; set; }
		public int? ComposerId { get; set; }
		public int? NumberOfCopies { get; set; }
		public DateTime RequestDate { get; set; }
	}

	public class ScoreEdit
	{
		public Guid Id { get; set; }
		public Guid ScoreId { get; set; }
		public Guid ClientId { get; set; }
		public string Title { get; set; }
		public string About { get; set; }
		public int? StyleId { get; set; }
		public int? DifficultyLevelId { get; set; }
		public int? ThemeId { get; set; }
		public int? PriceId { get; set; }
		public DateTime CreatedDate { get; set; }
	}

	public class OutMessage
	{
		public string To { get; set; }
		public string Sender { get; set; }
		public string Title { get; set; }
		public string Text { get; set; }
		public DateTime Date { get; set; }
	}

	public class SmsLogEntry
	{
		public string Phone { get; set; }
		public string Message { get; set; }
		public string ClientId { get; set; }
		public bool IsSent { get; set; }
		public DateTime Date { get; set; }
	}

	public class PaystackTx
	{
		public long Id { get; set; }
		public string Reference { get; set; }
		public string AccessCode { get; set; }
		public decimal Amount { get; set; }
		public string Currency { get; set; }
		public string Email { get; set; }
		public List<string> Channels { get; set; }
		public string CallbackUrl { get; set; }
		public string Status { get; set; }
		public string Otp { get; set; }
		public DateTime CreatedAt { get; set; }
		public DateTime? PaidAt { get; set; }
		public string Phone { get; set; }
		public string Network { get; set; }
	}

	public class FlutterTx
	{
		public long Id { get; set; }
		public string TxRef { get; set; }
		public decimal Amount { get; set; }
		public string Currency { get; set; }
		public string RedirectUrl { get; set; }
		public string CustomerName { get; set; }
		public string CustomerEmail { get; set; }
		public string CustomerPhone { get; set; }
		public string Title { get; set; }
		public string Status { get; set; }
		public DateTime CreatedAt { get; set; }
		public DateTime? PaidAt { get; set; }
		public string First6 { get; set; }
		public string Last4 { get; set; }
		public string CardType { get; set; }
		public string CardExpiry { get; set; }
	}

	/// <summary>The server's state. Every handler works under <see cref="Sync"/>.</summary>
	public class Store
	{
		[JsonIgnore] public readonly object Sync = new object();
		[JsonIgnore] public string SeedImagesFolder;
		[JsonIgnore] public string UploadsFolder;
		// Set only by a test's own call, in-process: a request whose path it matches is dropped, as a lost connection drops it.
		[JsonIgnore] public Func<string, bool> Drops;

		public List<Lookup> Countries { get; set; } = new List<Lookup>();
		public List<Lookup> Genres { get; set; } = new List<Lookup>();
		public List<Lookup> MusicLevels { get; set; } = new List<Lookup>();
		public List<Lookup> Composers { get; set; } = new List<Lookup>();
		public List<Lookup> Themes { get; set; } = new List<Lookup>();
		public List<Lookup> DifficultyLevels { get; set; } = new List<Lookup>();
		public List<Lookup> Prices { get; set; } = new List<Lookup>();
		public List<Lookup> Formats { get; set; } = new List<Lookup>();
		public List<Lookup> SellableFormatPrices { get; set; } = new List<Lookup>();
		public List<Lookup> TranscriptionTypes { get; set; } = new List<Lookup>();
		public List<Lookup> Networks { get; set; } = new List<Lookup>();
		public List<Lookup> NotificationTypes { get; set; } = new List<Lookup>();
		public List<PlanType> SubscriptionTypes { get; set; } = new List<PlanType>();
		public Settings Settings { get; set; } = new Settings();

		public List<User> Users { get; set; } = new List<User>();
		public List<Score> Scores { get; set; } = new List<Score>();
		public List<Sale> Sales { get; set; } = new List<Sale>();
		public List<Group> Groups { get; set; } = new List<Group>();
		public List<Notification> Notifications { get; set; } = new List<Notification>();
		public List<ShopRequest> ShopRequests { get; set; } = new List<ShopRequest>();
		public List<Settlement> Settlements { get; set; } = new List<Settlement>();
		public List<Comment> Comments { get; set; } = new List<Comment>();
		public List<Transcription> Transcriptions { get; set; } = new List<Transcription>();

		public List<Item> Favorites { get; set; } = new List<Item>();
		public List<Item> WishList { get; set; } = new List<Item>();
		public List<ViewRecord> ViewLog { get; set; } = new List<ViewRecord>();
		public List<SubscriptionPayment> SubscriptionPayments { get; set; } = new List<SubscriptionPayment>();
		public List<Request> Requests { get; set; } = new List<Request>();
		public List<ScoreEdit> ScoreEdits { get; set; } = new List<ScoreEdit>();
		public List<OutMessage> SmsOutbox { get; set; } = new List<OutMessage>();
		public List<OutMessage> MailOutbox { get; set; } = new List<OutMessage>();
		public List<SmsLogEntry> SmsLog { get; set; } = new List<SmsLogEntry>();
		public List<PaystackTx> PaystackTransactions { get; set; } = new List<PaystackTx>();
		public List<FlutterTx> FlutterTransactions { get; set; } = new List<FlutterTx>();

		static readonly Random random = new Random();

		public static Store Load(string seedPath)
		{
			// Seed dates may be written relative to the start: "@now-3d", "@now+30d".
			string text = System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(seedPath), "\"@now([+-][0-9]+)d\"",
				m => JsonConvert.SerializeObject(DateTime.Now.AddDays(int.Parse(m.Groups[1].Value))));
			var store = JsonConvert.DeserializeObject<Store>(text);
			store.SeedImagesFolder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(seedPath)), "Images");
			store.UploadsFolder = Environment.GetEnvironmentVariable("ELNOVIK_UPLOADS");
			if (string.IsNullOrEmpty(store.UploadsFolder))
			{
				store.UploadsFolder = Path.Combine(Path.GetTempPath(), "elnovik-uploads", Guid.NewGuid().ToString("N"));
			}
			Directory.CreateDirectory(store.UploadsFolder);
			return store;
		}

		public User FindUser(Guid id)
		{
			return Users.FirstOrDefault(x => x.UserId == id && x.UserId != Guid.Empty);
		}

		public User FindUserByName(string username)
		{
			if (string.IsNullOrWhiteSpace(username))
			{
				return null;
			}
			return Users.FirstOrDefault(x => string.Equals(x.Username, username.Trim(), StringComparison.OrdinalIgnoreCase));
		}

		public Score FindScore(Guid id)
		{
			return Scores.FirstOrDefault(x => x.ScoreId == id && x.ScoreId != Guid.Empty);
		}

		public string PlanName(int typeId)
		{
			return SubscriptionTypes.FirstOrDefault(x => x.Id == typeId)?.Name ?? "";
		}

		public Lookup Price(int priceId)
		{
			return Prices.FirstOrDefault(x => x.Id == priceId);
		}

		public decimal PriceValue(Score s)
		{
			return s.PriceId == 1 ? 0m : (Price(s.PriceId)?.Value ?? 0m);
		}

		public string CountryCode(User u)
		{
			return Countries.FirstOrDefault(x => x.Id == u.CountryId)?.Code ?? "";
		}

		public static string Digits(string phone)
		{
			return new string((phone ?? "").Where(char.IsDigit).ToArray());
		}

		/// <summary>A number as typed (local "024…", national "24…" or full "23324…") matches a stored full number.</summary>
		public static bool PhoneMatches(string stored, string given)
		{
			string a = Digits(stored);
			string b = Digits(given).TrimStart('0');
			if (a.Length == 0 || b.Length < 7)
			{
				return false;
			}
			return a == b || a.EndsWith(b);
		}

		/// <summary>A typed number stored in full: country code + national number.</summary>
		public string FullPhone(string typed, int countryId)
		{
			string d = Digits(typed);
			string code = Countries.FirstOrDefault(x => x.Id == countryId)?.Code ?? "";
			if (code.Length > 0 && d.StartsWith(code) && d.Length > 10)
			{
				return d;
			}
			return code + d.TrimStart('0');
		}

		public string NewPin()
		{
			string pin;
			do
			{
				pin = random.Next(0, 1000000).ToString("D6");
			}
			while (pin == "000000");
			return pin;
		}

		public string RandomDigits(int n)
		{
			var chars = new char[n];
			for (int i = 0; i < n; i++)
			{
				chars[i] = (char)('0' + random.Next(0, 10));
			}
			return new string(chars);
		}

		public void Notify(Guid clientId, int typeId, string message)
		{
			Notifications.Add(new Notification { Id = Guid.NewGuid(), ClientId = clientId, NotificationTypeId = typeId, Message = message, CreatedDate = DateTime.Now });
		}

		public string NotificationTypeName(int typeId)
		{
			return NotificationTypes.FirstOrDefault(x => x.Id == typeId)?.Name ?? "General";
		}

		/// <summary>Keeps an uploaded file in the uploads area (served under Images/) and returns its server file name.</summary>
		public string SaveUpload(byte[] data, string originalName)
		{
			string name = originalName ?? "";
			int cut = Math.Max(name.LastIndexOf('/'), name.LastIndexOf('\\'));
			name = cut >= 0 ? name.Substring(cut + 1) : name;
			string ext = Path.GetExtension(name).ToLowerInvariant();
			string stored = "up_" + Guid.NewGuid().ToString("N") + ext;
			File.WriteAllBytes(Path.Combine(UploadsFolder, stored), data);
			return stored;
		}

		/// <summary>The path of a file served under Images/, or null.</summary>
		public string FilePath(string name)
		{
			if (string.IsNullOrEmpty(name) || name.Contains("..") || name.Contains('/') || name.Contains('\\'))
			{
				return null;
			}
			foreach (var folder in new[] { UploadsFolder, SeedImagesFolder })
			{
				if (folder == null)
				{
					continue;
				}
				string p = Path.Combine(folder, name);
				if (File.Exists(p))
				{
					return p;
				}
			}
			return null;
		}
	}
}
