// Stand-in for the SMS gateway (mNotify-style GET {root}sms/smsapi?key&to&msg&sender_id) and the backend's mail sender:
// every message is kept in the store and printed, so a user can read a code sent to a phone or an address.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ElnoVikServer
{
	public static class SmsGateway
	{
		public static void Map(WebApplication app)
		{
			app.MapGet("/sms/smsapi", (HttpContext c) =>
			{
				var s = Api.StoreOf(c);
				string key = Api.Q(c, "key");
				string to = Api.Q(c, "to");
				string msg = Api.Q(c, "msg");
				string sender = Api.Q(c, "sender_id");
				string expected = Environment.GetEnvironmentVariable("ELNOVIK_SMS_API");
				if (!string.IsNullOrEmpty(expected) && key != expected)
				{
					return Api.Json(new { code = "1004", message = "Invalid API key" });
				}
				if (string.IsNullOrWhiteSpace(msg))
				{
					return Api.Json(new { code = "1008", message = "Message is empty" });
				}
				var numbers = to.Split(',').Select(x => Store.Digits(x)).Where(x => x.Length >= 7).ToList();
				if (numbers.Count == 0)
				{
					return Api.Json(new { code = "1005", message = "Invalid phone number" });
				}
				lock (s.Sync)
				{
					foreach (var n in numbers)
					{
						Send(s, n, msg, string.IsNullOrEmpty(sender) ? null : sender);
					}
				}
				return Api.Json(new { code = "1000", message = "Message submitted successfully" });
			});

			// Test/dev only (the app never calls it): the messages kept for a number, newest last.
			app.MapGet("/sms/test/messages", (HttpContext c) =>
			{
				var s = Api.StoreOf(c);
				string to = Store.Digits(Api.Q(c, "to"));
				lock (s.Sync)
				{
					return Api.Json(s.SmsOutbox.Where(x => to.Length == 0 || x.To == to).ToList());
				}
			});
		}

		/// <summary>Sends (keeps and prints) one SMS. Call under the store lock.</summary>
		public static void Send(Store s, string to, string text, string sender = null)
		{
			string number = Store.Digits(to);
			s.SmsOutbox.Add(new OutMessage { To = number, Sender = sender ?? "ElnoVik", Text = text, Date = DateTime.Now });
			Console.WriteLine("SMS to " + number + ": " + text);
		}

		/// <summary>Sends (keeps and prints) one e-mail. Call under the store lock.</summary>
		public static void Mail(Store s, string to, string title, string text)
		{
			s.MailOutbox.Add(new OutMessage { To = to, Sender = "ElnoVik", Title = title, Text = text, Date = DateTime.Now });
			Console.WriteLine("Mail to " + to + ": [" + title + "] " + text);
		}
	}
}
