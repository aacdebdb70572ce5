using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DarkTheme : ResourceDictionary
    {
        public DarkTheme()
        {
            InitializeComponent();
        }
    }
}
