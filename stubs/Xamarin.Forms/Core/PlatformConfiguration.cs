// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): platform-specifics (the Android ones the app sets).
using System;
using System.Collections.Generic;

namespace Xamarin.Forms
{
	public interface IConfigPlatform { }

	public interface IPlatformElementConfiguration<out TPlatform, out TElement> where TPlatform : IConfigPlatform where TElement : Element
	{
		TElement Element { get; }
	}

	public interface IElementConfiguration<out TElement> where TElement : Element
	{
		IPlatformElementConfiguration<T, TElement> On<T>() where T : IConfigPlatform;
	}

	public partial class PlatformConfigurationRegistry<TElement> : IElementConfiguration<TElement> where TElement : Element
	{
		sealed class Configuration<TPlatform> : IPlatformElementConfiguration<TPlatform, TElement> where TPlatform : IConfigPlatform
		{
			public Configuration(TElement element) { Element = element; }
			public TElement Element { get; }
		}

		readonly TElement element;
		readonly Dictionary<Type, object> platforms = new Dictionary<Type, object>();

		public PlatformConfigurationRegistry(TElement element) { this.element = element; }

		public IPlatformElementConfiguration<T, TElement> On<T>() where T : IConfigPlatform
		{
			if (!platforms.TryGetValue(typeof(T), out var config))
				platforms[typeof(T)] = config = new Configuration<T>(element);
			return (IPlatformElementConfiguration<T, TElement>)config;
		}
	}

	public partial class TabbedPage : IElementConfiguration<TabbedPage>
	{
		PlatformConfigurationRegistry<TabbedPage> platforms;

		public IPlatformElementConfiguration<T, TabbedPage> On<T>() where T : IConfigPlatform
			=> (platforms ?? (platforms = new PlatformConfigurationRegistry<TabbedPage>(this))).On<T>();
	}
}

namespace Xamarin.Forms.PlatformConfiguration
{
	public sealed partial class Android : IConfigPlatform { }
	public sealed partial class iOS : IConfigPlatform { }
	public sealed partial class Windows : IConfigPlatform { }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
	using FormsElement = Xamarin.Forms.TabbedPage;
	using FormsWebView = Xamarin.Forms.WebView;

	public enum ToolbarPlacement { Default, Top, Bottom }

	public static partial class TabbedPage
	{
		public static readonly BindableProperty ToolbarPlacementProperty = BindableProperty.CreateAttached("ToolbarPlacement", typeof(ToolbarPlacement), typeof(TabbedPage), ToolbarPlacement.Top);
		public static readonly BindableProperty BarItemColorProperty = BindableProperty.CreateAttached("BarItemColor", typeof(Color), typeof(TabbedPage), Color.Default);
		public static readonly BindableProperty BarSelectedItemColorProperty = BindableProperty.CreateAttached("BarSelectedItemColor", typeof(Color), typeof(TabbedPage), Color.Default);

		public static ToolbarPlacement GetToolbarPlacement(BindableObject element) => (ToolbarPlacement)element.GetValue(ToolbarPlacementProperty);
		public static void SetToolbarPlacement(BindableObject element, ToolbarPlacement value) => element.SetValue(ToolbarPlacementProperty, value);
		public static Color GetBarItemColor(BindableObject element) => (Color)element.GetValue(BarItemColorProperty);
		public static void SetBarItemColor(BindableObject element, Color value) => element.SetValue(BarItemColorProperty, value);
		public static Color GetBarSelectedItemColor(BindableObject element) => (Color)element.GetValue(BarSelectedItemColorProperty);
		public static void SetBarSelectedItemColor(BindableObject element, Color value) => element.SetValue(BarSelectedItemColorProperty, value);

		public static IPlatformElementConfiguration<Android, FormsElement> SetToolbarPlacement(this IPlatformElementConfiguration<Android, FormsElement> config, ToolbarPlacement value)
		{
			SetToolbarPlacement(config.Element, value);
			return config;
		}

		public static ToolbarPlacement GetToolbarPlacement(this IPlatformElementConfiguration<Android, FormsElement> config) => GetToolbarPlacement(config.Element);
	}

	public static partial class WebView
	{
		public static readonly BindableProperty EnableZoomControlsProperty = BindableProperty.Create("EnableZoomControls", typeof(bool), typeof(FormsWebView), false);
		public static readonly BindableProperty DisplayZoomControlsProperty = BindableProperty.Create("DisplayZoomControls", typeof(bool), typeof(FormsWebView), true);

		public static bool GetEnableZoomControls(FormsWebView element) => (bool)element.GetValue(EnableZoomControlsProperty);
		public static void SetEnableZoomControls(FormsWebView element, bool value) => element.SetValue(EnableZoomControlsProperty, value);
		public static bool GetDisplayZoomControls(FormsWebView element) => (bool)element.GetValue(DisplayZoomControlsProperty);
		public static void SetDisplayZoomControls(FormsWebView element, bool value) => element.SetValue(DisplayZoomControlsProperty, value);

		public static IPlatformElementConfiguration<Android, FormsWebView> EnableZoomControls(this IPlatformElementConfiguration<Android, FormsWebView> config, bool value)
		{
			SetEnableZoomControls(config.Element, value);
			return config;
		}

		public static IPlatformElementConfiguration<Android, FormsWebView> DisplayZoomControls(this IPlatformElementConfiguration<Android, FormsWebView> config, bool value)
		{
			SetDisplayZoomControls(config.Element, value);
			return config;
		}

		public static bool ZoomControlsEnabled(this IPlatformElementConfiguration<Android, FormsWebView> config) => GetEnableZoomControls(config.Element);
		public static bool ZoomControlsDisplayed(this IPlatformElementConfiguration<Android, FormsWebView> config) => GetDisplayZoomControls(config.Element);
	}
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
	public enum UIStatusBarAnimation { None, Slide, Fade }
}
