// Stand-in for the ElnoVik web site on the backend's host: Images/ files, the comments page, the shop countdown page
// and the payment gateways' return pages.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ElnoVikServer
{
	public static class SitePages
	{
		static string ContentType(string name)
		{
			switch (Path.GetExtension(name).ToLowerInvariant())
			{
				case ".pdf": return "application/pdf";
				case ".mp3": return "audio/mpeg";
				case ".mid": return "audio/midi";
				case ".png": return "image/png";
				case ".jpg":
				case ".jpeg": return "image/jpeg";
				case ".xml":
				case ".musx": return "application/xml";
				default: return "application/octet-stream";
			}
		}

		static string CommentsPage(Store s, Score x, Guid clientId)
		{
			var sb = new StringBuilder();
			sb.Append("<h1>Comments on ").Append(Api.Enc(x.Title)).Append("</h1><ul>");
			var list = s.Comments.Where(m => m.ScoreId == x.ScoreId).OrderBy(m => m.CreatedDate).ToList();
			foreach (var m in list)
			{
				sb.Append("<li><b>").Append(Api.Enc(s.FindUser(m.ClientId)?.Username)).Append("</b> (").Append(m.CreatedDate.ToString("g")).Append("): ").Append(Api.Enc(m.Message)).Append("</li>");
			}
			if (list.Count == 0)
			{
				sb.Append("<li>No comments yet.</li>");
			}
			sb.Append("</ul>");
			if (s.FindUser(clientId) != null)
			{
				sb.Append("<form method=\"post\" action=\"scorecomments?scoreId=").Append(x.ScoreId).Append("&clientId=").Append(clientId)
					.Append("\"><textarea name=\"message\"></textarea><button type=\"submit\">Post comment</button></form>");
			}
			return sb.ToString();
		}

		public static void Map(WebApplication app)
		{
			app.MapGet("/Images/{file}", (HttpContext c, string file) =>
			{
				var s = Api.StoreOf(c);
				string path = s.FilePath(file);
				return path == null ? Results.NotFound() : Results.File(path, ContentType(path), enableRangeProcessing: true);
			});

			app.MapGet("/home/scorecomments", (HttpContext c) =>
			{
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					var x = s.FindScore(Api.QG(c, "scoreId"));
					return x == null ? Api.Html("<p>Score not found.</p>", 404) : Api.Html(CommentsPage(s, x, Api.QG(c, "clientId")));
				}
			});

			app.MapPost("/home/scorecomments", async (HttpContext c) =>
			{
				var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					var x = s.FindScore(Api.QG(c, "scoreId"));
					if (x == null)
					{
						return Api.Html("<p>Score not found.</p>", 404);
					}
					string error = ScoreApi.AddComment(s, Api.QG(c, "clientId"), x.ScoreId, form?["message"].ToString());
					string note = error == null ? "" : "<p>Comment not added: " + Api.Enc(error) + "</p>";
					return Api.Html(note + CommentsPage(s, x, Api.QG(c, "clientId")));
				}
			});

			app.MapGet("/Mycounter/Index", (HttpContext c) =>
			{
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					var r = s.ShopRequests.Where(x => x.ClientId == Api.QG(c, "clientId")).OrderByDescending(x => x.RequestDate).FirstOrDefault();
					if (r == null)
					{
						return Api.Html("<h1>My Score Shop</h1><p>No shop request found.</p>");
					}
					string state = r.IsSuspended ? "Your shop is suspended." : r.IsApproved ? "Your shop was approved on " + r.ApprovalDate?.ToString("D") + "." : "Your request is being verified. Expected approval: " + r.ExpectedApprovalDate.ToString("D") + " (" + ShopApi.Countdown(r) + ").";
					return Api.Html("<h1>My Score Shop</h1><p>Request of " + r.RequestDate.ToString("D") + ".</p><p id=\"countdown\">" + Api.Enc(state) + "</p>");
				}
			});

			app.MapGet("/Payments/MoMoPaymentCompleted", (HttpContext c) =>
			{
				var s = Api.StoreOf(c);
				string reference = Api.Q(c, "reference");
				if (reference.Length == 0)
				{
					reference = Api.Q(c, "trxref");
				}
				lock (s.Sync)
				{
					var tx = s.PaystackTransactions.FirstOrDefault(x => x.Reference == reference);
					if (tx == null)
					{
						return Api.Html("<h1>Payment</h1><p>Unknown transaction.</p>", 404);
					}
					return tx.Status == "success"
						? Api.Html("<h1>Payment successful</h1><p>GHS" + Api.Money(tx.Amount / 100m) + " received (reference " + Api.Enc(tx.Reference) + "). Please wait while we complete your order.</p>")
						: Api.Html("<h1>Payment not completed</h1><p>Transaction " + Api.Enc(tx.Reference) + " is " + Api.Enc(tx.Status) + ".</p>");
				}
			});

			app.MapGet("/Payments/CardPaymentCompleted", (HttpContext c) =>
			{
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					var tx = s.FlutterTransactions.FirstOrDefault(x => x.TxRef == Api.Q(c, "tx_ref"));
					if (tx == null)
					{
						return Api.Html("<h1>Payment</h1><p>Unknown transaction.</p>", 404);
					}
					return tx.Status == "successful"
						? Api.Html("<h1>Payment successful</h1><p>" + Api.Enc(tx.Currency) + Api.Money(tx.Amount) + " received (reference " + Api.Enc(tx.TxRef) + "). Please wait while we complete your order.</p>")
						: Api.Html("<h1>Payment not completed</h1><p>Transaction " + Api.Enc(tx.TxRef) + " is " + Api.Enc(tx.Status) + ".</p>");
				}
			});
		}
	}
}
