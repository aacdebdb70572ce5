/*
 * Builds a Xamarin.Forms resource dictionary from its compiled XAML markup when constructed, so
 * views in the change-PIN settings area can share its resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Settings.ChangePin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\Settings\\ChangePin\\Styles.xaml")]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            InitializeComponent();
        }

        private void __InitComponentRuntime()
        {
            // Parses the XAML tied to this type and fills this dictionary with its entries.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(Styles));
        }
    }
}
