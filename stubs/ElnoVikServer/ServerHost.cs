// Stand-in server host: builds the one ASP.NET Core app (backend + Paystack + Flutterwave + SMS gateway) on 127.0.0.1.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ElnoVikServer
{
	public static class ServerHost
	{
		/// <summary>The state of a given server.</summary>
		public static Store StoreOf(WebApplication app)
		{
			return app.Services.GetRequiredService<Store>();
		}

		/// <summary>Builds and starts the server without blocking. Port 0 picks a free port: see <see cref="BaseUrl"/>.</summary>
		public static WebApplication Start(string url = "http://127.0.0.1:0", string seedPath = null)
		{
			var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
			builder.Logging.ClearProviders();
			builder.WebHost.UseUrls(url);
			builder.Services.Configure<Microsoft.AspNetCore.Server.Kestrel.Core.KestrelServerOptions>(o => o.Limits.MaxRequestBodySize = 50 * 1024 * 1024);
			var store = Store.Load(seedPath ?? FindSeed());
			builder.Services.AddSingleton(store);
			var app = builder.Build();

			var env = Environment.GetEnvironmentVariable("ELNOVIK_AUTH_HASH");
			string authHash = string.IsNullOrEmpty(env) ? "dev-auth-hash" : env;

			// Callers build "{root}/api/App/X" and "{root}/Images/x": fold repeated slashes before routing.
			app.Use((ctx, next) =>
			{
				var path = ctx.Request.Path.Value ?? "";
				if (path.Contains("//"))
				{
					ctx.Request.Path = new PathString(Regex.Replace(path, "/{2,}", "/"));
				}
				return next(ctx);
			});
			app.Use((ctx, next) =>
			{
				if (store.Drops?.Invoke(ctx.Request.Path.Value ?? "") == true)
				{
					ctx.Abort();
					return System.Threading.Tasks.Task.CompletedTask;
				}
				return next(ctx);
			});
			// Backend calls carry the static auth hash.
			app.Use(async (ctx, next) =>
			{
				if (ctx.Request.Path.StartsWithSegments("/api", StringComparison.OrdinalIgnoreCase))
				{
					string header = ctx.Request.Headers.Authorization.ToString();
					if (header != "Basic " + authHash)
					{
						ctx.Response.StatusCode = 401;
						ctx.Response.ContentType = "application/json";
						await ctx.Response.WriteAsync("{\"Error\":true,\"Message\":\"Unauthorized\"}");
						return;
					}
				}
				await next(ctx);
			});
			app.UseRouting();

			AccountApi.Map(app);
			LookupApi.Map(app);
			ScoreApi.Map(app);
			PurchaseApi.Map(app);
			GroupApi.Map(app);
			SettingsApi.Map(app);
			ShopApi.Map(app);
			SitePages.Map(app);
			Paystack.Map(app);
			Flutterwave.Map(app);
			SmsGateway.Map(app);
			app.MapFallback("/api/{**rest}", () => Api.Json(new { Error = true, Message = "Unknown endpoint" }, 404));

			app.StartAsync().GetAwaiter().GetResult();
			Console.WriteLine("ElnoVik stand-in server on " + BaseUrl(app));
			return app;
		}

		/// <summary>The bound address, e.g. "http://127.0.0.1:5080/" (always ends in "/").</summary>
		public static string BaseUrl(WebApplication app)
		{
			var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
			string a = addresses.First();
			return a.EndsWith("/") ? a : a + "/";
		}

		static string FindSeed()
		{
			var env = Environment.GetEnvironmentVariable("ELNOVIK_SEED");
			if (!string.IsNullOrEmpty(env))
			{
				return env;
			}
			foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					foreach (var candidate in new[] { Path.Combine(dir.FullName, "seed.json"), Path.Combine(dir.FullName, "stubs", "ElnoVikServer", "seed.json") })
					{
						if (File.Exists(candidate))
						{
							return candidate;
						}
					}
				}
			}
			throw new FileNotFoundException("seed.json not found (set ELNOVIK_SEED)");
		}
	}
}
