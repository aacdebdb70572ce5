using System;
using Plugin.Connectivity;
using IxdeVex.Models;
using IxdeVex.Views.MyShop;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.Licensing;
using Xamarin.Forms.Internals;

namespace IxdeVex
{
    public partial class App : Application
    {
        public const string BaseUrl = "http://203.0.113.10/midi";
        public const string ApiUrl = "https://www.elnovik.example/api/app/";
        public const string CancelName = "Cancel";
        public const string OkName = "Ok";
        public static User CurrentUser { get; set; }
        public static APISession CurrentSession { get; set; }
        public static BackupDevice BackupDevice { get; set; }

        public static MobilePaymentRequest CurrentPaymentRequest { get; set; }
        public static MobilePaymentIntegrationModel PaymentIntegration { get; set; }
        public static string PaystackAccessCode { get; set; }
        public static string PaystackPublicKey { get; set; }

        public static SQLiteRepository LocalDb { get; set; }
        public static bool IsAuthenticated { get; set; }

        public static string AuthHash { get; set; }

        public static string StripePublicKey { get; set; }
        public App()
        {
            InitializeComponent();
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            try
            {
                CurrentUser = BackupDevice.GetSavedLoginDetails();
                CrossConnectivity.Current.ConnectivityChanged += CurrentOnConnectivityChanged;
                if (CurrentUser != null)
                {

                    if (CurrentUser.Password != null)
                    {
                        var response = Utils.AuthenticateSignToNetwork(CurrentUser.MobileNo, Utils.StrToByteArray(CurrentUser.Password)).Result;
                        MobilePaymentRequest request = null;
                        if (response.DataItems != null)
                        {
                            BackupDevice.SaveDeviceCredential(Utils.StrToByteArray(CurrentUser.Password), CurrentUser);
                            CurrentSession = (APISession)response.DataItems[(int)LocalDataStores.CurrentSessionObject];
                            request = (MobilePaymentRequest)response.DataItems[(int)LocalDataStores.CurrentPaymentRequest];
                        }
                        else
                        {
                            // If password has been changed then unable to authenticate, this code line performs auto logout for mobile security reasons.
                            CurrentUser = null;
                            BackupDevice.SaveDeviceCredential(Utils.StrToByteArray(null), null);

                            MainPage = new NavigationPage(new SignInPage());
                            return;
                        }

                        if (request != null)
                        {
                            CurrentPaymentRequest = request;
                            MainPage = CurrentPaymentRequest == null ? new NavigationPage(new Dashboard()) : new NavigationPage(new BillPayment());
                            return;
                        }

                        // Means there are no payments pending
                        MainPage = CurrentPaymentRequest == null ? new NavigationPage(new Dashboard()) : new NavigationPage(new BillPayment());

                    }
                }
                else
                {
                    
                    MainPage = new NavigationPage(new SignInPage());
                }
            }
            catch (Exception e)
            {
              
            }
        }
        public static NetworkReport GetCurrentNetworkReport()
        {
            var network = Connectivity.NetworkAccess;
            var profiles = Connectivity.ConnectionProfiles;
            return new NetworkReport { Access = network, Profiles = profiles };
        }
        protected override void OnStart()
        {
            try
            {
                // Handle when your app starts
            }
            catch (Exception e)
            {
            }
            
        }

        private void CurrentOnConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            try
            {
                if(!IsConnected())
                {
                    //Displays a red bar at the bottom to indicate that user has no connection
                    SignInPage.BackupPageDesignerRef.Flyout.IsVisible = true;
                    SignInPage.BackupPageDesignerRef.Flyout.BackgroundColor = Xamarin.Forms.Color.Red;
                }
            }
            catch(Exception ex)
            {
               
            }
        }


        protected override void OnSleep()
        {
            try
            {
                // Handle when your app sleeps
            }
            catch (Exception e)
            {
            }
        }

        protected override void OnResume()
        {
            try
            {
                // Handle when your app resumes

            }
            catch (Exception e)
            {
            }

        }

        public static bool IsConnected()
        {
            var connected = Connectivity.NetworkAccess;
            return connected == NetworkAccess.Internet;
        }

        public class JsonResponse
        {
            public bool Error { get; set; }
            public string Message { get; set; }
            public string ResponseData { get; set; }
        }
    }
}
