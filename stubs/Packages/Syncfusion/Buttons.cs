// Stand-in for Syncfusion.XForms.Buttons (Syncfusion.Buttons.XForms): SfButton, SfCheckBox, SfRadioButton and radio groups.
using System;
using System.Collections.Generic;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
	public class SfButton : SfBorder
	{
		public static readonly BindableProperty TextProperty =
			BindableProperty.Create(nameof(Text), typeof(string), typeof(SfButton), null);

		public static readonly BindableProperty TextColorProperty =
			BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfButton), Color.Default);

		public static readonly BindableProperty FontSizeProperty =
			BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfButton), 14d);

		public static readonly BindableProperty FontFamilyProperty =
			BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfButton), null);

		public static readonly BindableProperty FontAttributesProperty =
			BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(SfButton), FontAttributes.None);

		public static readonly BindableProperty BackgroundGradientProperty =
			BindableProperty.Create(nameof(BackgroundGradient), typeof(SfGradientBrush), typeof(SfButton), null);

		public static readonly BindableProperty HorizontalTextAlignmentProperty =
			BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(SfButton), TextAlignment.Center);

		public static readonly BindableProperty VerticalTextAlignmentProperty =
			BindableProperty.Create(nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(SfButton), TextAlignment.Center);

		public event EventHandler Clicked;

		public string Text
		{
			get => (string)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		public Color TextColor
		{
			get => (Color)GetValue(TextColorProperty);
			set => SetValue(TextColorProperty, value);
		}

		public double FontSize
		{
			get => (double)GetValue(FontSizeProperty);
			set => SetValue(FontSizeProperty, value);
		}

		public string FontFamily
		{
			get => (string)GetValue(FontFamilyProperty);
			set => SetValue(FontFamilyProperty, value);
		}

		public FontAttributes FontAttributes
		{
			get => (FontAttributes)GetValue(FontAttributesProperty);
			set => SetValue(FontAttributesProperty, value);
		}

		public SfGradientBrush BackgroundGradient
		{
			get => (SfGradientBrush)GetValue(BackgroundGradientProperty);
			set => SetValue(BackgroundGradientProperty, value);
		}

		public TextAlignment HorizontalTextAlignment
		{
			get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty);
			set => SetValue(HorizontalTextAlignmentProperty, value);
		}

		public TextAlignment VerticalTextAlignment
		{
			get => (TextAlignment)GetValue(VerticalTextAlignmentProperty);
			set => SetValue(VerticalTextAlignmentProperty, value);
		}

		// A tap on the control (host, tests).
		public void SendClicked()
		{
			OnTapped();
			Clicked?.Invoke(this, EventArgs.Empty);
		}

		internal virtual void OnTapped()
		{
		}
	}

	public class StateChangedEventArgs : EventArgs
	{
		public bool? IsChecked { get; internal set; }
	}

	public class SfCheckBox : SfButton
	{
		public static readonly BindableProperty IsCheckedProperty =
			BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(SfCheckBox), false, BindingMode.TwoWay,
				propertyChanged: (b, o, n) => ((SfCheckBox)b).OnIsCheckedChanged((bool?)n));

		public event EventHandler<StateChangedEventArgs> StateChanged;

		public bool? IsChecked
		{
			get => (bool?)GetValue(IsCheckedProperty);
			set => SetValue(IsCheckedProperty, value);
		}

		internal override void OnTapped() => IsChecked = IsChecked != true;

		internal virtual void OnIsCheckedChanged(bool? isChecked)
		{
			StateChanged?.Invoke(this, new StateChangedEventArgs { IsChecked = isChecked });
		}
	}

	public class SfRadioButton : SfCheckBox
	{
		public static readonly BindableProperty GroupKeyProperty =
			BindableProperty.Create(nameof(GroupKey), typeof(SfRadioGroupKey), typeof(SfRadioButton), null,
				propertyChanged: (b, o, n) =>
				{
					((SfRadioGroupKey)o)?.Buttons.Remove((SfRadioButton)b);
					((SfRadioGroupKey)n)?.Buttons.Add((SfRadioButton)b);
				});

		public SfRadioGroupKey GroupKey
		{
			get => (SfRadioGroupKey)GetValue(GroupKeyProperty);
			set => SetValue(GroupKeyProperty, value);
		}

		// A tap checks a radio button; it never unchecks it.
		internal override void OnTapped() => IsChecked = true;

		internal override void OnIsCheckedChanged(bool? isChecked)
		{
			if (isChecked == true && GroupKey != null)
				foreach (var other in GroupKey.Buttons.ToArray())
					if (other != this)
						other.IsChecked = false;
			base.OnIsCheckedChanged(isChecked);
		}
	}

	// Radio buttons that share a key form one group: checking one unchecks the others.
	public class SfRadioGroupKey
	{
		internal readonly List<SfRadioButton> Buttons = new List<SfRadioButton>();
	}
}
