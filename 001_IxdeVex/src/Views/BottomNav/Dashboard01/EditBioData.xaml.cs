using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav.Dashboard01
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditBioData : ContentPage
    {
        public EditBioData()
        {
            InitializeComponent();
            BindingContext = App.CurrentUser;
        }
    }
}
