// Stand-in for the Flutterwave v3 API ({root}flutterwave/): v3/payments (hosted card checkout), v3/transactions/{id}/verify,
// v3/transactions/verify_by_reference and a checkout page. It records each transaction and leaves it unpaid: only a
// test's own call, in-process on the server's state, marks one paid.
using System;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ElnoVikServer
{
	public class FlutterCustomerBody
	{
		public string email { get; set; }
		public string phonenumber { get; set; }
		public string name { get; set; }
	}

	public class FlutterCustomizationsBody
	{
		public string title { get; set; }
		public string description { get; set; }
		public string logo { get; set; }
	}

	public class FlutterPaymentBody
	{
		public string tx_ref { get; set; }
		public string amount { get; set; }
		public string currency { get; set; }
		public string payment_options { get; set; }
		public string redirect_url { get; set; }
		public FlutterCustomerBody customer { get; set; }
		public FlutterCustomizationsBody customizations { get; set; }
	}

	public static class Flutterwave
	{
		static readonly string[] currencies = { "GHS", "USD", "NGN", "KES", "ZAR", "EUR", "GBP" };

		static IResult Error(string message, int status)
		{
			return Api.Json(new { status = "error", message, data = (object)null }, status);
		}

		/// <summary>Bearer secret key: must equal ELNOVIK_FLUTTERWAVE_SECRET when that is set.</summary>
		static bool Authorized(HttpContext c)
		{
			string header = c.Request.Headers.Authorization.ToString();
			if (!header.StartsWith("Bearer", StringComparison.Ordinal))
			{
				return false;
			}
			string expected = Environment.GetEnvironmentVariable("ELNOVIK_FLUTTERWAVE_SECRET");
			return string.IsNullOrEmpty(expected) || header == "Bearer " + expected;
		}

		/// <summary>The "data" of a verify answer.</summary>
		public static object TxData(FlutterTx tx)
		{
			bool paid = tx.Status == "successful";
			return new
			{
				id = tx.Id,
				tx_ref = tx.TxRef,
				flw_ref = "FLW-MOCK-" + tx.Id,
				amount = tx.Amount,
				currency = tx.Currency,
				charged_amount = tx.Amount,
				status = tx.Status,
				payment_type = "card",
				created_at = tx.CreatedAt,
				customer = new { name = tx.CustomerName, email = tx.CustomerEmail, phonenumber = tx.CustomerPhone, phone_number = tx.CustomerPhone },
				card = paid ? new { first_6digits = tx.First6, last_4digits = tx.Last4, type = tx.CardType, expiry = tx.CardExpiry } : null
			};
		}

		static IResult Verify(FlutterTx tx)
		{
			return tx == null ? Error("No transaction was found for this id", 404) : Api.Json(new { status = "success", message = "Transaction fetched successfully", data = TxData(tx) });
		}

		public static void Map(WebApplication app)
		{
			// The API root is ".../v3"; the app's base URL setting may or may not include that segment.
			foreach (var root in new[] { "/flutterwave/v3", "/flutterwave" })
			{
				MapApi(app, root);
			}
			MapPages(app);
		}

		static void MapApi(WebApplication app, string root)
		{
			app.MapPost(root + "/payments", async (HttpContext c) =>
			{
				if (!Authorized(c))
				{
					return Error("Invalid authorization key", 401);
				}
				var b = await Api.Body<FlutterPaymentBody>(c);
				if (b == null)
				{
					return Error("Invalid request body", 400);
				}
				if (string.IsNullOrWhiteSpace(b.tx_ref))
				{
					return Error("tx_ref is required", 400);
				}
				if (!decimal.TryParse(b.amount, NumberStyles.Number, CultureInfo.InvariantCulture, out var amount) || amount <= 0)
				{
					return Error("amount must be a positive number", 400);
				}
				string currency = (b.currency ?? "").ToUpperInvariant();
				if (!currencies.Contains(currency))
				{
					return Error("Invalid currency", 400);
				}
				if (string.IsNullOrWhiteSpace(b.customer?.email))
				{
					return Error("customer.email is required", 400);
				}
				if (string.IsNullOrWhiteSpace(b.redirect_url))
				{
					return Error("redirect_url is required", 400);
				}
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					if (s.FlutterTransactions.Any(x => x.TxRef == b.tx_ref))
					{
						return Error("Duplicate tx_ref", 400);
					}
					var tx = new FlutterTx
					{
						Id = s.FlutterTransactions.Count + 5000001, TxRef = b.tx_ref.Trim(), Amount = amount, Currency = currency, RedirectUrl = b.redirect_url,
						CustomerName = b.customer.name, CustomerEmail = b.customer.email.Trim(), CustomerPhone = b.customer.phonenumber, Title = b.customizations?.title,
						Status = "pending", CreatedAt = DateTime.Now
					};
					s.FlutterTransactions.Add(tx);
					return Api.Json(new { status = "success", message = "Hosted Link", data = new { link = Api.BaseUrl(c) + "flutterwave/checkout/" + tx.Id } });
				}
			});

			app.MapGet(root + "/transactions/{id}/verify", (HttpContext c, string id) =>
			{
				if (!Authorized(c))
				{
					return Error("Invalid authorization key", 401);
				}
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					return Verify(s.FlutterTransactions.FirstOrDefault(x => x.Id.ToString() == id));
				}
			});

			app.MapGet(root + "/transactions/verify_by_reference", (HttpContext c) =>
			{
				if (!Authorized(c))
				{
					return Error("Invalid authorization key", 401);
				}
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					return Verify(s.FlutterTransactions.FirstOrDefault(x => x.TxRef == Api.Q(c, "tx_ref")));
				}
			});

		}

		static void MapPages(WebApplication app)
		{
			app.MapGet("/flutterwave/checkout/{id}", (HttpContext c, string id) =>
			{
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					var tx = s.FlutterTransactions.FirstOrDefault(x => x.Id.ToString() == id);
					if (tx == null)
					{
						return Api.Html("<p>Unknown checkout.</p>", 404);
					}
					string body = "<h1>" + Api.Enc(tx.Title ?? "Flutterwave checkout") + " (stand-in)</h1><p>Pay " + Api.Enc(tx.Currency) + " " + Api.Money(tx.Amount) + " by card for "
						+ Api.Enc(tx.CustomerEmail) + ".</p><p>Reference " + Api.Enc(tx.TxRef) + ": <b>" + (tx.Status == "successful" ? "paid" : "waiting for payment") + "</b>.</p>";
					if (tx.Status == "successful")
					{
						string url = tx.RedirectUrl + (tx.RedirectUrl.Contains('?') ? "&" : "?") + "status=successful&tx_ref=" + Uri.EscapeDataString(tx.TxRef) + "&transaction_id=" + tx.Id;
						body += "<p><a href=\"" + Api.Enc(url) + "\">Continue</a></p>";
					}
					return Api.Html(body);
				}
			});
		}
	}
}
