/*
 * Shows who uploaded a score. The constructor stores the score and starts an asynchronous load
 * that fetches the uploader's profile and sets the profile image. It then fills the labels from
 * the score's composer details, and any exception is shown in an alert.
 */
using System;

namespace IxdeVex.Views.BottomNav.Dashboard01 {
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class AboutComposer : global::Xamarin.Forms.ContentPage {

		
		public ScoreModel Score { get; set; }
		public UserProfile Profile;

		public AboutComposer(ScoreModel score)
		{

		    // initialising page
			InitializeComponent();

            // assigning value of score
		    Score = score;

			// initializing page
			InitPage();
		}

		/// <summary>
		/// Because this is async void, the constructor returns before the profile arrives, so the
		/// fields fill in later.
		/// </summary>
		private async void InitPage()
		{
			// Covers Guid.Parse throwing on a malformed UploadedById, along with any failure in
			// the fetch.
			try
			{
				// getting full profile of member
			    Profile = await Utils.GetUserProfile(Guid.Parse(Score.UploadedById));

			    // An empty or null photo falls back to user.png, which is still loaded from the
			    // API's Images/ path.
			    if (string.IsNullOrEmpty(Profile.Photo))
			    {
			        Profile.Photo = "user.png";
			    }

	            // setting profile image
			    var url = App.ApiUrl + "Images/" + Profile.Photo;
			    profileImg.Uri = new Uri(url);

	            // setting bio
			    fullName.Text = Score.UploadedByName;
			    email.Text = Score.AboutComposer.Email;
			    phone.Text = Score.AboutComposer.Phone;
	            aboutTxt.Text = Score.AboutComposer.About;
			    totalScores.Text = Score.AboutComposer.TotalScores.ToString();
			}
			catch (Exception ex)
			{
				await DisplayAlert("Error", ex.Message, "OK");
			}
		}
	}
}
