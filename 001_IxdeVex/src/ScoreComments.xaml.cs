/*
 * Page whose web view shows one score's comments from the server for the current user.
 */
using IxdeVex.Views.Partials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ScoreComments : ContentPage
	{
		public ScoreModel Score { get; set; }
		public string Url { get; set; }
		public ScoreComments(ScoreModel score)
		{
			InitializeComponent ();
			Score = score;
            // ScoreId 5 and UserId 12 give ...scoreId=5&clientId=12; a null score or current user
            // throws here.
            Url = App.ApiUrl + $"home/scorecomments?scoreId={Score.ScoreId}&clientId={App.CurrentUser.UserId}";
			// Must follow InitializeComponent, which creates webView.
			InitPage();
		}

		private void InitPage()
		{
            webView.Source = Url;
		}

	}
}
