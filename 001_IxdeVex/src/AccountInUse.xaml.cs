using System;
using System.Linq;
using IxdeVex;
using Xamarin.Forms;
using SQLite;

namespace IxdeVex
{
	public partial class AccountInUse : ContentPage
	{
        SQLiteAsyncConnection _connection;

        public AccountInUse ()
		{
			InitializeComponent ();

            //initalize database
            _connection = DependencyService.Get<ISQLiteDb>().GetConnection();

            RemoveAllUsers();
        }
        void RemoveAllUsers()
        {
            var users = _connection.Table<SignUpModel>().ToListAsync().Result;

            foreach (var _user in users)
            {
                _connection.DeleteAsync(_user);
            }
        }

        private async void loginBtn_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushModalAsync(new Views.Start.LoginPage());
        }
    }
}
