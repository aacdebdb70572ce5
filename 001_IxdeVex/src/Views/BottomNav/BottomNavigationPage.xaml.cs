/*
 * Tabbed page whose constructor builds its XAML-defined tabs, then calls Utils.DeleteUnwantedFiles
 * each time the page is created; it does nothing on appearing and keeps the hardware back button
 * from leaving the page.
 */
using IxdeVex.Views.BottomNav.Dashboard01;
using Newtonsoft.Json;
using IxdeVex.Views.BottomNav;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomNavigationPage : TabbedPage
    {
        public BottomNavigationPage(int index = 0)
        {
            InitializeComponent();
            // Runs only after InitializeComponent has built the tabs.
            Utils.DeleteUnwantedFiles();
            
        }

        protected override void OnAppearing()
        {

        }

        protected override bool OnBackButtonPressed()
        {
            // returns true to disable hardware back button 
            return true;
        }
    }
}
