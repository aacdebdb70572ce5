// Stand-in for Syncfusion.XForms.Core (Syncfusion.Core.XForms): per-platform/orientation values; the stand-in device is a phone held upright.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Syncfusion.XForms.Core
{
	public class OnPlatformOrientationStringValue : IMarkupExtension<string>
	{
		public string Default { get; set; }

		public string iOSPhoneLandscape { get; set; }

		public string iOSTabletLandscape { get; set; }

		public string ProvideValue(IServiceProvider serviceProvider) => Default;

		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
	}

	public class OnPlatformOrientationThickness : IMarkupExtension<Thickness>
	{
		public Thickness PhonePortrait { get; set; }

		public Thickness PhoneLandscape { get; set; }

		public Thickness TabletPortrait { get; set; }

		public Thickness TabletLandscape { get; set; }

		public Thickness Desktop { get; set; }

		public Thickness ProvideValue(IServiceProvider serviceProvider) => PhonePortrait;

		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
	}
}
