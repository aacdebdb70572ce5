// Stand-in for the ElnoVik backend (/api/App/*): notifications, notification switches, daily reminder, personalization.
using System;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace ElnoVikServer
{
	public class NotifyBody
	{
		public Guid ClientId { get; set; }
		public bool NewFollower { get; set; }
		public bool ScoreAddedToFavorites { get; set; }
		public bool ScoreComment { get; set; }
		public bool ScorePurchased { get; set; }
		public bool Events { get; set; }
		public bool ScoreViewed { get; set; }
	}

	public class ReminderBody
	{
		public Guid ClientId { get; set; }
		public bool IsEnabled { get; set; }
		public string TimeString { get; set; }
		public double Offset { get; set; }
	}

	public class PersonalizationBody
	{
		public Guid ClientId { get; set; }
		public int? FavComposer { get; set; }
		public int? FavStyle { get; set; }
		public int? FavTheme { get; set; }
		public int? MusicLevelId { get; set; }
	}

	public static class SettingsApi
	{
		public static void Map(WebApplication app)
		{
			Api.Get(app, "GetNotifications", (s, c) =>
			{
				var client = Api.QG(c, "clientId");
				int take = Math.Max(1, Api.QI(c, "take", 50));
				int skip = Math.Max(0, Api.QI(c, "skip", 0));
				var all = s.Notifications.Where(n => n.ClientId == client).OrderByDescending(n => n.CreatedDate).ToList();
				bool more = all.Count > skip + take;
				return all.Skip(skip).Take(take).Select((n, i) => new
				{
					n.Id, n.ClientId, n.NotificationTypeId, n.Message, n.CreatedDate, NotificationTypeName = s.NotificationTypeName(n.NotificationTypeId),
					HasMore = i == 0 && more, n.IsRead
				}).ToList();
			});

			Api.Get(app, "MarkNotificationAsRead", (s, c) =>
			{
				var n = s.Notifications.FirstOrDefault(x => x.Id == Api.QG(c, "itemId"));
				if (n == null)
				{
					return Api.Fail("Notification not found");
				}
				n.IsRead = true;
				return Api.Ok("Marked as read");
			});

			Api.Get(app, "GetNotificationSettings", (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				if (u == null)
				{
					return Api.Json(Api.Fail("User not found"), 404);
				}
				var n = u.Notify;
				// the app shows DailyReminders' time of day as the reminder's time
				var daily = n.ReminderOn ? DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified).Add(TimeSpan.Parse(n.ReminderTime, CultureInfo.InvariantCulture)) : (DateTime?)null;
				return new { n.Id, ClientId = u.UserId, n.NewFollower, n.ScoreAddedToFavorites, n.ScoreComment, n.ScorePurchased, n.Events, DailyReminders = daily, n.ReminderOn, n.ScoreViewed, n.ReminderTime };
			});

			Api.Post<NotifyBody>(app, "UpdateNotificationSettings", (s, b, c) =>
			{
				var u = s.FindUser(b.ClientId);
				if (u == null)
				{
					return Api.Fail("User not found");
				}
				var n = u.Notify;
				n.NewFollower = b.NewFollower;
				n.ScoreAddedToFavorites = b.ScoreAddedToFavorites;
				n.ScoreComment = b.ScoreComment;
				n.ScorePurchased = b.ScorePurchased;
				n.Events = b.Events;
				n.ScoreViewed = b.ScoreViewed;
				return Api.Ok("Notification settings saved");
			});

			Api.Post<ReminderBody>(app, "UpdateReminder", (s, b, c) =>
			{
				var u = s.FindUser(b.ClientId);
				if (u == null)
				{
					return Api.Fail("User not found");
				}
				TimeSpan t = TimeSpan.Zero;
				if (b.IsEnabled && !TimeSpan.TryParse(b.TimeString ?? "", CultureInfo.InvariantCulture, out t))
				{
					return Api.Fail("Invalid reminder time");
				}
				if (b.Offset < -12 || b.Offset > 14)
				{
					return Api.Fail("Invalid UTC offset");
				}
				u.Notify.ReminderOn = b.IsEnabled;
				if (b.IsEnabled)
				{
					u.Notify.ReminderTime = t.ToString(@"hh\:mm\:ss");
					u.Notify.ReminderOffset = b.Offset;
				}
				return Api.Ok(b.IsEnabled ? "Daily reminder set for " + u.Notify.ReminderTime.Substring(0, 5) : "Daily reminder switched off");
			});

			Api.Get(app, "GetAppPersonalization", (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				if (u == null)
				{
					return Api.Json(Api.Fail("User not found"), 404);
				}
				return new
				{
					Id = u.UserId, ClientId = u.UserId,
					FavComposer = u.ComposerId > 0 ? (int?)u.ComposerId : null,
					FavStyle = u.GenreId > 0 ? (int?)u.GenreId : null,
					FavTheme = u.ThemeId,
					MusicLevelId = u.MusicLevel > 0 ? (int?)u.MusicLevel : null
				};
			});

			Api.Post<PersonalizationBody>(app, "UpdateAppPersonalization", (s, b, c) =>
			{
				var u = s.FindUser(b.ClientId);
				if (u == null)
				{
					return Api.Fail("User not found");
				}
				if (b.FavStyle.HasValue && !s.Genres.Any(x => x.Id == b.FavStyle)) return Api.Fail("Unknown style");
				if (b.FavComposer.HasValue && !s.Composers.Any(x => x.Id == b.FavComposer)) return Api.Fail("Unknown composer");
				if (b.FavTheme.HasValue && !s.Themes.Any(x => x.Id == b.FavTheme)) return Api.Fail("Unknown theme");
				if (b.MusicLevelId.HasValue && !s.MusicLevels.Any(x => x.Id == b.MusicLevelId)) return Api.Fail("Unknown music level");
				u.GenreId = b.FavStyle ?? u.GenreId;
				u.ComposerId = b.FavComposer ?? u.ComposerId;
				u.ThemeId = b.FavTheme ?? u.ThemeId;
				u.MusicLevel = b.MusicLevelId ?? u.MusicLevel;
				return Api.Ok("Preferences saved");
			});
		}
	}
}
