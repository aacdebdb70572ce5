// Stand-in for the phone's screen (console host): the page on top as numbered text lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Xamarin.Forms.Host
{
	public partial class HostScreen
	{
		// Renders the page on top, numbering what can be read or touched; the numbers are what commands refer to.
		public string Render()
		{
			targets.Clear();
			screen.Clear();
			var app = Application.Current;
			if (app == null)
				return "(no application)\n";
			var page = RootPage;
			if (page == null)
				return "(no page)\n";
			var top = app.TopPage;
			screen.Append("==== ").Append(Title(top)).AppendLine(" ====");
			// the chain down to the page on top: tab bars and title views
			var inNavigation = false;
			for (var p = page; p != null; p = (p as IPageContainer<Page>)?.CurrentPage)
			{
				if (p is TabbedPage tabs)
					screen.Append("tabs: ").AppendLine(string.Join("  ", tabs.Children.Select((c, i) => (c == tabs.CurrentPage ? "*" : "") + (i + 1) + " " + Title(c))));
				// the navigation bar shows the title view of the page inside a NavigationPage
				var titleView = NavigationPage.GetTitleView(p);
				if (titleView != null && inNavigation && NavigationPage.GetHasNavigationBar(p))
					Walk(titleView);
				inNavigation = p is NavigationPage;
			}
			Walk(top);
			return screen.ToString();
		}

		static string Title(Page p) => string.IsNullOrEmpty(p?.Title) ? p?.GetType().Name : p.Title;

		static string Quote(string s) => "\"" + OneLine(s) + "\"";

		void Add(object item, View owner, string line)
		{
			var t = new Target { Number = targets.Count + 1, Item = item, Owner = owner, Line = line };
			targets.Add(t);
			screen.Append(inRow ? "      [" : "[").Append(t.Number).Append("] ").AppendLine(line);
		}

		static bool Tappable(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

		static string TapMark(View v) => Tappable(v) ? " (tap)" : "";

		static string Disabled(VisualElement v) => v.IsEnabled ? "" : " (disabled)";

		static string Name(Element e) => e.StyleId ?? e.AutomationId;

		static string LabelText(Label l)
		{
			var spans = l.FormattedText?.Spans;
			if (spans != null && spans.Count > 0)
				return string.Concat(spans.Select(s => s.Text));
			return l.Text;
		}

		// The most derived public property of that name (a `new` property hides the base one).
		static PropertyInfo FindProp(object o, string name)
		{
			for (var t = o.GetType(); t != null; t = t.BaseType)
			{
				var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (p != null && p.GetIndexParameters().Length == 0)
					return p;
			}
			return null;
		}

		static object Prop(object o, string name) => FindProp(o, name)?.GetValue(o);

		static bool HasProp(object o, string name, params Type[] types)
		{
			var p = FindProp(o, name);
			return p != null && types.Contains(p.PropertyType);
		}

		// Buttons from other assemblies (Syncfusion SfButton): a public Text and a public parameterless SendClicked.
		static bool IsForeignButton(object o) => HasProp(o, "Text", typeof(string)) && o.GetType().GetMethod("SendClicked", Type.EmptyTypes) != null;

		// Check boxes / radio buttons (SfCheckBox, SfRadioButton): a public IsChecked bool or bool?.
		static bool IsCheckable(object o) => HasProp(o, "IsChecked", typeof(bool), typeof(bool?));

		static string Checked(object o)
		{
			var v = Prop(o, "IsChecked");
			return v == null ? "[-]" : (bool)v ? "[x]" : "[ ]";
		}

		static string SourceText(object source)
		{
			switch (source)
			{
				case null: return "";
				case FileImageSource f: return f.File;
				case UriImageSource u: return u.Uri?.ToString();
				case FontImageSource g: return "icon";
				case UrlWebViewSource w: return w.Url;
				default:
					return (Prop(source, "Uri") ?? Prop(source, "Url") ?? Prop(source, "File") ?? source.GetType().Name).ToString();
			}
		}

		void Walk(Element e)
		{
			if (e is VisualElement ve && !ve.IsVisible)
				return;
			var v = e as View;
			switch (e)
			{
				case Page p:
					break;
				case Label l:
					var spans = l.FormattedText?.Spans;
					if (inRow && !Tappable(l) || string.IsNullOrEmpty(LabelText(l)) && !Tappable(l))
						return;
					Add(l, l, Quote(LabelText(l)) + TapMark(l));
					if (spans != null)
						foreach (var s in spans.Where(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any()))
							Add(s, l, "  link " + Quote(s.Text) + " (tap)");
					return;
				case Entry en:
					Add(en, en, "entry " + (Name(en) != null ? Name(en) + " " : "") + Quote(en.IsPassword ? new string('•', (en.Text ?? "").Length) : en.Text)
						+ (string.IsNullOrEmpty(en.Placeholder) ? "" : " (" + en.Placeholder + ")") + (en.IsReadOnly ? " (read-only)" : "") + Disabled(en));
					return;
				case Editor ed:
					Add(ed, ed, "editor " + (Name(ed) != null ? Name(ed) + " " : "") + Quote(ed.Text) + (string.IsNullOrEmpty(ed.Placeholder) ? "" : " (" + ed.Placeholder + ")"));
					return;
				case SearchBar sb:
					Add(sb, sb, "search " + (Name(sb) != null ? Name(sb) + " " : "") + Quote(sb.Text) + (string.IsNullOrEmpty(sb.Placeholder) ? "" : " (" + sb.Placeholder + ")"));
					return;
				case Picker pk:
					var items = pk.Items.Select((s, i) => (i == pk.SelectedIndex ? "*" : "") + (i + 1) + " " + s);
					Add(pk, pk, "picker " + Quote(pk.Title) + ": " + string.Join(" · ", items) + Disabled(pk));
					return;
				case Switch sw:
					Add(sw, sw, "switch " + (sw.IsToggled ? "[on]" : "[off]") + Disabled(sw));
					return;
				case Button b:
					Add(b, b, "button " + (string.IsNullOrEmpty(b.Text) && b.ImageSource != null ? "image " + SourceText(b.ImageSource) : Quote(b.Text)) + Disabled(b));
					return;
				case ImageButton ib:
					Add(ib, ib, "image button " + SourceText(ib.Source) + Disabled(ib));
					return;
				case Image im:
					if (Tappable(im))
						Add(im, im, "image " + SourceText(im.Source) + " (tap)");
					return;
				case ListView lv:
					Add(lv, lv, "list" + (lv.IsPullToRefreshEnabled ? " (refresh)" : "") + (lv.IsRefreshing ? " (refreshing)" : "") + ":");
					WalkRows(lv, ListRows(lv));
					return;
				case ItemsView iv:
					Add(iv, iv, (iv is CarouselView ? "carousel" : "collection") + ":");
					WalkRows(iv, ItemRows(iv));
					return;
				case WebView wv:
					var uri = HasProp(wv, "Uri", typeof(string)) ? (string)Prop(wv, "Uri") : null;
					Add(wv, wv, (uri != null ? "pdf " + uri : "web " + SourceText(wv.Source)));
					return;
				case MediaElement me:
					Add(me, me, "media " + SourceText(me.Source) + " (" + me.CurrentState + ")");
					return;
				case ProgressBar pb:
					Add(pb, pb, "progress " + Math.Round(pb.Progress * 100) + "%");
					return;
				case ActivityIndicator ai:
					if (ai.IsRunning)
						Add(ai, ai, "busy…");
					return;
				case Slider sl:
					Add(sl, sl, "slider " + sl.Value + " (" + sl.Minimum + ".." + sl.Maximum + ")");
					return;
				case TimePicker tp:
					Add(tp, tp, "time " + tp.Time);
					return;
				case DatePicker dp:
					Add(dp, dp, "date " + dp.Date.ToString("yyyy-MM-dd"));
					return;
				default:
					if (v != null && IsCheckable(v))
					{
						var text = Prop(v, "Text") as string;
						Add(v, v, (v.GetType().Name.Contains("Radio") ? "radio " : "check ") + Checked(v) + (text != null ? " " + Quote(text) : "") + Disabled(v));
						return;
					}
					if (v != null && IsForeignButton(v))
					{
						Add(v, v, "button " + Quote(Prop(v, "Text") as string) + Disabled(v));
						return;
					}
					if (v != null && Prop(v, "ItemsSource") is IEnumerable grid && !(grid is string))
					{
						Add(v, v, "grid:");
						WalkGrid(v, grid);
						return;
					}
					if (v != null && Tappable(v))
						Add(v, v, "tap area:");
					break;
			}
			foreach (var child in e.LogicalChildren)
				Walk(child);
		}

		// A list's rows: each printed on one line (its labels' texts), then its touchable parts numbered.
		void WalkRows(View list, IList<Element> rows)
		{
			for (var i = 0; i < rows.Count; i++)
			{
				var row = rows[i];
				var view = row is ViewCell vc ? vc.View : row as View;
				if (view != null && !view.IsVisible)
					continue;
				var texts = view == null ? new List<string>() : Labels(view).ToList();
				screen.Append(Selected(list, row, i) ? "   *" : "    ").Append(i + 1).Append(") ").AppendLine(texts.Count > 0 ? string.Join(" | ", texts) : (row.BindingContext?.ToString() ?? ""));
				if (view == null)
					continue;
				var was = inRow;
				inRow = true;
				Walk(view);
				inRow = was;
			}
		}

		// Data grids from other assemblies (SfDataGrid): a public ItemsSource, columns with MappingName/HeaderText.
		void WalkGrid(View v, IEnumerable items)
		{
			var columns = (Prop(v, "Columns") as IEnumerable)?.Cast<object>().Select(c => Prop(c, "MappingName") as string).Where(c => c != null).ToList() ?? new List<string>();
			if (columns.Count > 0)
				screen.Append("    ").AppendLine(string.Join(" | ", (Prop(v, "Columns") as IEnumerable).Cast<object>().Select(c => Prop(c, "HeaderText") ?? Prop(c, "MappingName"))));
			var i = 0;
			foreach (var item in items)
			{
				var cells = columns.Count == 0 || item == null ? new[] { item?.ToString() } : columns.Select(c => Prop(item, c)?.ToString()).ToArray();
				screen.Append("    ").Append(++i).Append(") ").AppendLine(OneLine(string.Join(" | ", cells)));
			}
		}

		static bool Selected(View list, Element row, int index)
		{
			var item = row.BindingContext;
			switch (list)
			{
				case ListView lv: return item != null && Equals(lv.SelectedItem, item);
				case CarouselView car: return car.Position == index;
				default: return false;
			}
		}

		static IList<Element> ListRows(ListView lv) => lv.Rows.Cast<Element>().ToList();

		static IList<Element> ItemRows(ItemsView iv) => iv.Rows.Cast<Element>().ToList();

		// The user taps row index (from 0): a ListView selects it and raises its taps; a CarouselView swipes to it.
		static void TapRow(object list, int index)
		{
			switch (list)
			{
				case ListView lv:
					lv.NotifyRowTapped(index);
					break;
				case CarouselView car:
					car.Position = index;
					break;
			}
		}

		static IEnumerable<string> Labels(Element e)
		{
			if (e is VisualElement ve && !ve.IsVisible)
				yield break;
			if (e is Label l)
			{
				var t = LabelText(l);
				if (!string.IsNullOrWhiteSpace(t))
					yield return OneLine(t);
				yield break;
			}
			foreach (var c in e.LogicalChildren)
				foreach (var t in Labels(c))
					yield return t;
		}
	}
}
