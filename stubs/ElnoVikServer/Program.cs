// Stand-in server entry point: runs the ElnoVik backend, Paystack, Flutterwave and SMS stand-ins on one port until stopped.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

namespace ElnoVikServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string url = Environment.GetEnvironmentVariable("ELNOVIK_SERVER_URL");
			int i = Array.IndexOf(args, "--urls");
			if (i >= 0 && i + 1 < args.Length)
			{
				url = args[i + 1];
			}
			string seed = null;
			int j = Array.IndexOf(args, "--seed");
			if (j >= 0 && j + 1 < args.Length)
			{
				seed = args[j + 1];
			}
			var app = ServerHost.Start(string.IsNullOrEmpty(url) ? "http://127.0.0.1:5080" : url, seed);
			app.WaitForShutdown();
		}
	}
}
