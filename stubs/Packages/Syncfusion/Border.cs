// Stand-in for Syncfusion.XForms.Border (Syncfusion.Core.XForms): SfBorder, a ContentView with a border and rounded corners.
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.Border
{
	public class SfBorder : ContentView
	{
		public static readonly BindableProperty BorderColorProperty =
			BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfBorder), Color.Black);

		public static readonly BindableProperty BorderWidthProperty =
			BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(SfBorder), 1d);

		public static readonly BindableProperty CornerRadiusProperty =
			BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(SfBorder), default(Thickness));

		public SfBorder()
		{
			SyncfusionLicenseProvider.ControlCreated();
		}

		public Color BorderColor
		{
			get => (Color)GetValue(BorderColorProperty);
			set => SetValue(BorderColorProperty, value);
		}

		public double BorderWidth
		{
			get => (double)GetValue(BorderWidthProperty);
			set => SetValue(BorderWidthProperty, value);
		}

		public Thickness CornerRadius
		{
			get => (Thickness)GetValue(CornerRadiusProperty);
			set => SetValue(CornerRadiusProperty, value);
		}
	}
}
