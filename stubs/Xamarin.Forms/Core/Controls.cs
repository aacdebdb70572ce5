// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): the controls (state and events only, nothing renders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
	// Text properties shared by Label, Span, Button, Entry, Picker... (one BindableProperty per owner as in Forms)
	internal static class TextProps
	{
		public static BindableProperty TextColor(Type owner) => BindableProperty.Create("TextColor", typeof(Color), owner, Color.Default);
		public static BindableProperty FontSize(Type owner) => BindableProperty.Create("FontSize", typeof(double), owner, -1d,
			defaultValueCreator: b => Device.GetNamedSize(NamedSize.Default, b.GetType()));
		public static BindableProperty FontFamily(Type owner) => BindableProperty.Create("FontFamily", typeof(string), owner, null);
		public static BindableProperty FontAttributes(Type owner) => BindableProperty.Create("FontAttributes", typeof(FontAttributes), owner, Xamarin.Forms.FontAttributes.None);
		public static BindableProperty HorizontalTextAlignment(Type owner) => BindableProperty.Create("HorizontalTextAlignment", typeof(TextAlignment), owner, TextAlignment.Start);
		public static BindableProperty VerticalTextAlignment(Type owner) => BindableProperty.Create("VerticalTextAlignment", typeof(TextAlignment), owner, TextAlignment.Start);
	}

	[ContentProperty(nameof(Text))]
	public partial class Label : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label), null,
			propertyChanged: (b, o, n) => { if (n != null) ((Label)b).FormattedText = null; });
		public static readonly BindableProperty FormattedTextProperty = BindableProperty.Create(nameof(FormattedText), typeof(FormattedString), typeof(Label), null,
			propertyChanged: (b, o, n) =>
			{
				((Element)b).RemoveLogicalChild((Element)o);
				((Element)b).AddLogicalChild((Element)n);
			});
		public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(Label));
		public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(Label));
		public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(Label));
		public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(Label));
		public static readonly BindableProperty HorizontalTextAlignmentProperty = TextProps.HorizontalTextAlignment(typeof(Label));
		public static readonly BindableProperty VerticalTextAlignmentProperty = TextProps.VerticalTextAlignment(typeof(Label));
		public static readonly BindableProperty LineHeightProperty = BindableProperty.Create(nameof(LineHeight), typeof(double), typeof(Label), -1d);
		public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Label), default(Thickness));

		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public FormattedString FormattedText { get => (FormattedString)GetValue(FormattedTextProperty); set => SetValue(FormattedTextProperty, value); }
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		[TypeConverter(typeof(FontSizeConverter))]
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
		public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
		public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
		public double LineHeight { get => (double)GetValue(LineHeightProperty); set => SetValue(LineHeightProperty, value); }
		public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
	}

	[ContentProperty(nameof(Spans))]
	public partial class FormattedString : Element
	{
		readonly ElementCollection<Span> spans = new ElementCollection<Span>();

		public FormattedString()
		{
			spans.CollectionChanged += (s, e) =>
			{
				if (e.OldItems != null)
					foreach (Span span in e.OldItems)
					{
						RemoveLogicalChild(span);
						span.PropertyChanged -= SpanChanged;
					}
				if (e.NewItems != null)
					foreach (Span span in e.NewItems)
					{
						AddLogicalChild(span);
						span.PropertyChanged += SpanChanged;
					}
				OnPropertyChanged(nameof(Spans));
			};
		}

		void SpanChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) => OnPropertyChanged(nameof(Spans));

		public IList<Span> Spans => spans;

		public static implicit operator FormattedString(string text) => new FormattedString { Spans = { new Span { Text = text } } };
		public static explicit operator string(FormattedString formatted) => formatted?.ToString();
		public override string ToString() => string.Concat(Spans.Select(s => s.Text));
	}

	[ContentProperty(nameof(Text))]
	public partial class Span : GestureElement
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Span), "");
		public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(Span));
		public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(Span), Color.Default);
		public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(Span));
		public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(Span));
		public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(Span));
		public static readonly BindableProperty LineHeightProperty = BindableProperty.Create(nameof(LineHeight), typeof(double), typeof(Span), -1d);
		public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(Span), null,
			propertyChanged: (b, o, n) => { ((Style)o)?.UnApply(b); ((Style)n)?.Apply(b); });

		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
		[TypeConverter(typeof(FontSizeConverter))]
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
		public double LineHeight { get => (double)GetValue(LineHeightProperty); set => SetValue(LineHeightProperty, value); }
		public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
	}

	public partial class GestureElement : Element
	{
		public GestureElement()
		{
			var list = new ObservableCollection<IGestureRecognizer>();
			list.CollectionChanged += (s, e) =>
			{
				if (e.OldItems != null)
					foreach (var item in e.OldItems.OfType<Element>())
						RemoveOtherChild(item);
				if (e.NewItems != null)
					foreach (var item in e.NewItems.OfType<Element>())
						AddOtherChild(item);
			};
			GestureRecognizers = list;
		}

		public IList<IGestureRecognizer> GestureRecognizers { get; }
	}

	public partial class Button : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button), null);
		public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(Button));
		public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(Button));
		public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(Button));
		public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(Button));
		public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Button), default(Thickness));
		public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(Button), -1);
		public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Button), Color.Default);
		public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(Button), -1d);
		public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Button), null);
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(Button), null);
		public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(Button), null);

		public event EventHandler Clicked;

		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		[TypeConverter(typeof(FontSizeConverter))]
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
		public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
		public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
		public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
		public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
		public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
		public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
		public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }

		[Obsolete("Image is obsolete as of 4.0.0. Please use ImageSource instead.")]
		public FileImageSource Image { get => ImageSource as FileImageSource; set => ImageSource = value; }

		// The user taps the button.
		public void SendClicked()
		{
			if (!IsEnabled)
				return;
			var cmd = Command;
			if (cmd != null && cmd.CanExecute(CommandParameter))
				cmd.Execute(CommandParameter);
			Clicked?.Invoke(this, EventArgs.Empty);
		}
	}

	public partial class ImageButton : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageButton), null);
		public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(ImageButton), Aspect.AspectFit);
		public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ImageButton), default(Thickness));
		public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(ImageButton), 0);
		public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ImageButton), Color.Default);
		public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ImageButton), null);
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ImageButton), null);

		public event EventHandler Clicked;

		public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
		public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
		public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
		public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
		public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
		public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
		public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

		public void SendClicked()
		{
			if (!IsEnabled)
				return;
			var cmd = Command;
			if (cmd != null && cmd.CanExecute(CommandParameter))
				cmd.Execute(CommandParameter);
			Clicked?.Invoke(this, EventArgs.Empty);
		}
	}

	public partial class Image : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image), null);
		public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(Image), Aspect.AspectFit);

		public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
		public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
	}

	public partial class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(string oldTextValue, string newTextValue)
		{
			OldTextValue = oldTextValue;
			NewTextValue = newTextValue;
		}

		public string NewTextValue { get; private set; }
		public string OldTextValue { get; private set; }
	}

	public partial class InputView : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(InputView), null, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((InputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)));
		public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(InputView), null);
		public static readonly BindableProperty PlaceholderColorProperty = BindableProperty.Create(nameof(PlaceholderColor), typeof(Color), typeof(InputView), Color.Default);
		public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(InputView), Keyboard.Default);
		public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(InputView), int.MaxValue);
		public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Create(nameof(IsReadOnly), typeof(bool), typeof(InputView), false);

		public event EventHandler<TextChangedEventArgs> TextChanged;

		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
		public Color PlaceholderColor { get => (Color)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
		public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
		public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }
		public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
	}

	public partial class Entry : InputView
	{
		public new static readonly BindableProperty TextProperty = InputView.TextProperty;
		public new static readonly BindableProperty PlaceholderProperty = InputView.PlaceholderProperty;
		public new static readonly BindableProperty PlaceholderColorProperty = InputView.PlaceholderColorProperty;
		public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(Entry));
		public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(Entry));
		public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(Entry));
		public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(Entry));
		public static readonly BindableProperty HorizontalTextAlignmentProperty = TextProps.HorizontalTextAlignment(typeof(Entry));
		public static readonly BindableProperty VerticalTextAlignmentProperty = TextProps.VerticalTextAlignment(typeof(Entry));
		public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(Entry), false);
		public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(Entry), ReturnType.Default);

		public event EventHandler Completed;

		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		[TypeConverter(typeof(FontSizeConverter))]
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
		public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
		public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
		public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
		public ReturnType ReturnType { get => (ReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }

		// The user presses the keyboard's return key.
		public void SendCompleted()
		{
			if (!IsEnabled)
				return;
			Completed?.Invoke(this, EventArgs.Empty);
		}
	}

	public partial class Editor : InputView
	{
		public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(Editor));
		public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(Editor));
		public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(Editor));
		public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(Editor));

		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		[TypeConverter(typeof(FontSizeConverter))]
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
	}

	public partial class SearchBar : InputView
	{
		public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(SearchBar));
		public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(SearchBar));
		public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(SearchBar));
		public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(SearchBar));

		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		[TypeConverter(typeof(FontSizeConverter))]
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
	}

	public partial class Picker : View
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Picker), null);
		public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(Picker));
		public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(Picker));
		public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(Picker));
		public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(Picker));
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(Picker), null,
			propertyChanged: (b, o, n) => ((Picker)b).ItemsSourceChanged((IList)o, (IList)n));
		public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(Picker), -1, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((Picker)b).SelectedIndexChangedCore(),
			coerceValue: (b, v) => ((Picker)b).Clamp((int)v));
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(Picker), null, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((Picker)b).SelectedItemChangedCore(n));

		readonly ObservableCollection<string> items = new ObservableCollection<string>();
		BindingBase itemDisplayBinding;
		bool syncing;

		public Picker()
		{
			items.CollectionChanged += (s, e) =>
			{
				if (!syncing && ItemsSource == null)
					SelectedIndex = Clamp(SelectedIndex);
			};
		}

		public event EventHandler SelectedIndexChanged;

		public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		[TypeConverter(typeof(FontSizeConverter))]
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
		public IList<string> Items => items;
		public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

		public BindingBase ItemDisplayBinding
		{
			get => itemDisplayBinding;
			set
			{
				itemDisplayBinding = value;
				ResetItems();
			}
		}

		int Clamp(int index) => index < -1 ? -1 : index >= items.Count ? items.Count - 1 : index;

		string Display(object item) => (itemDisplayBinding is Binding b ? b.Evaluate(item) : item)?.ToString() ?? "";

		void ItemsSourceChanged(IList oldSource, IList newSource)
		{
			if (oldSource is INotifyCollectionChanged oldNcc)
				oldNcc.CollectionChanged -= SourceCollectionChanged;
			if (newSource is INotifyCollectionChanged newNcc)
				newNcc.CollectionChanged += SourceCollectionChanged;
			ResetItems();
		}

		void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => ResetItems();

		void ResetItems()
		{
			var source = ItemsSource;
			if (source == null)
				return;
			syncing = true;
			items.Clear();
			foreach (var item in source)
				items.Add(Display(item));
			syncing = false;
			var selected = SelectedItem;
			var index = selected != null ? source.IndexOf(selected) : -1;
			if (index < 0)
				index = Clamp(SelectedIndex);
			if (index != SelectedIndex)
				SetValue(SelectedIndexProperty, index);
			else
				UpdateSelectedItem();
		}

		void SelectedIndexChangedCore()
		{
			UpdateSelectedItem();
			SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
		}

		void UpdateSelectedItem()
		{
			var index = SelectedIndex;
			var source = ItemsSource;
			object item = index < 0 ? null : source != null ? (index < source.Count ? source[index] : null) : (index < items.Count ? items[index] : null);
			if (!Equals(item, SelectedItem))
				SetValue(SelectedItemProperty, item);
		}

		void SelectedItemChangedCore(object item)
		{
			var source = (IList)ItemsSource ?? items;
			var index = item == null ? -1 : source.IndexOf(item);
			if (index != SelectedIndex)
				SetValue(SelectedIndexProperty, index);
		}
	}

	public partial class TimePicker : View
	{
		public static readonly BindableProperty TimeProperty = BindableProperty.Create(nameof(Time), typeof(TimeSpan), typeof(TimePicker), TimeSpan.Zero, BindingMode.TwoWay);
		public static readonly BindableProperty FormatProperty = BindableProperty.Create(nameof(Format), typeof(string), typeof(TimePicker), "t");
		public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(TimePicker));
		public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(TimePicker));
		public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(TimePicker));

		public TimeSpan Time { get => (TimeSpan)GetValue(TimeProperty); set => SetValue(TimeProperty, value); }
		public string Format { get => (string)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		[TypeConverter(typeof(FontSizeConverter))]
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
	}

	public partial class DatePicker : View
	{
		public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(DatePicker), default(DateTime), BindingMode.TwoWay,
			defaultValueCreator: b => DateTime.Today);
		public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(DatePicker), new DateTime(1900, 1, 1));
		public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create(nameof(MaximumDate), typeof(DateTime), typeof(DatePicker), new DateTime(2100, 12, 31));
		public static readonly BindableProperty FormatProperty = BindableProperty.Create(nameof(Format), typeof(string), typeof(DatePicker), "d");
		public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(DatePicker));
		public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(DatePicker));
		public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(DatePicker));

		public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }
		public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
		public DateTime MaximumDate { get => (DateTime)GetValue(MaximumDateProperty); set => SetValue(MaximumDateProperty, value); }
		public string Format { get => (string)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		[TypeConverter(typeof(FontSizeConverter))]
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
	}

	public partial class ToggledEventArgs : EventArgs
	{
		public ToggledEventArgs(bool value) { Value = value; }
		public bool Value { get; private set; }
	}

	public partial class Switch : View
	{
		public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(Switch), false, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((Switch)b).Toggled?.Invoke(b, new ToggledEventArgs((bool)n)));

		public event EventHandler<ToggledEventArgs> Toggled;

		public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
	}

	public partial class ValueChangedEventArgs : EventArgs
	{
		public ValueChangedEventArgs(double oldValue, double newValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}

		public double NewValue { get; private set; }
		public double OldValue { get; private set; }
	}

	public partial class Slider : View
	{
		public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(Slider), 0d);
		public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(Slider), 1d);
		public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(Slider), 0d, BindingMode.TwoWay,
			coerceValue: (b, v) => Math.Max(((Slider)b).Minimum, Math.Min(((Slider)b).Maximum, (double)v)),
			propertyChanged: (b, o, n) => ((Slider)b).ValueChanged?.Invoke(b, new ValueChangedEventArgs((double)o, (double)n)));
		public static readonly BindableProperty MinimumTrackColorProperty = BindableProperty.Create(nameof(MinimumTrackColor), typeof(Color), typeof(Slider), Color.Default);
		public static readonly BindableProperty MaximumTrackColorProperty = BindableProperty.Create(nameof(MaximumTrackColor), typeof(Color), typeof(Slider), Color.Default);

		public event EventHandler<ValueChangedEventArgs> ValueChanged;

		public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
		public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
		public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
		public Color MinimumTrackColor { get => (Color)GetValue(MinimumTrackColorProperty); set => SetValue(MinimumTrackColorProperty, value); }
		public Color MaximumTrackColor { get => (Color)GetValue(MaximumTrackColorProperty); set => SetValue(MaximumTrackColorProperty, value); }
	}

	public partial class ProgressBar : View
	{
		public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(ProgressBar), 0d,
			coerceValue: (b, v) => Math.Max(0, Math.Min(1, (double)v)));
		public static readonly BindableProperty ProgressColorProperty = BindableProperty.Create(nameof(ProgressColor), typeof(Color), typeof(ProgressBar), Color.Default);

		public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
		public Color ProgressColor { get => (Color)GetValue(ProgressColorProperty); set => SetValue(ProgressColorProperty, value); }

	}

	public partial class ActivityIndicator : View
	{
		public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(ActivityIndicator), false);
		public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ActivityIndicator), Color.Default);

		public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
		public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
	}
}
