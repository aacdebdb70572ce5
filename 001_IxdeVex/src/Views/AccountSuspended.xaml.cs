/*
 * Xamarin.Forms page whose content comes from its build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountSuspended : ContentPage
    {
        public AccountSuspended()
        {
            // Builds the XAML-declared controls; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
