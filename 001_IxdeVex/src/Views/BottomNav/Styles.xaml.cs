using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            InitializeComponent();
        }
    }
}
