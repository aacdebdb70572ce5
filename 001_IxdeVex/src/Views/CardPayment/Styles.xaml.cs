/*
 * Fills a resource dictionary in code with colors, icon strings and control styles; styles read
 * earlier entries through FindStaticResource, so each entry must be added before use.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Graphics;
using IxdeVex.Controls;

namespace IxdeVex.Views.CardPayment
{
	public partial class Styles : ResourceDictionary
	{
		private void InitializeComponent()
		{
			this.Add("EntryPlaceholderColor", new Color(1d, 1d, 1d, 0.6274510025978088));
			this.Add("BorderBackgroundColor", new Color(1d, 1d, 1d, 0.125490203499794));
			this.Add("GradientStartColor", new Color(0.003921568859368563, 0.18039216101169586, 0.545098066329956, 1d));
			this.Add("GradientEndColor", new Color(0.24705882370471954, 0d, 0.2549019753932953, 1d));
			this.Add("GradientStart", new Color(0.4431372582912445, 0.239215686917305, 0.45490196347236633, 1d));
			this.Add("GradientEnd", new Color(0.13333334028720856, 0.11764705926179886, 0.3764705955982208, 1d));
			this.Add("TwitterBlue", new Color(0.3333333432674408, 0.6745098233222961, 0.9333333373069763, 1d));
			this.Add("Red", new Color(0.8627451062202454, 0.30588236451148987, 0.2549019753932953, 1d));
			this.Add("FacebookBlue", new Color(0.25882354378700256, 0.40392157435417175, 0.6980392336845398, 1d));
			this.Add("LightGreen", new Color(0.2078431397676468, 0.7764706015586853, 0.3490196168422699, 1d));
			this.Add("FacebookLogin", new Color(0.23137255012989044, 0.3490196168422699, 0.5960784554481506, 1d));
			this.Add("DropDownButtonIcon", "\ue70b");
			this.Add("AvatarIcon", "\ue723");
			this.Add("FaceBook", "\ue70f");
			this.Add("Google", "\ue74d");
			this.Add("Twitter", "\ue749");

			OnPlatform<ImageSource> backgroundImage = new OnPlatform<ImageSource>();
			backgroundImage.Android = ImageSource.FromFile("LoginBackground.png");
			backgroundImage.WinPhone = ImageSource.FromFile("LoginBackground.png");
			Style contentPageStyle = new Style(typeof(ContentPage));
			contentPageStyle.Setters.Add(new Setter { Property = Page.BackgroundImageSourceProperty, Value = backgroundImage });
			this.Add("ContentPageStyle", contentPageStyle);

			Style labelStyle = new Style(typeof(Label));
			labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-White") });
			labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
			labelStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = 1.25 });
			this.Add("LabelStyle", labelStyle);

			Style entryStyle = new Style(typeof(BorderlessEntry));
			entryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = FindStaticResource("EntryPlaceholderColor") });
			entryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
			entryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("Gray-White") });
			entryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = 16d });
			entryStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(15d, 0d) });
			entryStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
			entryStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
			entryStyle.Setters.Add(new Setter { Property = Entry.ReturnTypeProperty, Value = ReturnType.Done });
			this.Add("EntryStyle", entryStyle);

			SfLinearGradientBrush buttonBrush = new SfLinearGradientBrush();
			SfGradientStop buttonStartStop = new SfGradientStop { Offset = 0d };
			((IDynamicResourceHandler)buttonStartStop).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryColor");
			buttonBrush.GradientStops.Add(buttonStartStop);
			SfGradientStop buttonEndStop = new SfGradientStop { Offset = 1d };
			((IDynamicResourceHandler)buttonEndStop).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryGradient");
			buttonBrush.GradientStops.Add(buttonEndStop);
			Style sfButtonStyle = new Style(typeof(SfButton));
			sfButtonStyle.Setters.Add(new Setter { Property = SfButton.BackgroundGradientProperty, Value = buttonBrush });
			sfButtonStyle.Setters.Add(new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-White") });
			sfButtonStyle.Setters.Add(new Setter { Property = SfButton.FontFamilyProperty, Value = FindStaticResource("Montserrat-SemiBold") });
			sfButtonStyle.Setters.Add(new Setter { Property = SfButton.BorderWidthProperty, Value = 0d });
			sfButtonStyle.Setters.Add(new Setter { Property = SfButton.FontSizeProperty, Value = 16d });
			sfButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
			sfButtonStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(20d) });
			sfButtonStyle.Setters.Add(new Setter { Property = SfButton.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
			this.Add("SfButtonStyle", sfButtonStyle);

			Style sfFlatButtonStyle = new Style(typeof(SfButton));
			sfFlatButtonStyle.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = Color.Transparent });
			sfFlatButtonStyle.Setters.Add(new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("PrimaryColor") });
			sfFlatButtonStyle.Setters.Add(new Setter { Property = SfButton.FontFamilyProperty, Value = FindStaticResource("Montserrat-SemiBold") });
			sfFlatButtonStyle.Setters.Add(new Setter { Property = SfButton.FontSizeProperty, Value = 14d });
			sfFlatButtonStyle.Setters.Add(new Setter { Property = SfButton.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
			this.Add("SfFlatButtonStyle", sfFlatButtonStyle);

			Style sfBorderStyle = new Style(typeof(SfBorder));
			sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.BackgroundColorProperty, Value = FindStaticResource("BorderBackgroundColor") });
			sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderColorProperty, Value = Color.Transparent });
			sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(20d) });
			sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderWidthProperty, Value = 1d });
			this.Add("SfBorderStyle", sfBorderStyle);

			SfLinearGradientBrush gradientViewBrush = new SfLinearGradientBrush();
			gradientViewBrush.StartPoint = new Point(0d, 0d);
			gradientViewBrush.EndPoint = new Point(1d, 1d);
			gradientViewBrush.GradientStops.Add(new SfGradientStop { Offset = 0d, Color = (Color)FindStaticResource("GradientEndColor") });
			gradientViewBrush.GradientStops.Add(new SfGradientStop { Offset = 1d, Color = (Color)FindStaticResource("GradientStartColor") });
			Style sfGradientViewStyle = new Style(typeof(SfGradientView));
			sfGradientViewStyle.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.82 });
			sfGradientViewStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			sfGradientViewStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			sfGradientViewStyle.Setters.Add(new Setter { Property = SfGradientView.BackgroundBrushProperty, Value = gradientViewBrush });
			this.Add("SfGradientViewStyle", sfGradientViewStyle);

			SfLinearGradientBrush gradientBrush = new SfLinearGradientBrush();
			gradientBrush.StartPoint = new Point(0d, 0d);
			gradientBrush.EndPoint = new Point(1d, 1d);
			gradientBrush.GradientStops.Add(new SfGradientStop { Offset = 0d, Color = (Color)FindStaticResource("GradientStart") });
			gradientBrush.GradientStops.Add(new SfGradientStop { Offset = 1d, Color = (Color)FindStaticResource("GradientEnd") });
			Style sfGradientStyle = new Style(typeof(SfGradientView));
			sfGradientStyle.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 1d });
			sfGradientStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			sfGradientStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			sfGradientStyle.Setters.Add(new Setter { Property = SfGradientView.BackgroundBrushProperty, Value = gradientBrush });
			this.Add("SfGradientStyle", sfGradientStyle);

			Style headerLabelStyle = new Style(typeof(Label));
			headerLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("Montserrat-Bold") });
			headerLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
			headerLabelStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = 1.5 });
			headerLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-900") });
			this.Add("HeaderLabelStyle", headerLabelStyle);

			Style formBorderStyle = new Style(typeof(SfBorder));
			formBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderColorProperty, Value = new DynamicResource("Gray-300") });
			formBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(4d) });
			formBorderStyle.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(12d, 8d) });
			formBorderStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 8d) });
			formBorderStyle.Setters.Add(new Setter { Property = SfBorder.BackgroundColorProperty, Value = new DynamicResource("Gray-White") });
			this.Add("FormBorderStyle", formBorderStyle);

			Style businessFormBorderStyle = new Style(typeof(SfBorder));
			businessFormBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderColorProperty, Value = new DynamicResource("Gray-300") });
			businessFormBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(4d) });
			businessFormBorderStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
			businessFormBorderStyle.Setters.Add(new Setter { Property = SfBorder.BackgroundColorProperty, Value = new DynamicResource("Gray-White") });
			this.Add("BusinessFormBorderStyle", businessFormBorderStyle);

			Style entryTextStyle = new Style(typeof(BorderlessEntry));
			entryTextStyle.Setters.Add(new Setter { Property = Entry.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") });
			entryTextStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = 16d });
			entryTextStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("Gray-900") });
			entryTextStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") });
			this.Add("EntryTextStyle", entryTextStyle);

			Style datePickerStyle = new Style(typeof(DatePicker));
			datePickerStyle.Setters.Add(new Setter { Property = DatePicker.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") });
			datePickerStyle.Setters.Add(new Setter { Property = DatePicker.FontSizeProperty, Value = 16d });
			datePickerStyle.Setters.Add(new Setter { Property = DatePicker.TextColorProperty, Value = new DynamicResource("Gray-700") });
			this.Add("DatePickerStyle", datePickerStyle);

			Style comboBoxStyle = new Style(typeof(SfComboBox));
			comboBoxStyle.Setters.Add(new Setter { Property = SfComboBox.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") });
			comboBoxStyle.Setters.Add(new Setter { Property = SfComboBox.TextSizeProperty, Value = 16d });
			comboBoxStyle.Setters.Add(new Setter { Property = SfComboBox.TextColorProperty, Value = new DynamicResource("Gray-700") });
			comboBoxStyle.Setters.Add(new Setter { Property = SfComboBox.ShowBorderProperty, Value = false });
			comboBoxStyle.Setters.Add(new Setter { Property = SfComboBox.WatermarkColorProperty, Value = new DynamicResource("Gray-700") });
			comboBoxStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(8d, 3d, 0d, -3d) });
			comboBoxStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
			this.Add("ComboBoxStyle", comboBoxStyle);

			Style entryTextBoxStyle = new Style(typeof(BorderlessEntry));
			entryTextBoxStyle.Setters.Add(new Setter { Property = Entry.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") });
			entryTextBoxStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = 16d });
			entryTextBoxStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("Gray-900") });
			entryTextBoxStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") });
			entryTextBoxStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(12d, 0d) });
			entryTextBoxStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
			this.Add("EntryTextBoxStyle", entryTextBoxStyle);

			Style socialIconButtonStyle = new Style(typeof(SfButton));
			socialIconButtonStyle.Setters.Add(new Setter { Property = SfButton.FontSizeProperty, Value = 18d });
			socialIconButtonStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(22d) });
			socialIconButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			socialIconButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
			socialIconButtonStyle.Setters.Add(new Setter { Property = SfButton.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
			socialIconButtonStyle.Setters.Add(new Setter { Property = SfButton.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
			socialIconButtonStyle.Setters.Add(new Setter { Property = SfButton.FontFamilyProperty, Value = FindStaticResource("FontIcons") });
			socialIconButtonStyle.Setters.Add(new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-White") });
			this.Add("SocialIconButtonStyle", socialIconButtonStyle);
		}

		private object FindStaticResource(string key)
		{
			object value;
			if (TryGetValue(key, out value))
			{
				return value;
			}
			// Keys this dictionary lacks, such as the font names, come from application resources.
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}
			// A missing key fails while the styles load.
			throw new KeyNotFoundException("StaticResource not found for key " + key);
		}
	}
}
