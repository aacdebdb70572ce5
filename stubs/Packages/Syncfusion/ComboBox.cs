// Stand-in for Syncfusion.XForms.ComboBox (Syncfusion.SfComboBox.XForms): SfComboBox, only the properties the app's styles set.
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
	public class SfComboBox : View
	{
		public static readonly BindableProperty FontFamilyProperty =
			BindableProperty.Create("FontFamily", typeof(string), typeof(SfComboBox), null);

		public static readonly BindableProperty TextSizeProperty =
			BindableProperty.Create("TextSize", typeof(double), typeof(SfComboBox), 14d);

		public static readonly BindableProperty TextColorProperty =
			BindableProperty.Create("TextColor", typeof(Color), typeof(SfComboBox), Color.Default);

		public static readonly BindableProperty ShowBorderProperty =
			BindableProperty.Create("ShowBorder", typeof(bool), typeof(SfComboBox), true);

		public static readonly BindableProperty WatermarkColorProperty =
			BindableProperty.Create("WatermarkColor", typeof(Color), typeof(SfComboBox), Color.Default);

		public SfComboBox()
		{
			SyncfusionLicenseProvider.ControlCreated();
		}
	}
}
