/*
 * Fills this resource dictionary with colors, icon strings and control styles, unless a runtime
 * XAML load can supply it; styles read earlier entries through FindStaticResource, so those
 * entries must be added first.
 */
using global::System.Reflection;
using global::Xamarin.Forms;
using global::Xamarin.Forms.Internals;
using global::Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Settings.ChangePin
{
	public partial class Styles : global::Xamarin.Forms.ResourceDictionary
	{
		private void InitializeComponent()
		{
			var resourceLoader = new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery();
			resourceLoader.AssemblyName = typeof (Styles).GetTypeInfo().Assembly.GetName ();
			resourceLoader.ResourcePath = "Views/Settings/ChangePin/Styles.xaml";
			resourceLoader.Instance = this;
			if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor (resourceLoader)) {
				__InitComponentRuntime ();
				return;
			}
			if (Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider (this.GetType ()) != null) {
				__InitComponentRuntime ();
				return;
			}

			Color entryPlaceholderColor = new global::Xamarin.Forms.Color (1d, 1d, 1d, 0.6274510025978088);
			Color borderBackgroundColor = new global::Xamarin.Forms.Color (1d, 1d, 1d, 0.125490203499794);
			Color gradientStartColor = new global::Xamarin.Forms.Color (0.003921568859368563, 0.18039216101169586, 0.545098066329956, 1d);
			Color gradientEndColor = new global::Xamarin.Forms.Color (0.24705882370471954, 0d, 0.2549019753932953, 1d);
			Color gradientStart = new global::Xamarin.Forms.Color (0.4431372582912445, 0.239215686917305, 0.45490196347236633, 1d);
			Color gradientEnd = new global::Xamarin.Forms.Color (0.13333334028720856, 0.11764705926179886, 0.3764705955982208, 1d);
			Color twitterBlue = new global::Xamarin.Forms.Color (0.3333333432674408, 0.6745098233222961, 0.9333333373069763, 1d);
			Color red = new global::Xamarin.Forms.Color (0.8627451062202454, 0.30588236451148987, 0.2549019753932953, 1d);
			Color facebookBlue = new global::Xamarin.Forms.Color (0.25882354378700256, 0.40392157435417175, 0.6980392336845398, 1d);
			Color lightGreen = new global::Xamarin.Forms.Color (0.2078431397676468, 0.7764706015586853, 0.3490196168422699, 1d);
			Color facebookLogin = new global::Xamarin.Forms.Color (0.23137255012989044, 0.3490196168422699, 0.5960784554481506, 1d);
			var dropDownButtonIcon = "\uE70B";
			var avatarIcon = "\uE723";
			var faceBookIcon = "\uE70F";
			var googleIcon = "\uE74D";
			var twitterIcon = "\uE749";

			Add ("EntryPlaceholderColor", entryPlaceholderColor);
			Add ("BorderBackgroundColor", borderBackgroundColor);
			Add ("GradientStartColor", gradientStartColor);
			Add ("GradientEndColor", gradientEndColor);
			Add ("GradientStart", gradientStart);
			Add ("GradientEnd", gradientEnd);
			Add ("TwitterBlue", twitterBlue);
			Add ("Red", red);
			Add ("FacebookBlue", facebookBlue);
			Add ("LightGreen", lightGreen);
			Add ("FacebookLogin", facebookLogin);
			Add ("DropDownButtonIcon", dropDownButtonIcon);
			Add ("AvatarIcon", avatarIcon);
			Add ("FaceBook", faceBookIcon);
			Add ("Google", googleIcon);
			Add ("Twitter", twitterIcon);

			var loginBackground = new global::Xamarin.Forms.OnPlatform<ImageSource>();
			loginBackground.Android = (ImageSource)(new ImageSourceConverter ()).ConvertFromInvariantString ("LoginBackground.png");
			loginBackground.WinPhone = (ImageSource)(new ImageSourceConverter ()).ConvertFromInvariantString ("LoginBackground.png");
			var contentPageStyle = new global::Xamarin.Forms.Style (typeof (global::Xamarin.Forms.ContentPage));
			contentPageStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Page.BackgroundImageSourceProperty, Value = loginBackground });
			Add ("ContentPageStyle", contentPageStyle);

			var labelStyle = new global::Xamarin.Forms.Style (typeof (global::Xamarin.Forms.Label));
			labelStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Label.TextColorProperty, Value = new DynamicResource ("Gray-White") });
			labelStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Label.FontSizeProperty, Value = 14d });
			labelStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Label.LineHeightProperty, Value = 1.25 });
			Add ("LabelStyle", labelStyle);

			var entryStyle = new global::Xamarin.Forms.Style (typeof (global::IxdeVex.Controls.BorderlessEntry));
			entryStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Entry.PlaceholderColorProperty, Value = FindStaticResource ("EntryPlaceholderColor") });
			entryStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty, Value = global::Xamarin.Forms.Color.Transparent });
			entryStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Entry.TextColorProperty, Value = new DynamicResource ("Gray-White") });
			entryStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Entry.FontSizeProperty, Value = 16d });
			entryStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.View.MarginProperty, Value = new global::Xamarin.Forms.Thickness (15.0, 0.0) });
			entryStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.VisualElement.HeightRequestProperty, Value = 40.0 });
			entryStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.View.VerticalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.CenterAndExpand });
			entryStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Entry.ReturnTypeProperty, Value = global::Xamarin.Forms.ReturnType.Done });
			Add ("EntryStyle", entryStyle);

			var buttonGradient = new global::Syncfusion.XForms.Graphics.SfLinearGradientBrush();
			var buttonGradientFirstStop = new global::Syncfusion.XForms.Graphics.SfGradientStop { Offset = 0.0 };
			((IDynamicResourceHandler)buttonGradientFirstStop).SetDynamicResource (global::Syncfusion.XForms.Graphics.SfGradientStop.ColorProperty, "PrimaryColor");
			buttonGradient.GradientStops.Add (buttonGradientFirstStop);
			var buttonGradientLastStop = new global::Syncfusion.XForms.Graphics.SfGradientStop { Offset = 1.0 };
			((IDynamicResourceHandler)buttonGradientLastStop).SetDynamicResource (global::Syncfusion.XForms.Graphics.SfGradientStop.ColorProperty, "PrimaryGradient");
			buttonGradient.GradientStops.Add (buttonGradientLastStop);
			var buttonStyle = new global::Xamarin.Forms.Style (typeof (global::Syncfusion.XForms.Buttons.SfButton));
			buttonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.BackgroundGradientProperty, Value = buttonGradient });
			buttonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.TextColorProperty, Value = new DynamicResource ("Gray-White") });
			buttonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.FontFamilyProperty, Value = FindStaticResource ("Montserrat-SemiBold") });
			buttonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.BorderWidthProperty, Value = 0.0 });
			buttonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, Value = 16d });
			buttonStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.VisualElement.HeightRequestProperty, Value = 40.0 });
			buttonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, Value = new global::Xamarin.Forms.Thickness (20.0) });
			buttonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.VerticalTextAlignmentProperty, Value = global::Xamarin.Forms.TextAlignment.Center });
			Add ("SfButtonStyle", buttonStyle);

			var flatButtonStyle = new global::Xamarin.Forms.Style (typeof (global::Syncfusion.XForms.Buttons.SfButton));
			flatButtonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, Value = global::Xamarin.Forms.Color.Transparent });
			flatButtonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.TextColorProperty, Value = new DynamicResource ("PrimaryColor") });
			flatButtonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.FontFamilyProperty, Value = FindStaticResource ("Montserrat-SemiBold") });
			flatButtonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, Value = 14d });
			flatButtonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.VerticalTextAlignmentProperty, Value = global::Xamarin.Forms.TextAlignment.Center });
			Add ("SfFlatButtonStyle", flatButtonStyle);

			var borderStyle = new global::Xamarin.Forms.Style (typeof (global::Syncfusion.XForms.Border.SfBorder));
			borderStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.BackgroundColorProperty, Value = FindStaticResource ("BorderBackgroundColor") });
			borderStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.BorderColorProperty, Value = global::Xamarin.Forms.Color.Transparent });
			borderStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, Value = new global::Xamarin.Forms.Thickness (20.0) });
			borderStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.BorderWidthProperty, Value = 1.0 });
			Add ("SfBorderStyle", borderStyle);

			var gradientViewBrush = new global::Syncfusion.XForms.Graphics.SfLinearGradientBrush();
			gradientViewBrush.StartPoint = new global::Xamarin.Forms.Point (0, 0);
			gradientViewBrush.EndPoint = new global::Xamarin.Forms.Point (1, 1);
			var gradientViewFirstStop = new global::Syncfusion.XForms.Graphics.SfGradientStop { Offset = 0.0 };
			gradientViewFirstStop.Color = (Color)FindStaticResource ("GradientEndColor");
			gradientViewBrush.GradientStops.Add (gradientViewFirstStop);
			var gradientViewLastStop = new global::Syncfusion.XForms.Graphics.SfGradientStop { Offset = 1.0 };
			gradientViewLastStop.Color = (Color)FindStaticResource ("GradientStartColor");
			gradientViewBrush.GradientStops.Add (gradientViewLastStop);
			var gradientViewStyle = new global::Xamarin.Forms.Style (typeof (global::Syncfusion.XForms.Graphics.SfGradientView));
			gradientViewStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.VisualElement.OpacityProperty, Value = 0.82 });
			gradientViewStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.View.VerticalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.FillAndExpand });
			gradientViewStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.View.HorizontalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.FillAndExpand });
			gradientViewStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Graphics.SfGradientView.BackgroundBrushProperty, Value = gradientViewBrush });
			Add ("SfGradientViewStyle", gradientViewStyle);

			var gradientBrush = new global::Syncfusion.XForms.Graphics.SfLinearGradientBrush();
			gradientBrush.StartPoint = new global::Xamarin.Forms.Point (0, 0);
			gradientBrush.EndPoint = new global::Xamarin.Forms.Point (1, 1);
			var gradientFirstStop = new global::Syncfusion.XForms.Graphics.SfGradientStop { Offset = 0.0 };
			gradientFirstStop.Color = (Color)FindStaticResource ("GradientStart");
			gradientBrush.GradientStops.Add (gradientFirstStop);
			var gradientLastStop = new global::Syncfusion.XForms.Graphics.SfGradientStop { Offset = 1.0 };
			gradientLastStop.Color = (Color)FindStaticResource ("GradientEnd");
			gradientBrush.GradientStops.Add (gradientLastStop);
			var gradientStyle = new global::Xamarin.Forms.Style (typeof (global::Syncfusion.XForms.Graphics.SfGradientView));
			gradientStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.VisualElement.OpacityProperty, Value = 1.0 });
			gradientStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.View.VerticalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.FillAndExpand });
			gradientStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.View.HorizontalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.FillAndExpand });
			gradientStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Graphics.SfGradientView.BackgroundBrushProperty, Value = gradientBrush });
			Add ("SfGradientStyle", gradientStyle);

			var headerLabelStyle = new global::Xamarin.Forms.Style (typeof (global::Xamarin.Forms.Label));
			headerLabelStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Label.FontFamilyProperty, Value = FindStaticResource ("Montserrat-Bold") });
			headerLabelStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Label.FontSizeProperty, Value = 14d });
			headerLabelStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Label.LineHeightProperty, Value = 1.5 });
			headerLabelStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Label.TextColorProperty, Value = new DynamicResource ("Gray-900") });
			Add ("HeaderLabelStyle", headerLabelStyle);

			var formBorderStyle = new global::Xamarin.Forms.Style (typeof (global::Syncfusion.XForms.Border.SfBorder));
			formBorderStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.BorderColorProperty, Value = new DynamicResource ("Gray-300") });
			formBorderStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, Value = new global::Xamarin.Forms.Thickness (4.0) });
			formBorderStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Layout.PaddingProperty, Value = new global::Xamarin.Forms.Thickness (12.0, 8.0) });
			formBorderStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.View.MarginProperty, Value = new global::Xamarin.Forms.Thickness (0.0, 8.0) });
			formBorderStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.BackgroundColorProperty, Value = new DynamicResource ("Gray-White") });
			Add ("FormBorderStyle", formBorderStyle);

			var businessFormBorderStyle = new global::Xamarin.Forms.Style (typeof (global::Syncfusion.XForms.Border.SfBorder));
			businessFormBorderStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.BorderColorProperty, Value = new DynamicResource ("Gray-300") });
			businessFormBorderStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, Value = new global::Xamarin.Forms.Thickness (4.0) });
			businessFormBorderStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.View.VerticalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.CenterAndExpand });
			businessFormBorderStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.BackgroundColorProperty, Value = new DynamicResource ("Gray-White") });
			Add ("BusinessFormBorderStyle", businessFormBorderStyle);

			var entryTextStyle = new global::Xamarin.Forms.Style (typeof (global::IxdeVex.Controls.BorderlessEntry));
			entryTextStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Entry.FontFamilyProperty, Value = FindStaticResource ("Montserrat-Regular") });
			entryTextStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Entry.FontSizeProperty, Value = 16d });
			entryTextStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Entry.TextColorProperty, Value = new DynamicResource ("Gray-900") });
			entryTextStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Entry.PlaceholderColorProperty, Value = new DynamicResource ("Gray-700") });
			Add ("EntryTextStyle", entryTextStyle);

			var datePickerStyle = new global::Xamarin.Forms.Style (typeof (global::Xamarin.Forms.DatePicker));
			datePickerStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.DatePicker.FontFamilyProperty, Value = FindStaticResource ("Montserrat-Regular") });
			datePickerStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.DatePicker.FontSizeProperty, Value = 16d });
			datePickerStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.DatePicker.TextColorProperty, Value = new DynamicResource ("Gray-700") });
			Add ("DatePickerStyle", datePickerStyle);

			var comboBoxStyle = new global::Xamarin.Forms.Style (typeof (global::Syncfusion.XForms.ComboBox.SfComboBox));
			comboBoxStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.ComboBox.SfComboBox.FontFamilyProperty, Value = FindStaticResource ("Montserrat-Regular") });
			comboBoxStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.ComboBox.SfComboBox.TextSizeProperty, Value = 16d });
			comboBoxStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.ComboBox.SfComboBox.TextColorProperty, Value = new DynamicResource ("Gray-700") });
			comboBoxStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.ComboBox.SfComboBox.ShowBorderProperty, Value = false });
			comboBoxStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.ComboBox.SfComboBox.WatermarkColorProperty, Value = new DynamicResource ("Gray-700") });
			comboBoxStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.View.MarginProperty, Value = new global::Xamarin.Forms.Thickness (8.0, 3.0, 0.0, -3.0) });
			comboBoxStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.VisualElement.HeightRequestProperty, Value = 40.0 });
			Add ("ComboBoxStyle", comboBoxStyle);

			var entryTextBoxStyle = new global::Xamarin.Forms.Style (typeof (global::IxdeVex.Controls.BorderlessEntry));
			entryTextBoxStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Entry.FontFamilyProperty, Value = FindStaticResource ("Montserrat-Regular") });
			entryTextBoxStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Entry.FontSizeProperty, Value = 16d });
			entryTextBoxStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Entry.TextColorProperty, Value = new DynamicResource ("Gray-900") });
			entryTextBoxStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.Entry.PlaceholderColorProperty, Value = new DynamicResource ("Gray-700") });
			entryTextBoxStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.View.MarginProperty, Value = new global::Xamarin.Forms.Thickness (12.0, 0.0) });
			entryTextBoxStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.VisualElement.HeightRequestProperty, Value = 40.0 });
			Add ("EntryTextBoxStyle", entryTextBoxStyle);

			var socialIconButtonStyle = new global::Xamarin.Forms.Style (typeof (global::Syncfusion.XForms.Buttons.SfButton));
			socialIconButtonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, Value = 18d });
			socialIconButtonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, Value = new global::Xamarin.Forms.Thickness (22.0) });
			socialIconButtonStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.View.VerticalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Center });
			socialIconButtonStyle.Setters.Add (new Setter { Property = global::Xamarin.Forms.View.HorizontalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Center });
			socialIconButtonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.VerticalTextAlignmentProperty, Value = global::Xamarin.Forms.TextAlignment.Center });
			socialIconButtonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.HorizontalTextAlignmentProperty, Value = global::Xamarin.Forms.TextAlignment.Center });
			socialIconButtonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.FontFamilyProperty, Value = FindStaticResource ("FontIcons") });
			socialIconButtonStyle.Setters.Add (new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.TextColorProperty, Value = new DynamicResource ("Gray-White") });
			Add ("SocialIconButtonStyle", socialIconButtonStyle);
		}

		private object FindStaticResource(string key)
		{
			object value;
			if (TryGetValue (key, out value))
				return value;
			// Falls back to application resources, since font keys such as Montserrat-Bold are not
			// added here.
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out value))
				return value;
			throw new XamlParseException ($"StaticResource not found for key {key}", new XmlLineInfo ());
		}
	}
}
