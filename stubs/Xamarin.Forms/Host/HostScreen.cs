// Stand-in for the phone's screen and touch (console host): shows the page on top as numbered text lines and runs the
// user's commands (type, tap, pick, toggle, row, tab, back, offline/online, refresh, wait) on it. Tests use it without a console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Host
{
	public partial class HostScreen
	{
		// What a number on the screen stands for: an element, a tappable span (with its label) or a toolbar item.
		public sealed partial class Target
		{
			public int Number;
			public object Item;
			public View Owner;
			public string Line;
		}

		public static TimeSpan QuietLimit = TimeSpan.FromSeconds(15);

		readonly List<Target> targets = new List<Target>();
		readonly StringBuilder messages = new StringBuilder();
		readonly StringBuilder screen = new StringBuilder();
		int logSeen;
		bool inRow;

		// Exceptions thrown by app code on the UI thread (also printed as "! exception: ...").
		public readonly List<Exception> Errors = new List<Exception>();

		public IReadOnlyList<Target> Targets => targets;

		// The thread calling Start becomes the UI thread: the app is built on it and every later call must come from it.
		public static HostScreen Start(Func<Application> createApp)
		{
			var host = new HostScreen();
			Device.StopTimers();
			DependencyService.ResetInstances();
			UiThread.Install();
			host.logSeen = DeviceHost.Log.Count;
			Application app = null;
			try
			{
				app = createApp();
			}
			catch (Exception e)
			{
				host.Report(e);
			}
			if (app != null)
			{
				host.Safe(app.SendStart);
				host.Settle();
			}
			return host;
		}

		// The page the user sees: last modal page, else MainPage, inside NavigationPage / TabbedPage.
		public static Page TopPage => Application.Current?.TopPage;

		// The last modal page, else MainPage (what the back key goes to first).
		public static Page RootPage
		{
			get
			{
				var app = Application.Current;
				if (app == null)
					return null;
				return app.ModalPages.Count > 0 ? app.ModalPages[app.ModalPages.Count - 1] : app.MainPage;
			}
		}

		public static HostPrompt PendingPrompt
		{
			get
			{
				lock (DeviceHost.Pending)
					return DeviceHost.Pending.FirstOrDefault();
			}
		}

		// Pump the UI thread until the app is quiet (or a prompt waits), reporting exceptions and going on.
		public void Settle() => Settle(QuietLimit);

		public void Settle(TimeSpan max)
		{
			var clock = Stopwatch.StartNew();
			while (true)
			{
				try
				{
					UiThread.RunUntilQuiet(max - clock.Elapsed);
					return;
				}
				catch (Exception e)
				{
					Report(e);
					if (clock.Elapsed >= max)
						return;
				}
			}
		}

		// Everything printed since the last call (notices, exceptions) and then the prompt waiting, else the page on top.
		public string Show()
		{
			FlushNotices();
			var text = messages.ToString();
			messages.Clear();
			var prompt = PendingPrompt;
			return text + (prompt != null ? ShowPrompt(prompt) : SafeRender());
		}

		string SafeRender()
		{
			try
			{
				return Render();
			}
			catch (Exception e)
			{
				Report(e);
				var text = messages.ToString();
				messages.Clear();
				return screen.ToString() + text;
			}
		}

		// One line typed by the user: the answer to the prompt waiting, else a command. Returns what the screen shows next.
		public string Execute(string line)
		{
			line = (line ?? "").Trim();
			var prompt = PendingPrompt;
			if (prompt != null)
				Safe(() => Answer(prompt, line));
			else
			{
				if (targets.Count == 0)
					SafeRender();
				Safe(() => Command(line));
			}
			Settle();
			return Show();
		}

		// The screen's text without consuming messages (tests).
		public string Text
		{
			get
			{
				var prompt = PendingPrompt;
				return prompt != null ? ShowPrompt(prompt) : Render();
			}
		}

		// ---------- prompts ----------

		public static string ShowPrompt(HostPrompt p)
		{
			var sb = new StringBuilder();
			var choices = p.Choices ?? new string[0];
			switch (p.Kind)
			{
				case PromptKind.Alert:
					sb.Append("*** alert: ").AppendLine(p.Title);
					if (!string.IsNullOrEmpty(p.Message))
						sb.AppendLine(OneLine(p.Message));
					break;
				case PromptKind.ActionSheet:
					sb.Append("*** choose: ").AppendLine(p.Title);
					break;
				case PromptKind.Prompt:
					sb.Append("*** prompt: ").AppendLine(p.Title);
					if (!string.IsNullOrEmpty(p.Message))
						sb.AppendLine(OneLine(p.Message));
					if (!string.IsNullOrEmpty(p.Placeholder))
						sb.Append("(").Append(p.Placeholder).AppendLine(")");
					if (!string.IsNullOrEmpty(p.InitialValue))
						sb.Append("now: ").AppendLine(p.InitialValue);
					sb.Append("text? (empty = ").Append(choices.Length > 1 ? choices[1] : "cancel").AppendLine(")");
					return sb.ToString();
				case PromptKind.FilePath:
					if (!string.IsNullOrEmpty(p.Title))
						sb.Append("*** file: ").AppendLine(p.Title);
					sb.AppendLine("path? (empty = cancel)");
					return sb.ToString();
			}
			for (var i = 0; i < choices.Length; i++)
				if (choices[i] != null)
					sb.Append("  ").Append(i + 1).Append(") ").AppendLine(choices[i]);
			sb.AppendLine("number?");
			return sb.ToString();
		}

		static void Answer(HostPrompt p, string line)
		{
			if (p.Kind == PromptKind.Prompt || p.Kind == PromptKind.FilePath)
			{
				p.Reply(line.Length == 0 ? null : line);
				return;
			}
			var choices = p.Choices ?? new string[0];
			string answer = null;
			if (int.TryParse(line, out var n) && n >= 1 && n <= choices.Length)
				answer = choices[n - 1];
			else if (line.Length > 0)
				answer = choices.FirstOrDefault(c => string.Equals(c, line, StringComparison.OrdinalIgnoreCase));
			// An alert with one button (or the back key) just closes it.
			if (answer == null && p.Kind == PromptKind.Alert && choices.Length == 1)
				answer = choices[0];
			p.Reply(answer);
		}

		// ---------- messages ----------

		void FlushNotices()
		{
			lock (DeviceHost.Log)
			{
				if (logSeen > DeviceHost.Log.Count)
					logSeen = 0;
				for (; logSeen < DeviceHost.Log.Count; logSeen++)
					messages.Append("· ").AppendLine(DeviceHost.Log[logSeen]);
			}
		}

		void Say(string line) => messages.AppendLine(line);

		void Safe(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		void Report(Exception e)
		{
			while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
				e = e.InnerException;
			Errors.Add(e);
			FlushNotices();
			var at = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("at ") && !l.StartsWith("at System.") && !l.StartsWith("at Xamarin.Forms."));
			Say("! exception: " + e.GetType().Name + ": " + OneLine(e.Message) + (at != null ? " (" + at + ")" : ""));
		}

		static string OneLine(string s) => (s ?? "").Replace("\r\n", " / ").Replace("\n", " / ").Replace("\r", " / ");
	}
}
