// Stand-in for the ElnoVik backend (/api/App/*): lookup lists, plans, app settings, contact info, share links.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace ElnoVikServer
{
	public static class LookupApi
	{
		public static object Pairs(System.Collections.Generic.IEnumerable<Lookup> list)
		{
			return list.Select(x => new { x.Id, x.Name, x.Value, x.Img, x.Code }).ToList();
		}

		public static void Map(WebApplication app)
		{
			Api.Get(app, "GetCountries", (s, c) => Pairs(s.Countries.OrderBy(x => x.Name)));
			Api.Get(app, "GetGenreList", (s, c) => Pairs(s.Genres.OrderBy(x => x.Name)));
			Api.Get(app, "GetMusicLevels", (s, c) => Pairs(s.MusicLevels));
			Api.Get(app, "GetComposers", (s, c) => Pairs(s.Composers.OrderBy(x => x.Name == "Other").ThenBy(x => x.Name)));
			Api.Get(app, "GetThemes", (s, c) => Pairs(s.Themes));
			Api.Get(app, "GetDifficultyLevel", (s, c) => Pairs(s.DifficultyLevels));
			Api.Get(app, "GetPrices", (s, c) => Pairs(s.Prices.OrderBy(x => x.Id)));
			Api.Get(app, "getformats", (s, c) => Pairs(s.Formats));
			Api.Get(app, "GetSellableFormatPrices", (s, c) => Pairs(s.SellableFormatPrices.OrderBy(x => x.Id)));
			Api.Get(app, "GetNetworks", (s, c) => Pairs(s.Networks));
			Api.Get(app, "GetTranscriptionTypes", (s, c) => Pairs(s.TranscriptionTypes));
			Api.Get(app, "GetSubsciptionTypes", (s, c) => s.SubscriptionTypes.OrderBy(x => x.Id).Select(x => new { x.Id, x.Name, Value = x.Price, x.Price, x.Discount, x.USD }).ToList());
			Api.Get(app, "GetAppSettings", (s, c) => new { s.Settings.Privacy, s.Settings.TermsAndConditions });
			Api.Get(app, "GetContactInfo", (s, c) =>
			{
				var d = s.Settings.Contact;
				string V(string k) => d.TryGetValue(k, out var v) ? v : null;
				return new { Phone = V("Phone"), Email = V("Email"), WhatsappLine = V("WhatsappLine"), Twitter = V("Twitter"), Facebook = V("Facebook"), Telegram = V("Telegram") };
			});
			Api.Get(app, "GetAppShareLink", (s, c) =>
			{
				string type = Api.Q(c, "type").ToLowerInvariant();
				return s.Settings.ShareLinks.TryGetValue(type, out var link) ? link : s.Settings.ShareLinks.GetValueOrDefault("android");
			});
			Api.Get(app, "GetMailServerSettings", (s, c) =>
			{
				var d = s.Settings.MailServer;
				string V(string k) => d.TryGetValue(k, out var v) ? v : null;
				return new { EmailAddress = V("EmailAddress"), From = V("From"), HostName = V("HostName"), Password = V("Password"), PortNumber = V("PortNumber"), Username = V("Username") };
			});
		}
	}
}
