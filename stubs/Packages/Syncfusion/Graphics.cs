// Stand-in for Syncfusion.XForms.Graphics (Syncfusion.Core.XForms): SfGradientView and its linear gradient brush.
using System.Collections.ObjectModel;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.Graphics
{
	public class SfGradientView : View
	{
		public static readonly BindableProperty BackgroundBrushProperty =
			BindableProperty.Create(nameof(BackgroundBrush), typeof(SfGradientBrush), typeof(SfGradientView), null);

		public SfGradientView()
		{
			SyncfusionLicenseProvider.ControlCreated();
		}

		public SfGradientBrush BackgroundBrush
		{
			get => (SfGradientBrush)GetValue(BackgroundBrushProperty);
			set => SetValue(BackgroundBrushProperty, value);
		}
	}

	public abstract class SfGradientBrush : BindableObject
	{
		public ObservableCollection<SfGradientStop> GradientStops { get; set; } = new ObservableCollection<SfGradientStop>();
	}

	[ContentProperty(nameof(GradientStops))]
	public class SfLinearGradientBrush : SfGradientBrush
	{
		public static readonly BindableProperty StartPointProperty =
			BindableProperty.Create(nameof(StartPoint), typeof(Point), typeof(SfLinearGradientBrush), new Point(0, 0));

		public static readonly BindableProperty EndPointProperty =
			BindableProperty.Create(nameof(EndPoint), typeof(Point), typeof(SfLinearGradientBrush), new Point(1, 1));

		public Point StartPoint
		{
			get => (Point)GetValue(StartPointProperty);
			set => SetValue(StartPointProperty, value);
		}

		public Point EndPoint
		{
			get => (Point)GetValue(EndPointProperty);
			set => SetValue(EndPointProperty, value);
		}
	}

	public class SfGradientStop : BindableObject
	{
		public static readonly BindableProperty ColorProperty =
			BindableProperty.Create(nameof(Color), typeof(Color), typeof(SfGradientStop), Color.Default);

		public static readonly BindableProperty OffsetProperty =
			BindableProperty.Create(nameof(Offset), typeof(double), typeof(SfGradientStop), 0d);

		public Color Color
		{
			get => (Color)GetValue(ColorProperty);
			set => SetValue(ColorProperty, value);
		}

		public double Offset
		{
			get => (double)GetValue(OffsetProperty);
			set => SetValue(OffsetProperty, value);
		}
	}
}
