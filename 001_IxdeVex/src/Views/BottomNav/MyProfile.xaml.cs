/*
 * Code-behind for a Xamarin.Forms page whose content comes from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfile : ContentPage
    {
        public MyProfile()
        {
            // Builds the XAML-declared controls, which must exist before any code uses them.
            InitializeComponent();
        }
    }
}
