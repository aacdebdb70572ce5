// Stand-in for Syncfusion.XForms.Cards (Syncfusion.Cards.XForms): SfCardView, a bordered card.
using Syncfusion.XForms.Border;
using Xamarin.Forms;

namespace Syncfusion.XForms.Cards
{
	public class SfCardView : SfBorder
	{
		public static readonly BindableProperty HasShadowProperty =
			BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(SfCardView), false);

		public bool HasShadow
		{
			get => (bool)GetValue(HasShadowProperty);
			set => SetValue(HasShadowProperty, value);
		}
	}
}
