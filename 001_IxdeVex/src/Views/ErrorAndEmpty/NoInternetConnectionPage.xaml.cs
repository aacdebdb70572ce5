using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.ErrorAndEmpty
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NoInternetConnectionPage : ContentPage
	{
		public NoInternetConnectionPage()
		{
			InitializeComponent();
		}

		private async void TryAgainBtn_Clicked(object sender, EventArgs e)
		{
			if (App.IsConnected())
			{
				await Navigation.PopModalAsync();
			}
		}
	}
}
