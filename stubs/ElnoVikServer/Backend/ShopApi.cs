// Stand-in for the ElnoVik backend (/api/App/*): My Shop: seller verification, uploads, my scores, transcriptions, earnings and cash-outs.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ElnoVikServer
{
	public class EditScoreBody
	{
		public Guid Id { get; set; }
		public Guid ScoreId { get; set; }
		public Guid ClientId { get; set; }
		public int? PriceId { get; set; }
		public int? StyleId { get; set; }
		public int? DifficultyLevelId { get; set; }
		public int? ThemeId { get; set; }
		public string About { get; set; }
		public string Title { get; set; }
	}

	public class CashoutBody
	{
		public Guid ClientId { get; set; }
		public decimal Amount { get; set; }
		public int TypeId { get; set; }
	}

	public static class ShopApi
	{
		static string Ext(IFormFile f)
		{
			string n = f?.FileName ?? "";
			int cut = Math.Max(n.LastIndexOf('/'), n.LastIndexOf('\\'));
			return Path.GetExtension(cut >= 0 ? n.Substring(cut + 1) : n).ToLowerInvariant();
		}

		static bool IsSeller(Store s, Guid clientId)
		{
			return s.ShopRequests.Any(r => r.ClientId == clientId && r.IsApproved && !r.IsSuspended);
		}

		static bool Accepted(Store s, string ext)
		{
			return ext.Length > 1 && s.Formats.Any(f => System.Text.RegularExpressions.Regex.Matches(f.Name ?? "", @"\.[A-Za-z0-9]+").Any(m => m.Value.ToLowerInvariant() == ext));
		}

		public static string Countdown(ShopRequest r)
		{
			if (r.IsApproved)
			{
				return "Approved";
			}
			int days = (int)Math.Ceiling((r.ExpectedApprovalDate - DateTime.Now).TotalDays);
			return days > 0 ? days + (days == 1 ? " day" : " days") + " left" : "Due today";
		}

		public static decimal PurchaseBalance(Store s, Guid clientId)
		{
			decimal credit = s.Sales.Where(p => s.FindScore(p.ScoreId)?.UploadedById == clientId && !p.Rejected).Sum(p => p.Credit);
			return credit - s.Settlements.Where(x => x.ClientId == clientId && x.TypeId == 1 && !x.IsRejected).Sum(x => x.Amount);
		}

		public static decimal BonusBalance(Store s, User u)
		{
			return u.BonusEarned - s.Settlements.Where(x => x.ClientId == u.UserId && x.TypeId == 2 && !x.IsRejected).Sum(x => x.Amount);
		}

		public static void Map(WebApplication app)
		{
			Api.Get(app, "GetClientShopServiceRequest", (s, c) =>
			{
				var r = s.ShopRequests.Where(x => x.ClientId == Api.QG(c, "clientId")).OrderByDescending(x => x.RequestDate).FirstOrDefault();
				if (r == null)
				{
					return new { Error = true, Message = "No shop request yet" };
				}
				return new
				{
					Error = false, Message = (string)null, r.Id, r.ClientId, r.Phone, r.WhatsAppNumber, r.Email, RequestDate = (DateTime?)r.RequestDate,
					ExpectedApprovalDate = (DateTime?)r.ExpectedApprovalDate, r.IsApproved, r.ApprovalDate, r.Photo, Countdown = Countdown(r), r.IsSuspended
				};
			});

			Api.PostForm(app, "RequestShopService", (s, f, c) =>
			{
				Guid.TryParse(f["ClientId"].ToString(), out var clientId);
				var u = s.FindUser(clientId);
				if (u == null)
				{
					return Api.Fail("User not found");
				}
				if (u.SubscriberTypeId < 3)
				{
					return Api.Fail("My Shop is for PREMIUM and PRO subscribers");
				}
				var photo = f.Files.GetFile("FileName");
				if (string.IsNullOrWhiteSpace(f["Phone"]) || string.IsNullOrWhiteSpace(f["Whatspp"]))
				{
					return Api.Fail("Phone and WhatsApp numbers are required");
				}
				if (photo == null || photo.Length == 0)
				{
					return Api.Fail("A photo of your ID is required");
				}
				var existing = s.ShopRequests.FirstOrDefault(x => x.ClientId == clientId);
				if (existing != null && existing.IsApproved)
				{
					return Api.Fail("Your shop is already approved");
				}
				if (existing != null)
				{
					s.ShopRequests.Remove(existing);
				}
				var now = DateTime.Now;
				s.ShopRequests.Add(new ShopRequest
				{
					Id = Guid.NewGuid(), ClientId = clientId, Phone = f["Phone"].ToString().Trim(), WhatsAppNumber = f["Whatspp"].ToString().Trim(), Email = f["Email"].ToString().Trim(),
					RequestDate = now, ExpectedApprovalDate = now.AddDays(s.Settings.ShopApprovalDays), Photo = s.SaveUpload(Api.ReadFile(photo), photo.FileName)
				});
				s.Notify(clientId, 8, "Your shop request has been received; verification takes up to " + s.Settings.ShopApprovalDays + " days.");
				return Api.Ok("Your request has been received. Verification takes up to seven days.");
			});

			Api.PostForm(app, "UploadScore", (s, f, c) =>
			{
				Guid.TryParse(f["ClientId"].ToString(), out var clientId);
				if (s.FindUser(clientId) == null)
				{
					return Api.Fail("User not found");
				}
				if (!IsSeller(s, clientId))
				{
					return Api.Fail("Your shop is not approved");
				}
				string title = f["Title"].ToString().Trim();
				int.TryParse(f["Style"], out int style);
				int.TryParse(f["Difficulty"], out int level);
				int.TryParse(f["Theme"], out int theme);
				int.TryParse(f["Price"], out int price);
				var file = f.Files.GetFile("FileName");
				var voice = f.Files.GetFile("FileName2");
				if (title.Length == 0)
				{
					return Api.Fail("Missing score title");
				}
				if (!s.Genres.Any(x => x.Id == style) || !s.DifficultyLevels.Any(x => x.Id == level) || !s.Themes.Any(x => x.Id == theme) || s.Price(price) == null)
				{
					return Api.Fail("Choose style, difficulty, theme and price");
				}
				if (file == null || file.Length == 0 || !Accepted(s, Ext(file)))
				{
					return Api.Fail("The score file must be one of: " + string.Join(" ", s.Formats.Select(x => x.Name)));
				}
				if (voice != null && Ext(voice) != ".mp3")
				{
					return Api.Fail("The human voice file must be an .mp3");
				}
				string stored = s.SaveUpload(Api.ReadFile(file), file.FileName);
				var score = new Score
				{
					ScoreId = Guid.NewGuid(), Title = title, GenreId = style, DifficultyLevel = level, ThemeId = theme, PriceId = price, About = f["About"].ToString().Trim(),
					UploadDate = DateTime.Now, UploadedById = clientId, Staff = stored, FirstPage = stored, PdfThumbnail = "thumb.png",
					HumanRecording = voice == null ? null : s.SaveUpload(Api.ReadFile(voice), voice.FileName), ComposerId = s.Composers.FirstOrDefault(x => x.Name == "Other")?.Id ?? 0
				};
				s.Scores.Add(score);
				s.Notify(clientId, 8, "Your score " + title + " has been received and awaits approval.");
				return Api.Ok("Score uploaded. It will be published once approved.");
			});

			Api.Get(app, "GetMyScores", (s, c) =>
			{
				var client = Api.QG(c, "clientId");
				return s.Scores.Where(x => x.UploadedById == client).OrderByDescending(x => x.UploadDate).Select(x => ScoreApi.ScoreDto(s, x, client)).ToList();
			});

			Api.Post<EditScoreBody>(app, "EditScore", (s, b, c) =>
			{
				var x = s.FindScore(b.ScoreId);
				if (x == null || x.UploadedById != b.ClientId)
				{
					return Api.Fail("Score not found");
				}
				if (x.PendingEdit || x.PendingDelete)
				{
					return Api.Fail("This score already has a change awaiting approval");
				}
				if (string.IsNullOrWhiteSpace(b.Title))
				{
					return Api.Fail("Missing score title");
				}
				if ((b.PriceId.HasValue && s.Price(b.PriceId.Value) == null) || (b.StyleId.HasValue && !s.Genres.Any(g => g.Id == b.StyleId)))
				{
					return Api.Fail("Unknown price or style");
				}
				s.ScoreEdits.Add(new ScoreEdit
				{
					Id = b.Id == Guid.Empty ? Guid.NewGuid() : b.Id, ScoreId = x.ScoreId, ClientId = b.ClientId, Title = b.Title.Trim(), About = b.About, StyleId = b.StyleId,
					DifficultyLevelId = b.DifficultyLevelId, ThemeId = b.ThemeId, PriceId = b.PriceId, CreatedDate = DateTime.Now
				});
				x.PendingEdit = true;
				return Api.Ok("Your changes to " + x.Title + " await approval");
			});

			Api.Get(app, "DeleteScore", (s, c) =>
			{
				var x = s.FindScore(Api.QG(c, "scoreId"));
				if (x == null || x.UploadedById != Api.QG(c, "clientId"))
				{
					return Api.Fail("Score not found");
				}
				if (x.PendingDelete)
				{
					return Api.Fail("Deletion of this score already awaits approval");
				}
				x.PendingDelete = true;
				return Api.Ok("Deletion of " + x.Title + " awaits approval");
			});

			Api.Get(app, "DeleteScoreAudio", (s, c) =>
			{
				var x = s.FindScore(Api.QG(c, "scoreId"));
				if (x == null)
				{
					return Api.Fail("Score not found");
				}
				if (string.IsNullOrEmpty(x.HumanRecording))
				{
					return Api.Fail("This score has no human recording");
				}
				x.HumanRecording = null;
				return Api.Ok("Human recording removed");
			});

			Api.PostForm(app, "ReplaceScoreAudio", (s, f, c) =>
			{
				Guid.TryParse(f["ClientId"].ToString(), out var clientId);
				Guid.TryParse(f["ScoreId"].ToString(), out var scoreId);
				var x = s.FindScore(scoreId);
				var file = f.Files.GetFile("FileName");
				if (x == null || x.UploadedById != clientId)
				{
					return Api.Fail("Score not found");
				}
				if (file == null || file.Length == 0 || Ext(file) != ".mp3")
				{
					return Api.Fail("Choose an .mp3 file");
				}
				x.HumanRecording = s.SaveUpload(Api.ReadFile(file), file.FileName);
				return Api.Ok("Human recording replaced");
			});

			Api.Get(app, "GetTranscriptionRequests", (s, c) =>
			{
				var client = Api.QG(c, "clientId");
				return s.Transcriptions.Where(t => t.ClientId == client).OrderByDescending(t => t.CreatedDate).Select(t => new
				{
					t.Id, t.TransciptionTypeId, t.ClientId, t.Title, t.InitialFile, t.ResultFile, CreatedDate = (DateTime?)t.CreatedDate, IsActive = true, t.ResponseDate,
					IsCompleted = !string.IsNullOrEmpty(t.ResultFile), TrascriptionTypeName = s.TranscriptionTypes.FirstOrDefault(x => x.Id == t.TransciptionTypeId)?.Name
				}).ToList();
			});

			Api.PostForm(app, "InitiateTranscription", (s, f, c) =>
			{
				Guid.TryParse(f["ClientId"].ToString(), out var clientId);
				int.TryParse(f["TransciptionTypeId"], out int typeId);
				var file = f.Files.GetFile("FileName");
				string title = f["Title"].ToString().Trim();
				if (s.FindUser(clientId) == null)
				{
					return Api.Fail("User not found");
				}
				if (title.Length == 0 || !s.TranscriptionTypes.Any(x => x.Id == typeId))
				{
					return Api.Fail("Give a title and choose the kind of transcription");
				}
				if (file == null || file.Length == 0)
				{
					return Api.Fail("Choose the file to transcribe");
				}
				s.Transcriptions.Add(new Transcription { Id = Guid.NewGuid(), ClientId = clientId, TransciptionTypeId = typeId, Title = title, InitialFile = s.SaveUpload(Api.ReadFile(file), file.FileName), CreatedDate = DateTime.Now });
				return Api.Ok("Your transcription request has been received");
			});

			Api.Get(app, "GetClientBalances", (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				if (u == null)
				{
					return Api.Fail("User not found");
				}
				var mine = s.Settlements.Where(x => x.ClientId == u.UserId).ToList();
				return new
				{
					Error = false, Message = (string)null, ClientId = u.UserId, PurchaseBalance = PurchaseBalance(s, u.UserId), MonthBonus = BonusBalance(s, u),
					HasPendingPurchaseSettlement = mine.Any(x => x.TypeId == 1 && x.IsPending), HasPendingBonusSettlement = mine.Any(x => x.TypeId == 2 && x.IsPending), HasHistory = mine.Count > 0
				};
			});

			Api.Post<CashoutBody>(app, "InitiateCashout", (s, b, c) =>
			{
				var u = s.FindUser(b.ClientId);
				if (u == null)
				{
					return Api.Fail("User not found");
				}
				if (b.TypeId != 1 && b.TypeId != 2)
				{
					return Api.Fail("Unknown cash-out type");
				}
				if (b.Amount <= 0)
				{
					return Api.Fail("The amount must be more than zero");
				}
				decimal balance = b.TypeId == 1 ? PurchaseBalance(s, u.UserId) : BonusBalance(s, u);
				if (b.Amount > balance)
				{
					return Api.Fail("The amount is more than your balance of GHS" + Api.Money(balance));
				}
				if (s.Settlements.Any(x => x.ClientId == u.UserId && x.TypeId == b.TypeId && x.IsPending))
				{
					return Api.Fail("You already have a pending cash-out of this kind");
				}
				var st = new Settlement { Id = Guid.NewGuid(), ClientId = u.UserId, TypeId = b.TypeId, Amount = Math.Round(b.Amount, 2), Reference = "ST" + s.RandomDigits(8), CreatedDate = DateTime.Now, PaymentDetails = "MoMo " + u.Phone };
				s.Settlements.Add(st);
				return Api.Ok("Your cash-out of GHS" + Api.Money(st.Amount) + " has been requested (reference " + st.Reference + ")");
			});

			Api.Get(app, "GetClientSettlements", (s, c) =>
			{
				var client = Api.QG(c, "clientId");
				return s.Settlements.Where(x => x.ClientId == client).OrderByDescending(x => x.CreatedDate).Select(x => new
				{
					x.Id, x.ClientId, x.TypeId, x.Amount, AmountString = "GHS" + Api.Money(x.Amount), x.Reference, x.PaymentDetails, x.CreatedDate, x.IsPending, x.IsPaid,
					IsRejected = (bool?)x.IsRejected, x.Notes, SettlementTypeName = x.TypeId == 1 ? "Score Purchases" : "Monthly Bonus",
					Status = x.IsPaid ? "Paid" : x.IsRejected ? "Rejected" : "Pending", StatusColor = x.IsPaid ? "green" : x.IsRejected ? "red" : "#b8860b"
				}).ToList();
			});

			Api.Get(app, "GetClientScoreSales", (s, c) =>
			{
				var client = Api.QG(c, "clientId");
				return s.Sales.Where(p => !p.Rejected && s.FindScore(p.ScoreId)?.UploadedById == client).OrderByDescending(p => p.CreatedDate).Select(p =>
				{
					var buyer = s.FindUser(p.IsGift && p.GiftBy.HasValue ? p.GiftBy.Value : p.ClientId);
					return new { SaleId = p.Id, PurchaseBy = buyer?.FullName, Date = p.CreatedDate.ToString("dd MMM yyyy HH:mm", CultureInfo.InvariantCulture), p.Credit, s.FindScore(p.ScoreId).Title };
				}).ToList();
			});
		}
	}
}
