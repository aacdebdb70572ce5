// Stand-in for Rg.Plugins.Popup: PopupPage (a ContentPage shown over the current page) and its ScaleAnimation settings.
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
	public enum MoveAnimationOptions
	{
		Center,
		Left,
		Right,
		Top,
		Bottom
	}
}

namespace Rg.Plugins.Popup.Animations
{
	public class ScaleAnimation
	{
		public MoveAnimationOptions PositionIn { get; set; }

		public MoveAnimationOptions PositionOut { get; set; }

		public double ScaleIn { get; set; } = 0.8;

		public double ScaleOut { get; set; } = 0.8;

		public uint DurationIn { get; set; } = 200;

		public uint DurationOut { get; set; } = 200;

		public Easing EasingIn { get; set; } = Easing.Linear;

		public Easing EasingOut { get; set; } = Easing.Linear;

		public bool HasBackgroundAnimation { get; set; } = true;
	}
}

namespace Rg.Plugins.Popup.Pages
{
	public class PopupPage : ContentPage
	{
		public static readonly BindableProperty AnimationProperty =
			BindableProperty.Create(nameof(Animation), typeof(ScaleAnimation), typeof(PopupPage), null);

		public ScaleAnimation Animation
		{
			get => (ScaleAnimation)GetValue(AnimationProperty);
			set => SetValue(AnimationProperty, value);
		}
	}
}

// The app names these namespaces in usings only (the package's PopupNavigation and navigation extensions are never called).
namespace Rg.Plugins.Popup.Services
{
	static class Unused
	{
	}
}

namespace Rg.Plugins.Popup.Extensions
{
	static class Unused
	{
	}
}
