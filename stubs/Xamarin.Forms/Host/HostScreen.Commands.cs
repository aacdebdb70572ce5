// Stand-in for the phone's touch (console host): the user's commands on the numbered screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Host
{
	public partial class HostScreen
	{
		public const string Help = "commands: type N text | tap N | pick N i | toggle N | row N i | refresh N | tab i | back | offline | online | wait [s] | quit"
			+ "  (N: a number on the screen, or a name/text shown; i counts from 1)";

		void Command(string line)
		{
			if (line.Length == 0)
				return;
			var space = line.IndexOf(' ');
			var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
			var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			Target t;
			int i;
			switch (verb)
			{
				case "type":
					var cut = rest.IndexOf(' ');
					if ((t = Find(cut < 0 ? rest : rest.Substring(0, cut))) != null)
						TypeText(t, cut < 0 ? "" : rest.Substring(cut + 1));
					break;
				case "tap":
					if ((t = Find(rest)) != null)
						Tap(t);
					break;
				case "toggle":
					if ((t = Find(rest)) != null)
						Toggle(t);
					break;
				case "pick":
					if (SplitIndex(rest, out t, out i))
						Pick(t, i);
					break;
				case "row":
					if (SplitIndex(rest, out t, out i))
						Row(t, i);
					break;
				case "refresh":
					if ((t = Find(rest)) != null)
					{
						if (t.Item is ListView lv)
							lv.BeginRefresh();
						else
							Say("? [" + t.Number + "] is not a list");
					}
					break;
				case "tab":
					Tab(rest);
					break;
				case "back":
					Back();
					break;
				case "offline":
				case "online":
					DeviceHost.Online = verb == "online";
					Say("· the device is " + verb);
					break;
				case "wait":
					Wait(double.TryParse(rest, out var s) ? s : 1);
					break;
				default:
					Say("? " + Help);
					break;
			}
		}

		// A target by its number, else by name (x:Name), else by the text shown.
		public Target Find(string key)
		{
			key = (key ?? "").Trim();
			Target t = null;
			if (int.TryParse(key, out var n))
				t = n >= 1 && n <= targets.Count ? targets[n - 1] : null;
			else if (key.Length > 0)
				t = targets.FirstOrDefault(x => x.Item is Element e && string.Equals(Name(e), key, StringComparison.OrdinalIgnoreCase))
					?? targets.FirstOrDefault(x => x.Line.IndexOf("\"" + key + "\"", StringComparison.OrdinalIgnoreCase) >= 0)
					?? targets.FirstOrDefault(x => x.Line.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0);
			if (t == null)
				Say("? nothing numbered " + (key.Length > 0 ? key : "(missing)") + " on the screen");
			return t;
		}

		bool SplitIndex(string rest, out Target t, out int i)
		{
			t = null;
			var cut = rest.LastIndexOf(' ');
			if (cut < 0 || !int.TryParse(rest.Substring(cut + 1), out i))
			{
				i = 0;
				Say("? give a number and an index, e.g. 4 2");
				return false;
			}
			return (t = Find(rest.Substring(0, cut))) != null;
		}

		static bool Enabled(object o) => !(o is VisualElement ve) || ve.IsEnabled;

		void TypeText(Target t, string text)
		{
			if (t.Item is TimePicker tp)
			{
				// the phone's time dial: "type N 18:30"
				if (!tp.IsEnabled)
					Say("? [" + t.Number + "] is read-only");
				else if (TimeSpan.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, out var time) && time >= TimeSpan.Zero && time < TimeSpan.FromDays(1))
					tp.Time = time;
				else
					Say("? give a time as hh:mm");
				return;
			}
			var prop = FindProp(t.Item, "Text");
			if (!(t.Item is VisualElement ve) || prop == null || !prop.CanWrite || prop.PropertyType != typeof(string) || IsForeignButton(t.Item) || t.Item is Button || t.Item is Label)
			{
				Say("? [" + t.Number + "] is not a text field");
				return;
			}
			if (!ve.IsEnabled || t.Item is Entry en && en.IsReadOnly)
			{
				Say("? [" + t.Number + "] is read-only");
				return;
			}
			ve.Focus();
			prop.SetValue(t.Item, text);
			ve.SendUnfocus();
		}

		void Tap(Target t)
		{
			if (!Enabled(t.Item))
			{
				Say("? [" + t.Number + "] is disabled");
				return;
			}
			switch (t.Item)
			{
				case Span span:
					span.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(t.Owner);
					return;
				case Button b:
					b.SendClicked();
					return;
				case ImageButton ib:
					ib.SendClicked();
					return;
				case Switch _:
					Toggle(t);
					return;
				case Entry _:
				case Editor _:
				case SearchBar _:
					((VisualElement)t.Item).Focus();
					return;
			}
			if (IsCheckable(t.Item))
			{
				Toggle(t);
				return;
			}
			if (IsForeignButton(t.Item))
			{
				t.Item.GetType().GetMethod("SendClicked", Type.EmptyTypes).Invoke(t.Item, null);
				return;
			}
			var tap = (t.Item as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
			if (tap != null)
				tap.SendTapped((View)t.Item);
			else
				Say("? [" + t.Number + "] does nothing when tapped" + (t.Item is ListView || t.Item is ItemsView ? " (use row " + t.Number + " i)" : ""));
		}

		void Toggle(Target t)
		{
			if (!Enabled(t.Item))
			{
				Say("? [" + t.Number + "] is disabled");
				return;
			}
			if (t.Item is Switch sw)
				sw.IsToggled = !sw.IsToggled;
			else if (IsCheckable(t.Item) && IsForeignButton(t.Item))
				t.Item.GetType().GetMethod("SendClicked", Type.EmptyTypes).Invoke(t.Item, null);
			else if (IsCheckable(t.Item))
			{
				var prop = FindProp(t.Item, "IsChecked");
				var on = prop.GetValue(t.Item) is bool b && b;
				// a radio button is only ever checked by a tap
				var value = t.Item.GetType().Name.Contains("Radio") || !on;
				prop.SetValue(t.Item, prop.PropertyType == typeof(bool?) ? (object)(bool?)value : value);
			}
			else
				Say("? [" + t.Number + "] is not a switch or check box");
		}

		void Pick(Target t, int i)
		{
			if (!(t.Item is Picker pk))
			{
				Say("? [" + t.Number + "] is not a picker");
				return;
			}
			if (i < 1 || i > pk.Items.Count)
			{
				Say("? the picker has items 1.." + pk.Items.Count);
				return;
			}
			pk.SelectedIndex = i - 1;
		}

		void Row(Target t, int i)
		{
			var rows = t.Item is ListView lv ? ListRows(lv) : t.Item is ItemsView iv ? ItemRows(iv) : null;
			if (rows == null)
			{
				Say("? [" + t.Number + "] is not a list");
				return;
			}
			if (i < 1 || i > rows.Count)
			{
				Say("? the list has rows 1.." + rows.Count);
				return;
			}
			TapRow(t.Item, i - 1);
		}

		void Tab(string rest)
		{
			TabbedPage tabs = null;
			for (var p = RootPage; p != null; p = (p as IPageContainer<Page>)?.CurrentPage)
				if (p is TabbedPage tp)
					tabs = tp;
			if (tabs == null)
				Say("? no tabs on the screen");
			else if (!int.TryParse(rest, out var i) || i < 1 || i > tabs.Children.Count)
				Say("? tabs are 1.." + tabs.Children.Count);
			else
				tabs.CurrentPage = tabs.Children[i - 1];
		}

		// The back key: the page on top may handle it; else a modal page closes, else the navigation stack pops.
		void Back()
		{
			var root = RootPage;
			if (root == null || root.SendBackButtonPressed())
				return;
			var app = Application.Current;
			if (app.ModalPages.Count > 0)
			{
				root.Navigation.PopModalAsync();
				return;
			}
			NavigationPage nav = null;
			for (var p = root; p != null; p = (p as IPageContainer<Page>)?.CurrentPage)
				if (p is NavigationPage np && np.StackDepth > 1)
					nav = np;
			if (nav != null)
				nav.PopAsync();
			else
				Say("· back: the app would close (ignored)");
		}

		// Let time pass (timers tick) for s seconds, or until a prompt waits.
		void Wait(double seconds)
		{
			var clock = Stopwatch.StartNew();
			var max = TimeSpan.FromSeconds(seconds);
			while (clock.Elapsed < max && PendingPrompt == null)
			{
				Settle(max - clock.Elapsed);
				Thread.Sleep(20);
			}
		}
	}
}
