// Stand-in for the Paystack API ({root}paystack/): transaction/initialize, transaction/verify/{ref}, charge/{ref},
// charge/submit_otp and a hosted checkout page. It records each transaction and leaves it unpaid: only a test's own
// call, in-process on the server's state, marks one paid.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ElnoVikServer
{
	public class PaystackInit
	{
		public decimal amount { get; set; }
		public string currency { get; set; }
		public string reference { get; set; }
		public string email { get; set; }
		public List<string> channels { get; set; }
		public string callback_url { get; set; }
	}

	public class PaystackOtp
	{
		public string otp { get; set; }
		public string reference { get; set; }
	}

	public static class Paystack
	{
		static IResult Error(string message, int status)
		{
			return Api.Json(new { status = false, message }, status);
		}

		/// <summary>Bearer secret key: must equal ELNOVIK_PAYSTACK_SECRET when that is set.</summary>
		static bool Authorized(HttpContext c)
		{
			string header = c.Request.Headers.Authorization.ToString();
			if (!header.StartsWith("Bearer", StringComparison.Ordinal))
			{
				return false;
			}
			string expected = Environment.GetEnvironmentVariable("ELNOVIK_PAYSTACK_SECRET");
			return string.IsNullOrEmpty(expected) || header == "Bearer " + expected;
		}

		static object Authorization(PaystackTx tx)
		{
			if (tx.Status != "success")
			{
				return new { authorization_code = (string)null, bin = (string)null, last4 = (string)null, brand = (string)null, bank = (string)null, channel = "mobile_money" };
			}
			string phone = tx.Phone;
			return new
			{
				authorization_code = "AUTH_" + tx.AccessCode,
				bin = phone.Substring(0, phone.Length - 4),
				last4 = phone.Substring(phone.Length - 4),
				brand = tx.Network,
				bank = tx.Network.ToUpperInvariant(),
				channel = "mobile_money",
				mobile_money_number = phone
			};
		}

		/// <summary>The "data" of a verify answer.</summary>
		public static object TxData(PaystackTx tx)
		{
			return new
			{
				id = tx.Id,
				status = tx.Status,
				reference = tx.Reference,
				amount = tx.Amount,
				currency = tx.Currency,
				channel = "mobile_money",
				created_at = tx.CreatedAt,
				paid_at = tx.PaidAt,
				gateway_response = tx.Status == "success" ? "Approved" : "The transaction was not completed",
				authorization = Authorization(tx),
				customer = new { email = tx.Email }
			};
		}

		public static void Map(WebApplication app)
		{
			app.MapPost("/paystack/transaction/initialize", async (HttpContext c) =>
			{
				if (!Authorized(c))
				{
					return Error("Invalid key", 401);
				}
				var b = await Api.Body<PaystackInit>(c);
				if (b == null)
				{
					return Error("Invalid request body", 400);
				}
				if (b.amount <= 0)
				{
					return Error("Invalid Amount Sent", 400);
				}
				if (string.IsNullOrWhiteSpace(b.email))
				{
					return Error("Invalid Email Address Passed", 400);
				}
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					string reference = string.IsNullOrWhiteSpace(b.reference) ? s.RandomDigits(12) : b.reference.Trim();
					if (s.PaystackTransactions.Any(x => x.Reference == reference))
					{
						return Error("Duplicate Transaction Reference", 400);
					}
					var tx = new PaystackTx
					{
						Id = s.PaystackTransactions.Count + 1000001, Reference = reference, AccessCode = Guid.NewGuid().ToString("N").Substring(0, 15), Amount = Math.Round(b.amount),
						Currency = string.IsNullOrEmpty(b.currency) ? "GHS" : b.currency, Email = b.email.Trim(), Channels = b.channels ?? new List<string>(), CallbackUrl = b.callback_url,
						Status = "abandoned", CreatedAt = DateTime.Now
					};
					s.PaystackTransactions.Add(tx);
					return Api.Json(new
					{
						status = true,
						message = "Authorization URL created",
						data = new { authorization_url = Api.BaseUrl(c) + "paystack/checkout/" + tx.AccessCode, access_code = tx.AccessCode, reference = tx.Reference }
					});
				}
			});

			app.MapGet("/paystack/transaction/verify/{reference}", (HttpContext c, string reference) =>
			{
				if (!Authorized(c))
				{
					return Error("Invalid key", 401);
				}
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					var tx = s.PaystackTransactions.FirstOrDefault(x => x.Reference == reference);
					return tx == null ? Error("Transaction reference not found", 400) : Api.Json(new { status = true, message = "Verification successful", data = TxData(tx) });
				}
			});

			app.MapGet("/paystack/charge/{reference}", (HttpContext c, string reference) =>
			{
				if (!Authorized(c))
				{
					return Error("Invalid key", 401);
				}
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					var tx = s.PaystackTransactions.FirstOrDefault(x => x.Reference == reference);
					if (tx == null)
					{
						return Error("Charge not found", 404);
					}
					return Api.Json(new
					{
						status = true,
						message = "Charge attempted",
						data = new { status = tx.Status == "success" ? "success" : "pay_offline", reference = tx.Reference, amount = tx.Amount, currency = tx.Currency, display_text = "Please complete authorization process on your mobile number", authorization = Authorization(tx) }
					});
				}
			});

			app.MapPost("/paystack/charge/submit_otp", async (HttpContext c) =>
			{
				if (!Authorized(c))
				{
					return Error("Invalid key", 401);
				}
				var b = await Api.Body<PaystackOtp>(c);
				if (b == null || string.IsNullOrWhiteSpace(b.otp))
				{
					return Error("OTP is required", 400);
				}
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					var tx = s.PaystackTransactions.FirstOrDefault(x => x.Reference == b.reference);
					if (tx == null)
					{
						return Error("Charge not found", 404);
					}
					tx.Otp = b.otp.Trim();
					return Api.Json(new
					{
						status = true,
						message = "Charge attempted",
						data = new { status = tx.Status == "success" ? "success" : "pay_offline", reference = tx.Reference, display_text = "Please complete authorization process on your mobile number" }
					});
				}
			});

			app.MapGet("/paystack/checkout/{accessCode}", (HttpContext c, string accessCode) =>
			{
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					var tx = s.PaystackTransactions.FirstOrDefault(x => x.AccessCode == accessCode);
					if (tx == null)
					{
						return Api.Html("<p>Unknown checkout.</p>", 404);
					}
					string body = "<h1>Paystack checkout (stand-in)</h1><p>Pay " + Api.Enc(tx.Currency) + " " + Api.Money(tx.Amount / 100m) + " by mobile money for " + Api.Enc(tx.Email)
						+ ".</p><p>Reference " + Api.Enc(tx.Reference) + ": <b>" + (tx.Status == "success" ? "paid" : "waiting for payment") + "</b>.</p>";
					if (tx.Status == "success" && !string.IsNullOrEmpty(tx.CallbackUrl))
					{
						string url = tx.CallbackUrl + (tx.CallbackUrl.Contains('?') ? "&" : "?") + "trxref=" + Uri.EscapeDataString(tx.Reference) + "&reference=" + Uri.EscapeDataString(tx.Reference);
						body += "<p><a href=\"" + Api.Enc(url) + "\">Continue</a></p>";
					}
					return Api.Html(body);
				}
			});
		}
	}
}
