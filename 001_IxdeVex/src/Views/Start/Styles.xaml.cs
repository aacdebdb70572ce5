/*
 * Builds a resource dictionary in code: named colors, icon glyph strings and keyed styles for
 * pages, labels, entries, buttons, borders, gradient views, date pickers and combo boxes. The
 * constructor runs InitializeComponent once, and it stores every value under a string key with
 * Add. Setter values come in three kinds. Literal values are held directly by the setter.
 * DynamicResource references are resolved by key later. Font families are fetched at once through
 * LookupStaticResource, first from this dictionary and then from the application's resources.
 * Small static helpers build setters and Syncfusion gradient brushes, so each style is a flat list
 * of property/value pairs.
 */
using System.Collections.Generic;
using IxdeVex.Controls;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace IxdeVex.Views.Start {
	public partial class Styles : ResourceDictionary {
		/// <summary>
		/// All the work happens during construction. If a font key cannot be found, the
		/// KeyNotFoundException from LookupStaticResource escapes here and no instance is produced.
		/// </summary>
		public Styles () {
			InitializeComponent ();
		}

		/// <summary>
		/// Fills the dictionary in one pass. Local colors are created first so the same Color can
		/// be stored as a resource and also used directly in setters below. Color is a struct, so
		/// those setters hold copies and do not follow later changes to the stored resource. Each
		/// style is added under an explicit key that is not a type name, so none applies
		/// implicitly; a control must reference the key.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private void InitializeComponent () {
			// Integer channels are scaled by 255. Alpha 160 therefore gives white at about 0.63
			// opacity, and alpha 32 on the next line gives about 0.13.
			Color entryPlaceholderColor = Color.FromRgba (255, 255, 255, 160);
			Color borderBackgroundColor = Color.FromRgba (255, 255, 255, 32);
			Color gradientStartColor = Color.FromRgb (1, 46, 139);
			Color gradientEndColor = Color.FromRgb (63, 0, 65);
			Color gradientStart = Color.FromRgb (113, 61, 116);
			Color gradientEnd = Color.FromRgb (34, 30, 96);

			// ResourceDictionary.Add rejects a key that is already present, so reusing any key in
			// this method makes construction fail.
			Add ("EntryPlaceholderColor", entryPlaceholderColor);
			Add ("BorderBackgroundColor", borderBackgroundColor);
			Add ("GradientStartColor", gradientStartColor);
			Add ("GradientEndColor", gradientEndColor);
			Add ("GradientStart", gradientStart);
			Add ("GradientEnd", gradientEnd);
			Add ("TwitterBlue", Color.FromRgb (85, 172, 238));
			Add ("Red", Color.FromRgb (220, 78, 65));
			Add ("FacebookBlue", Color.FromRgb (66, 103, 178));
			Add ("LightGreen", Color.FromRgb (53, 198, 89));
			Add ("FacebookLogin", Color.FromRgb (59, 89, 152));
			// These glyph strings are stored as plain text values. SocialIconButtonStyle below
			// pairs button text with the font family found under the FontIcons key.
			Add ("DropDownButtonIcon", "\uE70B");
			Add ("AvatarIcon", "\uE723");
			Add ("FaceBook", "\uE70F");
			Add ("Google", "\uE74D");
			Add ("Twitter", "\uE749");

			var loginBackground = new OnPlatform<ImageSource> ();
#pragma warning disable CS0618
			loginBackground.Android = ImageSource.FromFile ("LoginBackground.png");
			loginBackground.WinPhone = ImageSource.FromFile ("LoginBackground.png");
#pragma warning restore CS0618
			var contentPageStyle = new Style (typeof (ContentPage));
			contentPageStyle.Setters.Add (CreateSetter (Page.BackgroundImageSourceProperty, loginBackground));
			Add ("ContentPageStyle", contentPageStyle);

			var labelStyle = new Style (typeof (Label));
			// Gray-White is not added above. As a DynamicResource it is looked up by key where the
			// styled label is placed and follows changes to that resource. LineHeight multiplies
			// the font size, so 14 × 1.25 gives 17.5 units per line.
			labelStyle.Setters.Add (CreateSetter (Label.TextColorProperty, new DynamicResource ("Gray-White")));
			labelStyle.Setters.Add (CreateSetter (Label.FontSizeProperty, 14d));
			labelStyle.Setters.Add (CreateSetter (Label.LineHeightProperty, 1.25));
			Add ("LabelStyle", labelStyle);

			var entryStyle = new Style (typeof (BorderlessEntry));
			// Uses the 160-alpha white local value as a fixed color. Thickness (15, 0) gives 15 on
			// left and right and 0 on top and bottom.
			entryStyle.Setters.Add (CreateSetter (Entry.PlaceholderColorProperty, entryPlaceholderColor));
			entryStyle.Setters.Add (CreateSetter (VisualElement.BackgroundColorProperty, Color.Transparent));
			entryStyle.Setters.Add (CreateSetter (Entry.TextColorProperty, new DynamicResource ("Gray-White")));
			entryStyle.Setters.Add (CreateSetter (Entry.FontSizeProperty, 16d));
			entryStyle.Setters.Add (CreateSetter (View.MarginProperty, new Thickness (15d, 0d)));
			entryStyle.Setters.Add (CreateSetter (VisualElement.HeightRequestProperty, 40d));
			entryStyle.Setters.Add (CreateSetter (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand));
			entryStyle.Setters.Add (CreateSetter (Entry.ReturnTypeProperty, ReturnType.Done));
			Add ("EntryStyle", entryStyle);

			// One brush instance is created here and held by the setter, so every button using
			// SfButtonStyle shares it. Its two stops take their colors from the PrimaryColor and
			// PrimaryGradient keys through CreateDynamicGradientStop.
			var buttonGradient = new SfLinearGradientBrush ();
			buttonGradient.GradientStops.Add (CreateDynamicGradientStop (0d, "PrimaryColor"));
			buttonGradient.GradientStops.Add (CreateDynamicGradientStop (1d, "PrimaryGradient"));
			var sfButtonStyle = new Style (typeof (SfButton));
			sfButtonStyle.Setters.Add (CreateSetter (SfButton.BackgroundGradientProperty, buttonGradient));
			sfButtonStyle.Setters.Add (CreateSetter (SfButton.TextColorProperty, new DynamicResource ("Gray-White")));
			// LookupStaticResource runs now, during construction. This method never adds
			// Montserrat-SemiBold, so that key must already be in Application.Current.Resources
			// when this dictionary is created.
			sfButtonStyle.Setters.Add (CreateSetter (SfButton.FontFamilyProperty, LookupStaticResource ("Montserrat-SemiBold")));
			sfButtonStyle.Setters.Add (CreateSetter (SfButton.BorderWidthProperty, 0d));
			sfButtonStyle.Setters.Add (CreateSetter (SfButton.FontSizeProperty, 16d));
			sfButtonStyle.Setters.Add (CreateSetter (VisualElement.HeightRequestProperty, 40d));
			// A Thickness of 20 on every side is given as the corner radius, rounding all four
			// corners equally.
			sfButtonStyle.Setters.Add (CreateSetter (SfBorder.CornerRadiusProperty, new Thickness (20d)));
			sfButtonStyle.Setters.Add (CreateSetter (SfButton.VerticalTextAlignmentProperty, TextAlignment.Center));
			Add ("SfButtonStyle", sfButtonStyle);

			// This is the flat variant. It has a transparent background and takes its text color
			// from the PrimaryColor resource instead of using a gradient fill.
			var sfFlatButtonStyle = new Style (typeof (SfButton));
			sfFlatButtonStyle.Setters.Add (CreateSetter (SfButton.BackgroundColorProperty, Color.Transparent));
			sfFlatButtonStyle.Setters.Add (CreateSetter (SfButton.TextColorProperty, new DynamicResource ("PrimaryColor")));
			sfFlatButtonStyle.Setters.Add (CreateSetter (SfButton.FontFamilyProperty, LookupStaticResource ("Montserrat-SemiBold")));
			sfFlatButtonStyle.Setters.Add (CreateSetter (SfButton.FontSizeProperty, 14d));
			sfFlatButtonStyle.Setters.Add (CreateSetter (SfButton.VerticalTextAlignmentProperty, TextAlignment.Center));
			Add ("SfFlatButtonStyle", sfFlatButtonStyle);

			var sfBorderStyle = new Style (typeof (SfBorder));
			// Uses the 32-alpha white local value as a translucent fill. The border is 1 unit wide
			// but transparent.
			sfBorderStyle.Setters.Add (CreateSetter (SfBorder.BackgroundColorProperty, borderBackgroundColor));
			sfBorderStyle.Setters.Add (CreateSetter (SfBorder.BorderColorProperty, Color.Transparent));
			sfBorderStyle.Setters.Add (CreateSetter (SfBorder.CornerRadiusProperty, new Thickness (20d)));
			sfBorderStyle.Setters.Add (CreateSetter (SfBorder.BorderWidthProperty, 1d));
			Add ("SfBorderStyle", sfBorderStyle);

			// Both gradient-view styles fill their container and each gets a fresh brush from
			// CreateDiagonalBrush. Here gradientEndColor is passed first. The blend therefore
			// starts at the GradientEndColor value at the (0,0) corner and ends at
			// GradientStartColor, drawn at 0.82 opacity.
			var sfGradientViewStyle = new Style (typeof (SfGradientView));
			sfGradientViewStyle.Setters.Add (CreateSetter (VisualElement.OpacityProperty, 0.82));
			sfGradientViewStyle.Setters.Add (CreateSetter (View.VerticalOptionsProperty, LayoutOptions.FillAndExpand));
			sfGradientViewStyle.Setters.Add (CreateSetter (View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand));
			sfGradientViewStyle.Setters.Add (CreateSetter (SfGradientView.BackgroundBrushProperty, CreateDiagonalBrush (gradientEndColor, gradientStartColor)));
			Add ("SfGradientViewStyle", sfGradientViewStyle);

			// Same layout as SfGradientViewStyle but fully opaque. It runs from the GradientStart
			// color to the GradientEnd color in the order given.
			var sfGradientStyle = new Style (typeof (SfGradientView));
			sfGradientStyle.Setters.Add (CreateSetter (VisualElement.OpacityProperty, 1d));
			sfGradientStyle.Setters.Add (CreateSetter (View.VerticalOptionsProperty, LayoutOptions.FillAndExpand));
			sfGradientStyle.Setters.Add (CreateSetter (View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand));
			sfGradientStyle.Setters.Add (CreateSetter (SfGradientView.BackgroundBrushProperty, CreateDiagonalBrush (gradientStart, gradientEnd)));
			Add ("SfGradientStyle", sfGradientStyle);

			var headerLabelStyle = new Style (typeof (Label));
			// Line height 14 × 1.5 gives 21 units, and the text color comes from the Gray-900
			// resource.
			headerLabelStyle.Setters.Add (CreateSetter (Label.FontFamilyProperty, LookupStaticResource ("Montserrat-Bold")));
			headerLabelStyle.Setters.Add (CreateSetter (Label.FontSizeProperty, 14d));
			headerLabelStyle.Setters.Add (CreateSetter (Label.LineHeightProperty, 1.5));
			headerLabelStyle.Setters.Add (CreateSetter (Label.TextColorProperty, new DynamicResource ("Gray-900")));
			Add ("HeaderLabelStyle", headerLabelStyle);

			var formBorderStyle = new Style (typeof (SfBorder));
			formBorderStyle.Setters.Add (CreateSetter (SfBorder.BorderColorProperty, new DynamicResource ("Gray-300")));
			formBorderStyle.Setters.Add (CreateSetter (SfBorder.CornerRadiusProperty, new Thickness (4d)));
			// Thickness (12, 8) pads 12 left and right and 8 top and bottom. The margin (0, 8)
			// adds 8 above and below only. The border and fill colors are dynamic resources,
			// unlike SfBorderStyle's fixed translucent fill.
			formBorderStyle.Setters.Add (CreateSetter (Layout.PaddingProperty, new Thickness (12d, 8d)));
			formBorderStyle.Setters.Add (CreateSetter (View.MarginProperty, new Thickness (0d, 8d)));
			formBorderStyle.Setters.Add (CreateSetter (SfBorder.BackgroundColorProperty, new DynamicResource ("Gray-White")));
			Add ("FormBorderStyle", formBorderStyle);

			// Like FormBorderStyle, but with no padding or margin, and centered vertically with
			// expansion.
			var businessFormBorderStyle = new Style (typeof (SfBorder));
			businessFormBorderStyle.Setters.Add (CreateSetter (SfBorder.BorderColorProperty, new DynamicResource ("Gray-300")));
			businessFormBorderStyle.Setters.Add (CreateSetter (SfBorder.CornerRadiusProperty, new Thickness (4d)));
			businessFormBorderStyle.Setters.Add (CreateSetter (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand));
			businessFormBorderStyle.Setters.Add (CreateSetter (SfBorder.BackgroundColorProperty, new DynamicResource ("Gray-White")));
			Add ("BusinessFormBorderStyle", businessFormBorderStyle);

			// EntryTextStyle and EntryTextBoxStyle share font, size and colors. The box variant
			// below adds a 12-unit horizontal margin and a 40-unit height request.
			var entryTextStyle = new Style (typeof (BorderlessEntry));
			entryTextStyle.Setters.Add (CreateSetter (Entry.FontFamilyProperty, LookupStaticResource ("Montserrat-Regular")));
			entryTextStyle.Setters.Add (CreateSetter (Entry.FontSizeProperty, 16d));
			entryTextStyle.Setters.Add (CreateSetter (Entry.TextColorProperty, new DynamicResource ("Gray-900")));
			entryTextStyle.Setters.Add (CreateSetter (Entry.PlaceholderColorProperty, new DynamicResource ("Gray-700")));
			Add ("EntryTextStyle", entryTextStyle);

			var datePickerStyle = new Style (typeof (DatePicker));
			datePickerStyle.Setters.Add (CreateSetter (DatePicker.FontFamilyProperty, LookupStaticResource ("Montserrat-Regular")));
			datePickerStyle.Setters.Add (CreateSetter (DatePicker.FontSizeProperty, 16d));
			// The font is resolved immediately, while the text color stays a dynamic reference to
			// Gray-700.
			datePickerStyle.Setters.Add (CreateSetter (DatePicker.TextColorProperty, new DynamicResource ("Gray-700")));
			Add ("DatePickerStyle", datePickerStyle);

			var comboBoxStyle = new Style (typeof (SfComboBox));
			comboBoxStyle.Setters.Add (CreateSetter (SfComboBox.FontFamilyProperty, LookupStaticResource ("Montserrat-Regular")));
			comboBoxStyle.Setters.Add (CreateSetter (SfComboBox.TextSizeProperty, 16d));
			comboBoxStyle.Setters.Add (CreateSetter (SfComboBox.TextColorProperty, new DynamicResource ("Gray-700")));
			// Turns off the combo box's own border. The watermark and the text both use the
			// Gray-700 resource.
			comboBoxStyle.Setters.Add (CreateSetter (SfComboBox.ShowBorderProperty, false));
			comboBoxStyle.Setters.Add (CreateSetter (SfComboBox.WatermarkColorProperty, new DynamicResource ("Gray-700")));
			// Thickness (8, 3, 0, -3) is left, top, right, bottom. It moves the control 8 right
			// and 3 down, and the negative bottom value offsets the 3 added on top.
			comboBoxStyle.Setters.Add (CreateSetter (View.MarginProperty, new Thickness (8d, 3d, 0d, -3d)));
			comboBoxStyle.Setters.Add (CreateSetter (VisualElement.HeightRequestProperty, 40d));
			Add ("ComboBoxStyle", comboBoxStyle);

			var entryTextBoxStyle = new Style (typeof (BorderlessEntry));
			entryTextBoxStyle.Setters.Add (CreateSetter (Entry.FontFamilyProperty, LookupStaticResource ("Montserrat-Regular")));
			entryTextBoxStyle.Setters.Add (CreateSetter (Entry.FontSizeProperty, 16d));
			entryTextBoxStyle.Setters.Add (CreateSetter (Entry.TextColorProperty, new DynamicResource ("Gray-900")));
			entryTextBoxStyle.Setters.Add (CreateSetter (Entry.PlaceholderColorProperty, new DynamicResource ("Gray-700")));
			entryTextBoxStyle.Setters.Add (CreateSetter (View.MarginProperty, new Thickness (12d, 0d)));
			entryTextBoxStyle.Setters.Add (CreateSetter (VisualElement.HeightRequestProperty, 40d));
			Add ("EntryTextBoxStyle", entryTextBoxStyle);

			var socialIconButtonStyle = new Style (typeof (SfButton));
			socialIconButtonStyle.Setters.Add (CreateSetter (SfButton.FontSizeProperty, 18d));
			socialIconButtonStyle.Setters.Add (CreateSetter (SfBorder.CornerRadiusProperty, new Thickness (22d)));
			socialIconButtonStyle.Setters.Add (CreateSetter (View.VerticalOptionsProperty, LayoutOptions.Center));
			socialIconButtonStyle.Setters.Add (CreateSetter (View.HorizontalOptionsProperty, LayoutOptions.Center));
			socialIconButtonStyle.Setters.Add (CreateSetter (SfButton.VerticalTextAlignmentProperty, TextAlignment.Center));
			socialIconButtonStyle.Setters.Add (CreateSetter (SfButton.HorizontalTextAlignmentProperty, TextAlignment.Center));
			// Button text is drawn with the font found under FontIcons. Corner radius 22 and
			// centered layout and text alignment complete the icon button look.
			socialIconButtonStyle.Setters.Add (CreateSetter (SfButton.FontFamilyProperty, LookupStaticResource ("FontIcons")));
			socialIconButtonStyle.Setters.Add (CreateSetter (SfButton.TextColorProperty, new DynamicResource ("Gray-White")));
			Add ("SocialIconButtonStyle", socialIconButtonStyle);
		}

		/// <summary>
		/// Keeps each style a flat list of calls. The value is stored as given, with no check here
		/// against the property's type.
		/// </summary>
		private static Setter CreateSetter (BindableProperty property, object value)
		{
			return new Setter { Property = property, Value = value };
		}

		/// <summary>
		/// The offset is set as a fixed value. The color is registered by resource key through
		/// IDynamicResourceHandler, so it is resolved from resources instead of being fixed when
		/// the stop is built.
		/// </summary>
		private static SfGradientStop CreateDynamicGradientStop (double offset, string key)
		{
			var stop = new SfGradientStop ();
			stop.SetValue (SfGradientStop.OffsetProperty, offset);
			((IDynamicResourceHandler) stop).SetDynamicResource (SfGradientStop.ColorProperty, key);
			return stop;
		}

		/// <summary>
		/// Builds a two-stop brush from the (0,0) corner to the (1,1) corner, so the blend runs
		/// diagonally. Offset 0 takes startColor and offset 1 takes endColor. A new brush is made
		/// on each call, so the two gradient styles do not share one.
		/// </summary>
		private static SfLinearGradientBrush CreateDiagonalBrush (Color startColor, Color endColor)
		{
			var brush = new SfLinearGradientBrush ();
			brush.SetValue (SfLinearGradientBrush.StartPointProperty, new Point (0d, 0d));
			brush.SetValue (SfLinearGradientBrush.EndPointProperty, new Point (1d, 1d));

			var firstStop = new SfGradientStop ();
			firstStop.SetValue (SfGradientStop.OffsetProperty, 0d);
			firstStop.Color = startColor;
			brush.GradientStops.Add (firstStop);

			var secondStop = new SfGradientStop ();
			secondStop.SetValue (SfGradientStop.OffsetProperty, 1d);
			secondStop.Color = endColor;
			brush.GradientStops.Add (secondStop);

			return brush;
		}

		/// <summary>
		/// Resolves a key at call time, searching this dictionary first and then the application's
		/// resources. The null checks skip the second search when there is no current application
		/// or it has no resources. Because this runs inside InitializeComponent, only keys added
		/// earlier in that method are found locally. If neither dictionary has the key, it throws
		/// KeyNotFoundException naming the key instead of returning null.
		/// </summary>
		private object LookupStaticResource (string key)
		{
			if (TryGetValue (key, out object value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out value))
				return value;
			throw new KeyNotFoundException ($"StaticResource not found for key {key}");
		}
	}
}
