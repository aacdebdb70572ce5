// Stand-in for the ElnoVik backend (/api/App/*): scores, search, views, favourites, wish list, comments, requests, profiles.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace ElnoVikServer
{
	public class SearchBody
	{
		public int ComposerId { get; set; }
		public int GenreId { get; set; }
		public int Theme { get; set; }
		public int Level { get; set; }
		public int Period { get; set; }
		public decimal MinPrice { get; set; }
		public decimal MaxPrice { get; set; }
		public int SortyBy { get; set; }
		public Guid ClientId { get; set; }
	}

	public class CommentBody
	{
		public Guid ClientId { get; set; }
		public Guid ScoreId { get; set; }
		public string Message { get; set; }
	}

	public class RequestBody
	{
		public Guid Id { get; set; }
		public Guid? ClientId { get; set; }
		public string ClientName { get; set; }
		public string TitleOfScore { get; set; }
		public int? GenreId { get; set; }
		public int? ComposerId { get; set; }
		public int? NumberOfCopies { get; set; }
	}

	public static class ScoreApi
	{
		public static bool IsPublished(Score x)
		{
			return x.IsApproved && !x.IsSuspended;
		}

		public static string PriceString(Store s, Score x)
		{
			return "GHS" + Api.Money(s.PriceValue(x));
		}

		public static int TotalScores(Store s, Guid userId)
		{
			return s.Scores.Count(x => x.UploadedById == userId && IsPublished(x));
		}

		/// <summary>A score as the app's ScoreModel, with the client's own flags.</summary>
		public static object ScoreDto(Store s, Score x, Guid clientId, ISet<Guid> topIds = null)
		{
			var composer = s.FindUser(x.UploadedById);
			string genre = s.Genres.FirstOrDefault(g => g.Id == x.GenreId)?.Name;
			bool hasGroups = s.Groups.Any(g => g.CreatedBy == clientId);
			bool hasPending = s.Sales.Any(p => p.IsGift && p.ClientId == clientId && !p.Redeemed && !p.Rejected);
			decimal price = s.PriceValue(x);
			return new
			{
				x.GenreId,
				GenreName = genre,
				UploadedByName = composer?.FullName,
				IsFav = s.Favorites.Any(f => f.ClientId == clientId && f.ScoreId == x.ScoreId),
				IsWish = s.WishList.Any(f => f.ClientId == clientId && f.ScoreId == x.ScoreId),
				x.PriceId,
				UploadedById = x.UploadedById.ToString(),
				x.PdfThumbnail,
				x.Title,
				x.ScoreId,
				Price = (float)price,
				Price_str = PriceString(s, x),
				x.UploadDate,
				PriceGenreSummary = PriceString(s, x) + " | " + genre,
				Comments = s.Comments.Count(m => m.ScoreId == x.ScoreId),
				x.Views,
				x.Staff,
				x.Solfa,
				x.Lyrics,
				x.MidiPm3,
				x.HumanRecording,
				x.FirstPage,
				x.About,
				AboutComposer = composer == null ? null : new { Fullname = composer.FullName, composer.About, TotalScores = TotalScores(s, composer.UserId), composer.Email, composer.Phone },
				HasGroups = hasGroups,
				HasPendingGiftPurchases = hasPending,
				x.DifficultyLevel,
				x.ThemeId,
				x.PendingEdit,
				x.PendingDelete,
				IsTopScore = topIds != null && topIds.Contains(x.ScoreId),
				x.IsSuspended,
				x.IsApproved
			};
		}

		/// <summary>The three published scores most viewed and bought in the last seven days.</summary>
		public static HashSet<Guid> TopOfWeek(Store s)
		{
			var since = DateTime.Now.AddDays(-7);
			return s.ViewLog.Where(v => v.Date >= since).Select(v => v.ScoreId)
				.Concat(s.Sales.Where(p => p.CreatedDate >= since).Select(p => p.ScoreId)).GroupBy(id => id)
				.Where(g => s.FindScore(g.Key) is Score sc && IsPublished(sc))
				.OrderByDescending(g => g.Count()).Take(3).Select(g => g.Key).ToHashSet();
		}

		static DateTime PeriodStart(int period)
		{
			var now = DateTime.Now;
			switch (period)
			{
				case 1: return now.AddDays(-7);
				case 2: return new DateTime(now.Year, now.Month, 1);
				case 3: return now.AddMonths(-3);
				case 4: return now.AddMonths(-6);
				case 5: return new DateTime(now.Year, 1, 1);
				default: return DateTime.MinValue;
			}
		}

		public static void Map(WebApplication app)
		{
			Api.Get(app, "GetTopScoresForWeek", (s, c) =>
			{
				var client = Api.QG(c, "clientId");
				var top = TopOfWeek(s);
				return s.Scores.Where(IsPublished)
					.OrderByDescending(x => top.Contains(x.ScoreId)).ThenByDescending(x => x.Views).ThenByDescending(x => x.UploadDate)
					.Select(x => ScoreDto(s, x, client, top)).ToList();
			});

			Api.Post<SearchBody>(app, "AdvancedSearch", (s, b, c) =>
			{
				var since = PeriodStart(b.Period);
				var q = s.Scores.Where(IsPublished).Where(x => x.UploadDate >= since);
				if (b.GenreId > 0) q = q.Where(x => x.GenreId == b.GenreId);
				if (b.ComposerId > 0) q = q.Where(x => x.ComposerId == b.ComposerId);
				if (b.Theme > 0) q = q.Where(x => x.ThemeId == b.Theme);
				if (b.Level > 0) q = q.Where(x => x.DifficultyLevel == b.Level);
				q = q.Where(x => s.PriceValue(x) >= b.MinPrice && (b.MaxPrice <= 0 || s.PriceValue(x) <= b.MaxPrice));
				switch (b.SortyBy)
				{
					case 1: q = q.OrderBy(x => s.PriceValue(x)); break;
					case 2: q = q.OrderByDescending(x => x.Views); break;
					default: q = q.OrderByDescending(x => x.UploadDate); break;
				}
				var top = TopOfWeek(s);
				return q.Select(x => ScoreDto(s, x, b.ClientId, top)).ToList();
			});

			Api.Get(app, "GetScore", (s, c) =>
			{
				var x = s.FindScore(Api.QG(c, "scoreId"));
				return x == null ? Api.Json(Api.Fail("Score not found"), 404) : ScoreDto(s, x, Api.QG(c, "clientId"), TopOfWeek(s));
			});

			Api.Get(app, "UpdateScoreView", (s, c) =>
			{
				var x = s.FindScore(Api.QG(c, "scoreId"));
				var client = Api.QG(c, "clientId");
				if (x == null)
				{
					return Api.Fail("Score not found");
				}
				x.Views++;
				s.ViewLog.Add(new ViewRecord { ScoreId = x.ScoreId, ClientId = client, Date = DateTime.Now });
				var owner = s.FindUser(x.UploadedById);
				var viewer = s.FindUser(client);
				if (owner != null && viewer != null && owner != viewer && owner.Notify.ScoreViewed)
				{
					s.Notify(owner.UserId, 5, viewer.Username + " viewed your score " + x.Title);
				}
				return Api.Ok("View counted");
			});

			AddItem(app, "AddToFavorites", s => s.Favorites, "favourites", true);
			AddItem(app, "AddToWishList", s => s.WishList, "wish list", false);
			ListItems(app, "GetFavoriteList", s => s.Favorites);
			ListItems(app, "GetWishList", s => s.WishList);
			RemoveItem(app, "RemoveFavorite", s => s.Favorites);
			RemoveItem(app, "RemoveWish", s => s.WishList);

			Api.Get(app, "IsInFavorites", (s, c) =>
			{
				bool found = s.Favorites.Any(f => f.ClientId == Api.QG(c, "clientId") && f.ScoreId == Api.QG(c, "scoreId"));
				return Api.Ok(found ? "true" : "false");
			});

			Api.Post<CommentBody>(app, "AddComment", (s, b, c) =>
			{
				string error = AddComment(s, b.ClientId, b.ScoreId, b.Message);
				return error == null ? Api.Ok("Comment added") : Api.Fail(error);
			});

			Api.Post<RequestBody>(app, "AddNotFoundSearchQuery", (s, b, c) =>
			{
				if (string.IsNullOrWhiteSpace(b.TitleOfScore))
				{
					return Api.Fail("Title of the score is required");
				}
				s.Requests.Add(new Request { Id = b.Id == Guid.Empty ? Guid.NewGuid() : b.Id, Kind = "NotFound", ClientId = b.ClientId, ClientName = b.ClientName, TitleOfScore = b.TitleOfScore.Trim(), GenreId = b.GenreId, ComposerId = b.ComposerId, RequestDate = DateTime.Now });
				return Api.Ok("Thank you. Our team will look for \"" + b.TitleOfScore.Trim() + "\"");
			});

			Api.Post<RequestBody>(app, "HardCopyRequest", (s, b, c) =>
			{
				if (string.IsNullOrWhiteSpace(b.TitleOfScore))
				{
					return Api.Fail("Title of the score is required");
				}
				if (!(b.NumberOfCopies > 0))
				{
					return Api.Fail("Number of copies must be more than zero");
				}
				s.Requests.Add(new Request { Id = b.Id == Guid.Empty ? Guid.NewGuid() : b.Id, Kind = "HardCopy", ClientId = b.ClientId, ClientName = b.ClientName, TitleOfScore = b.TitleOfScore.Trim(), GenreId = b.GenreId, ComposerId = b.ComposerId, NumberOfCopies = b.NumberOfCopies, RequestDate = DateTime.Now });
				return Api.Ok("Your request for " + b.NumberOfCopies + " printed copies of \"" + b.TitleOfScore.Trim() + "\" has been received");
			});

			Api.Get(app, "getclientprofile", (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				if (u == null)
				{
					return new { Fullname = (string)null };
				}
				string Names(IEnumerable<Guid> ids) => string.Join(",", ids.Select(s.FindUser).Where(x => x != null).Select(x => x.FullName));
				return new
				{
					Fullname = u.FullName,
					u.About,
					TotalScores = TotalScores(s, u.UserId),
					u.Email,
					u.Phone,
					u.Photo,
					u.CreatedDate,
					SubscriberTypeName = s.PlanName(u.SubscriberTypeId),
					FollowersCount = u.Followers.Count,
					FollowingsCount = u.Followings.Count,
					FollowersArray = Names(u.Followers),
					FollowingsArray = Names(u.Followings)
				};
			});

			Api.Get(app, "EditAbout", (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				if (u == null)
				{
					return Api.Fail("User not found");
				}
				u.About = Api.Q(c, "about").Trim();
				return Api.Ok("Your bio has been updated");
			});
		}

		/// <summary>Adds a comment; returns null, or why it was refused.</summary>
		public static string AddComment(Store s, Guid clientId, Guid scoreId, string message)
		{
			var u = s.FindUser(clientId);
			var x = s.FindScore(scoreId);
			if (u == null || x == null)
			{
				return "Score or user not found";
			}
			if (string.IsNullOrWhiteSpace(message))
			{
				return "The comment is empty";
			}
			s.Comments.Add(new Comment { Id = Guid.NewGuid(), ClientId = clientId, ScoreId = scoreId, Message = message.Trim(), CreatedDate = DateTime.Now });
			var owner = s.FindUser(x.UploadedById);
			if (owner != null && owner != u && owner.Notify.ScoreComment)
			{
				s.Notify(owner.UserId, 3, u.Username + " commented on " + x.Title + ": " + message.Trim());
			}
			return null;
		}

		static void AddItem(WebApplication app, string name, Func<Store, List<Item>> list, string what, bool paidOnly)
		{
			Api.Get(app, name, (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				var x = s.FindScore(Api.QG(c, "scoreId"));
				if (u == null || x == null)
				{
					return Api.Fail("Score or user not found");
				}
				if (paidOnly && u.SubscriberTypeId <= 1)
				{
					return Api.Fail("Subscribe to keep favourites");
				}
				if (list(s).Any(f => f.ClientId == u.UserId && f.ScoreId == x.ScoreId))
				{
					return Api.Fail(x.Title + " is already in your " + what);
				}
				list(s).Add(new Item { Id = Guid.NewGuid(), ClientId = u.UserId, ScoreId = x.ScoreId, CreatedDate = DateTime.Now });
				var owner = s.FindUser(x.UploadedById);
				if (paidOnly && owner != null && owner != u && owner.Notify.ScoreAddedToFavorites)
				{
					s.Notify(owner.UserId, 2, u.Username + " added your score " + x.Title + " to favourites");
				}
				return Api.Ok(x.Title + " added to your " + what);
			});
		}

		static void ListItems(WebApplication app, string name, Func<Store, List<Item>> list)
		{
			Api.Get(app, name, (s, c) =>
			{
				var client = Api.QG(c, "clientId");
				return list(s).Where(f => f.ClientId == client).OrderByDescending(f => f.CreatedDate)
					.Select(f => new { Score = s.FindScore(f.ScoreId), Item = f }).Where(f => f.Score != null)
					.Select(f => new { f.Item.Id, f.Item.ClientId, f.Item.ScoreId, f.Item.CreatedDate, ScoreTitle = f.Score.Title, Price_str = PriceString(s, f.Score), PdfThumbnail = f.Score.PdfThumbnail })
					.ToList();
			});
		}

		static void RemoveItem(WebApplication app, string name, Func<Store, List<Item>> list)
		{
			Api.Get(app, name, (s, c) =>
			{
				int removed = list(s).RemoveAll(f => f.Id == Api.QG(c, "itemId"));
				return removed > 0 ? Api.Ok("Item removed") : Api.Fail("Item not found");
			});
		}
	}
}
