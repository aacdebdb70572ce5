// Stand-in for the phone (console host): runs the app on this thread, prints the screen and reads the user's lines.
using System;
using System.IO;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Host
{
	public static partial class ConsoleHost
	{
		public static void Run(Func<Application> createApp, TextReader input, TextWriter output)
		{
			// piped input is echoed so a transcript reads like a session
			var echo = input != Console.In || Console.IsInputRedirected;
			output.WriteLine(HostScreen.Help);
			UiThread.QuietWindow = TimeSpan.FromSeconds(2.5);
			var host = HostScreen.Start(createApp);
			output.Write(host.Show());
			while (true)
			{
				output.Write("> ");
				output.Flush();
				var line = input.ReadLine();
				if (line == null)
					break;
				if (echo)
					output.WriteLine(line);
				if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase) && HostScreen.PendingPrompt == null)
					break;
				output.WriteLine();
				output.Write(host.Execute(line));
			}
			output.Flush();
		}
	}
}
