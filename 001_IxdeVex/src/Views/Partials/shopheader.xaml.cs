/*
 * Header layout that builds its XAML controls, then checks the app-wide shop request for no error
 * and approval.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Partials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class shopheader : StackLayout
    {
        public shopheader()
        {
            InitializeComponent();

            if (!App.ClientShopRequest.Error && App.ClientShopRequest.IsApproved)
            {

            }
        }
    }
}
