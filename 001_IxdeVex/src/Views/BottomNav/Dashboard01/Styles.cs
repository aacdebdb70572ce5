using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav.Dashboard01
{
    [XamlFilePath("Views\\BottomNav\\Dashboard01\\Styles.xaml")]
    public class Styles : ResourceDictionary
    {
    }
}
