// Stand-in for the ElnoVik backend (/api/App/*): purchases, gifts, ScoreBook restore, subscriptions and payment status.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace ElnoVikServer
{
	public class PurchaseBody
	{
		public Guid Id { get; set; }
		public Guid ClientId { get; set; }
		public Guid ScoreId { get; set; }
		public decimal? Price { get; set; }
		public decimal? Discount { get; set; }
		public decimal? AmountDue { get; set; }
		public bool StaffIncluded { get; set; }
		public bool? SolfaIncluded { get; set; }
		public bool? LyricsIncluded { get; set; }
		public bool? HumanRecordingIncluded { get; set; }
		public string PaidBy { get; set; }
		public int? NetworkId { get; set; }
		public string DebitNumber { get; set; }
		public string CardType { get; set; }
		public string CardName { get; set; }
		public string Expiry { get; set; }
		public string CardNumber { get; set; }
		public string TransReference { get; set; }
		public bool? IsGift { get; set; }
		public Guid? PurchasedFor { get; set; }
		public Guid? GiftBy { get; set; }
		public List<Guid> GroupIds { get; set; }
		public bool IsDollarPayment { get; set; }
	}

	public class RedeemBody
	{
		public Guid ClientId { get; set; }
		public List<Guid> SaleIds { get; set; }
	}

	public class SubscriptionBody
	{
		public Guid Id { get; set; }
		public Guid ClientId { get; set; }
		public int SubscriptionTypeId { get; set; }
		public decimal? AmountPaid { get; set; }
		public string PaidBy { get; set; }
		public string TransReference { get; set; }
		public int NumberOfMonths { get; set; }
		public bool IsDollarPayment { get; set; }
		public int SelectedPackageId { get; set; }
	}

	public static class PurchaseApi
	{
		/// <summary>null when the billing stand-ins do not know the reference, else whether it is paid.</summary>
		public static bool? BillingPaid(Store s, string reference)
		{
			if (string.IsNullOrEmpty(reference))
			{
				return null;
			}
			var p = s.PaystackTransactions.FirstOrDefault(x => x.Reference == reference);
			if (p != null)
			{
				return p.Status == "success";
			}
			var f = s.FlutterTransactions.FirstOrDefault(x => x.TxRef == reference);
			if (f != null)
			{
				return f.Status == "successful";
			}
			return null;
		}

		static Sale Record(Store s, PurchaseBody b, Score x, Guid clientId, bool isGift, decimal amountDue)
		{
			string paidBy = string.IsNullOrEmpty(b.PaidBy) ? "Free" : b.PaidBy;
			var sale = new Sale
			{
				Id = b.Id == Guid.Empty || s.Sales.Any(p => p.Id == b.Id) ? Guid.NewGuid() : b.Id,
				ClientId = clientId,
				ScoreId = x.ScoreId,
				Price = b.Price ?? amountDue + (b.Discount ?? 0m),
				Discount = b.Discount ?? 0m,
				AmountDue = amountDue,
				StaffIncluded = b.StaffIncluded,
				SolfaIncluded = b.SolfaIncluded == true,
				LyricsIncluded = b.LyricsIncluded == true,
				HumanRecordingIncluded = b.HumanRecordingIncluded == true,
				PaidBy = paidBy,
				NetworkId = b.NetworkId,
				DebitNumber = b.DebitNumber,
				CardType = b.CardType,
				CardName = b.CardName,
				CardNumber = b.CardNumber,
				Expiry = b.Expiry,
				CreatedDate = DateTime.Now,
				TransReference = b.TransReference,
				IsGift = isGift,
				GiftBy = isGift ? b.GiftBy : null,
				Redeemed = !isGift,
				IsDollarPayment = b.IsDollarPayment
			};
			decimal ghs = amountDue * (b.IsDollarPayment ? s.Settings.UsdToGhs : 1m);
			sale.Credit = Math.Round(ghs * s.Settings.ComposerSharePercent / 100m, 2);
			s.Sales.Add(sale);
			var owner = s.FindUser(x.UploadedById);
			var buyer = s.FindUser(isGift && b.GiftBy.HasValue ? b.GiftBy.Value : clientId);
			if (owner != null && owner.UserId != clientId && owner.Notify.ScorePurchased)
			{
				s.Notify(owner.UserId, 4, (buyer?.Username ?? "A user") + " bought your score " + x.Title + (sale.Credit > 0 ? " (credit GHS" + Api.Money(sale.Credit) + ")" : ""));
			}
			if (isGift)
			{
				var to = s.FindUser(clientId);
				string from = buyer?.FullName ?? "An ElnoVik user";
				s.Notify(clientId, 6, from + " sent you the score " + x.Title + ". Open Pending Downloads to get it.");
				if (to != null)
				{
					SmsGateway.Send(s, to.Phone, from + " has bought you the score \"" + x.Title + "\" on ElnoVik. Open the app to download it.");
				}
			}
			return sale;
		}

		static IEnumerable<(string File, string Type)> Files(Sale p, Score x)
		{
			if (p.StaffIncluded && !string.IsNullOrEmpty(x.Staff)) yield return (x.Staff, "Staff");
			if (p.SolfaIncluded && !string.IsNullOrEmpty(x.Solfa)) yield return (x.Solfa, "Solfa");
			if (p.LyricsIncluded && !string.IsNullOrEmpty(x.Lyrics)) yield return (x.Lyrics, "Lyrics");
			if (p.HumanRecordingIncluded && !string.IsNullOrEmpty(x.HumanRecording)) yield return (x.HumanRecording, "Human voice");
		}

		static string FileType(string name)
		{
			string n = (name ?? "").ToLowerInvariant();
			return n.EndsWith(".mp3") ? "MP3" : n.EndsWith(".mid") ? "MIDI" : n.EndsWith(".pdf") ? "PDF" : "";
		}

		public static void Map(WebApplication app)
		{
			Api.Post<PurchaseBody>(app, "AddPurchase", (s, b, c) =>
			{
				bool isGift = b.IsGift == true;
				Guid clientId = isGift && b.PurchasedFor.HasValue ? b.PurchasedFor.Value : b.ClientId;
				var x = s.FindScore(b.ScoreId);
				if (s.FindUser(clientId) == null)
				{
					return Api.Fail("User not found");
				}
				if (x == null || !ScoreApi.IsPublished(x))
				{
					return Api.Fail("Score not found");
				}
				if (isGift && (!b.GiftBy.HasValue || s.FindUser(b.GiftBy.Value) == null))
				{
					return Api.Fail("The giver is unknown");
				}
				if (!b.StaffIncluded && b.SolfaIncluded != true && b.LyricsIncluded != true && b.HumanRecordingIncluded != true)
				{
					return Api.Fail("Nothing to buy: choose at least one format");
				}
				if (!isGift && x.PriceId == 1 && s.FindUser(clientId).SubscriberTypeId <= 1)
				{
					return Api.Fail("Subscribe to download free scores");
				}
				if (BillingPaid(s, b.TransReference) == false)
				{
					return Api.Fail("Payment " + b.TransReference + " has not been confirmed");
				}
				var sale = Record(s, b, x, clientId, isGift, Math.Max(0m, b.AmountDue ?? 0m));
				return Api.Ok(isGift ? "Gift recorded; the beneficiary has been notified by SMS" : "Purchase recorded");
			});

			Api.Post<PurchaseBody>(app, "AddGroupPurchase", (s, b, c) =>
			{
				var x = s.FindScore(b.ScoreId);
				if (x == null || !ScoreApi.IsPublished(x))
				{
					return Api.Fail("Score not found");
				}
				if (!b.GiftBy.HasValue || s.FindUser(b.GiftBy.Value) == null)
				{
					return Api.Fail("The giver is unknown");
				}
				var groups = (b.GroupIds ?? new List<Guid>()).Select(id => s.Groups.FirstOrDefault(g => g.GroupId == id)).Where(g => g != null).ToList();
				if (groups.Count == 0)
				{
					return Api.Fail("No group chosen");
				}
				var members = groups.SelectMany(g => g.Members).Select(m => m.ClientId).Distinct().Where(id => s.FindUser(id) != null).ToList();
				if (members.Count == 0)
				{
					return Api.Fail("The chosen groups have no members");
				}
				if (BillingPaid(s, b.TransReference) == false)
				{
					return Api.Fail("Payment " + b.TransReference + " has not been confirmed");
				}
				decimal each = Math.Round(Math.Max(0m, b.AmountDue ?? 0m) / members.Count, 2);
				foreach (var m in members)
				{
					b.Id = Guid.Empty;
					Record(s, b, x, m, true, each);
				}
				return Api.Ok("Gift recorded for " + members.Count + " members; they have been notified by SMS");
			});

			Api.Get(app, "getpendingscorestaff", (s, c) =>
			{
				var client = Api.QG(c, "clientId");
				return s.Sales.Where(p => p.IsGift && p.ClientId == client && !p.Redeemed && !p.Rejected).OrderByDescending(p => p.CreatedDate)
					.Select(p => new { Sale = p, Score = s.FindScore(p.ScoreId) }).Where(p => p.Score != null)
					.Select(p => new
					{
						Id = p.Sale.Id.ToString(),
						Benefactor = p.Sale.GiftBy.HasValue ? s.FindUser(p.Sale.GiftBy.Value)?.FullName : null,
						ScoreTitle = p.Score.Title,
						ServerUrl = p.Score.Staff,
						Date = p.Sale.CreatedDate,
						p.Sale.ScoreId,
						p.Sale.Price,
						p.Score.GenreId,
						PayBy = p.Sale.PaidBy
					}).ToList();
			});

			Api.Get(app, "RejectPendingGifts", (s, c) =>
			{
				var client = Api.QG(c, "clientId");
				var pending = s.Sales.Where(p => p.IsGift && p.ClientId == client && !p.Redeemed && !p.Rejected).ToList();
				pending.ForEach(p => p.Rejected = true);
				return Api.Ok(pending.Count + " pending gifts rejected");
			});

			Api.Get(app, "RejectPendingListItems", (s, c) =>
			{
				var ids = Api.Q(c, "itemIds").Split(',').Select(x => Guid.TryParse(x.Trim(), out var g) ? g : Guid.Empty).Where(g => g != Guid.Empty).ToHashSet();
				var pending = s.Sales.Where(p => ids.Contains(p.Id) && p.IsGift && !p.Redeemed && !p.Rejected).ToList();
				pending.ForEach(p => p.Rejected = true);
				return pending.Count > 0 ? Api.Ok(pending.Count + " gifts rejected") : Api.Fail("No pending gift found");
			});

			Api.Post<RedeemBody>(app, "MarkAsRedeemed", (s, b, c) =>
			{
				var ids = (b.SaleIds ?? new List<Guid>()).ToHashSet();
				var items = s.Sales.Where(p => ids.Contains(p.Id) && p.ClientId == b.ClientId && p.IsGift && !p.Rejected).ToList();
				items.ForEach(p => p.Redeemed = true);
				return items.Count > 0 ? Api.Ok(items.Count + " gifts redeemed") : Api.Fail("No gift found");
			});

			Api.Get(app, "GetScoreBookItems", (s, c) =>
			{
				var client = Api.QG(c, "clientId");
				var list = new List<object>();
				foreach (var p in s.Sales.Where(p => p.ClientId == client && !p.Rejected && (!p.IsGift || p.Redeemed)).OrderByDescending(p => p.CreatedDate))
				{
					var x = s.FindScore(p.ScoreId);
					if (x == null)
					{
						continue;
					}
					foreach (var f in Files(p, x))
					{
						list.Add(new
						{
							p.Id, p.ClientId, p.ScoreId, Price = (decimal?)p.Price, Discount = (decimal?)p.Discount, AmountDue = (decimal?)p.AmountDue,
							StaffIncluded = (bool?)p.StaffIncluded, SolfaIncluded = (bool?)p.SolfaIncluded, LyricsIncluded = (bool?)p.LyricsIncluded, HumanRecordingIncluded = (bool?)p.HumanRecordingIncluded,
							p.PaidBy, p.NetworkId, p.DebitNumber, p.CardType, p.CardName, CCV = (string)null, p.Expiry, x.GenreId, p.CardNumber, p.CreatedDate, p.TransReference,
							IsGift = (bool?)p.IsGift, PurchasedFor = p.IsGift ? (Guid?)p.ClientId : null, Redeemed = (bool?)p.Redeemed, p.GiftBy,
							ScoreTitle = x.Title + (f.Type == "Staff" ? "" : " (" + f.Type + ")"), FileUrl = f.File, FileType = FileType(f.File)
						});
					}
				}
				return list;
			});

			Api.Post<SubscriptionBody>(app, "UpdateSubscription", (s, b, c) => ChangePlan(s, b, "New"));
			Api.Post<SubscriptionBody>(app, "RenewSubscription", (s, b, c) => ChangePlan(s, b, "Renewal"));
			Api.Post<SubscriptionBody>(app, "UpgradeSubscription", (s, b, c) => ChangePlan(s, b, "Upgrade"));

			Api.Get(app, "GetMomoTransactionDetails", (s, c) =>
			{
				var tx = s.PaystackTransactions.FirstOrDefault(x => x.Reference == Api.Q(c, "reference"));
				if (tx == null)
				{
					return new { Error = true, Message = "Transaction not found", status = false, message = "Transaction reference not found", data = (object)null };
				}
				return new { Error = false, Message = (string)null, status = true, message = "Verification successful", data = Paystack.TxData(tx) };
			});

			Api.Get(app, "GetCardTransactionDetails", (s, c) =>
			{
				var tx = s.FlutterTransactions.FirstOrDefault(x => x.TxRef == Api.Q(c, "tx_ref"));
				if (tx == null)
				{
					return new { Error = true, Message = "Transaction not found", status = "error", message = "No transaction was found for this reference", data = (object)null };
				}
				return new { Error = false, Message = (string)null, status = "success", message = "Transaction fetched successfully", data = Flutterwave.TxData(tx) };
			});
		}

		static object ChangePlan(Store s, SubscriptionBody b, string kind)
		{
			var u = s.FindUser(b.ClientId);
			if (u == null)
			{
				return Api.Fail("User not found");
			}
			var paid = BillingPaid(s, b.TransReference);
			if (paid == false)
			{
				return Api.Fail("Payment " + b.TransReference + " has not been confirmed");
			}
			if (paid == true && s.SubscriptionPayments.Any(x => x.TransReference == b.TransReference))
			{
				return Api.Fail("Payment " + b.TransReference + " has already been used");
			}
			var now = DateTime.Now;
			int from = u.SubscriberTypeId;
			int to = from;
			int months = 1;
			if (kind == "New")
			{
				to = b.SubscriptionTypeId;
				if (to < 2 || !s.SubscriptionTypes.Any(x => x.Id == to))
				{
					return Api.Fail("Choose a BASIC, PREMIUM or PRO package");
				}
				u.SubscriberTypeId = to;
				u.SubscriptionExpiry = (from == to && u.SubscriptionExpiry > now ? u.SubscriptionExpiry.Value : now).AddMonths(1);
			}
			else if (kind == "Renewal")
			{
				months = b.NumberOfMonths;
				if (from < 2)
				{
					return Api.Fail("A FREE account has nothing to renew; subscribe instead");
				}
				if (months < 1 || months > 6)
				{
					return Api.Fail("Renew for 1 to 6 months");
				}
				u.SubscriptionExpiry = (u.SubscriptionExpiry > now ? u.SubscriptionExpiry.Value : now).AddMonths(months);
			}
			else
			{
				to = b.SelectedPackageId > 0 ? b.SelectedPackageId : b.SubscriptionTypeId;
				if (!s.SubscriptionTypes.Any(x => x.Id == to) || to <= from)
				{
					return Api.Fail("Choose a package above " + s.PlanName(from));
				}
				u.SubscriberTypeId = to;
				if (!(u.SubscriptionExpiry > now))
				{
					u.SubscriptionExpiry = now.AddMonths(1);
				}
			}
			s.SubscriptionPayments.Add(new SubscriptionPayment
			{
				Id = b.Id == Guid.Empty ? Guid.NewGuid() : b.Id, ClientId = u.UserId, Kind = kind, FromTypeId = from, ToTypeId = u.SubscriberTypeId, Months = months,
				AmountPaid = b.AmountPaid ?? 0m, PaidBy = b.PaidBy, TransReference = b.TransReference, IsDollarPayment = b.IsDollarPayment, CreatedDate = now, NewExpiry = u.SubscriptionExpiry
			});
			string plan = s.PlanName(u.SubscriberTypeId);
			string msg = (kind == "Renewal" ? "Your " + plan + " subscription has been renewed" : kind == "Upgrade" ? "Your account has been upgraded to " + plan : "Your " + plan + " subscription is active")
				+ " until " + u.SubscriptionExpiry.Value.ToString("dd MMM yyyy", System.Globalization.CultureInfo.InvariantCulture);
			s.Notify(u.UserId, 1, msg);
			return Api.Ok(msg);
		}
	}
}
