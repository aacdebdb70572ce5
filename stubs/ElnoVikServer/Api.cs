// Stand-in server helpers: JSON the way the app's Newtonsoft.Json reads it, query values, endpoint mapping under the store lock.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

namespace ElnoVikServer
{
	public static class Api
	{
		public static IResult Json(object value, int status = 200)
		{
			return Results.Text(JsonConvert.SerializeObject(value), "application/json", System.Text.Encoding.UTF8, status);
		}

		public static IResult Html(string body, int status = 200)
		{
			string page = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>ElnoVik</title></head><body>" + body + "</body></html>";
			return Results.Text(page, "text/html", System.Text.Encoding.UTF8, status);
		}

		public static string Enc(string s)
		{
			return System.Net.WebUtility.HtmlEncode(s ?? "");
		}

		public static object Ok(string message)
		{
			return new { Error = false, Message = message };
		}

		public static object Fail(string message)
		{
			return new { Error = true, Message = message };
		}

		/// <summary>The store of the server that got the request.</summary>
		public static Store StoreOf(HttpContext c)
		{
			return c.RequestServices.GetRequiredService<Store>();
		}

		public static string Q(HttpContext c, string name)
		{
			return c.Request.Query[name].ToString();
		}

		public static Guid QG(HttpContext c, string name)
		{
			Guid.TryParse(Q(c, name), out var g);
			return g;
		}

		public static int QI(HttpContext c, string name, int fallback = 0)
		{
			return int.TryParse(Q(c, name), out var i) ? i : fallback;
		}

		public static string BaseUrl(HttpContext c)
		{
			return c.Request.Scheme + "://" + c.Request.Host + "/";
		}

		public static async Task<T> Body<T>(HttpContext c) where T : class
		{
			using var reader = new StreamReader(c.Request.Body);
			string text = await reader.ReadToEndAsync();
			try
			{
				return JsonConvert.DeserializeObject<T>(text);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static IResult Wrap(object result)
		{
			return result as IResult ?? Json(result);
		}

		/// <summary>GET /api/App/{name}: the handler runs under the store lock; its result is sent as JSON.</summary>
		public static void Get(WebApplication app, string name, Func<Store, HttpContext, object> handler)
		{
			app.MapGet("/api/App/" + name, (HttpContext c) =>
			{
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					return Wrap(handler(s, c));
				}
			});
		}

		/// <summary>POST /api/App/{name} with a JSON body.</summary>
		public static void Post<T>(WebApplication app, string name, Func<Store, T, HttpContext, object> handler) where T : class
		{
			app.MapPost("/api/App/" + name, async (HttpContext c) =>
			{
				var body = await Body<T>(c);
				if (body == null)
				{
					return Json(Fail("Invalid request body"), 400);
				}
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					return Wrap(handler(s, body, c));
				}
			});
		}

		/// <summary>POST /api/App/{name} as multipart/form-data.</summary>
		public static void PostForm(WebApplication app, string name, Func<Store, IFormCollection, HttpContext, object> handler)
		{
			app.MapPost("/api/App/" + name, async (HttpContext c) =>
			{
				if (!c.Request.HasFormContentType)
				{
					return Json(Fail("Expected multipart/form-data"), 400);
				}
				var form = await c.Request.ReadFormAsync();
				var s = Api.StoreOf(c);
				lock (s.Sync)
				{
					return Wrap(handler(s, form, c));
				}
			});
		}

		public static byte[] ReadFile(IFormFile f)
		{
			using var ms = new MemoryStream();
			f.CopyTo(ms);
			return ms.ToArray();
		}

		public static string Money(decimal v)
		{
			return v.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
