/*
 * Defines a resource dictionary linked to Styles.xaml for XAML compilation; creating one runs
 * InitializeComponent, whose body here is empty.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\BottomNav\\Styles.xaml")]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }
    }
}
