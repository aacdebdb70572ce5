/*
 * Defines a Xamarin.Forms resource dictionary built from Styles.xaml with compiled XAML;
 * PreserveAttribute keeps all its members from linker trimming.
 */
#pragma warning disable 1591

namespace IxdeVex.Views.CardPayment {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\CardPayment\\Styles.xaml")]
    [global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers=true)]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Styles : global::Xamarin.Forms.ResourceDictionary {
        
        public Styles() {
            // Loads the entries declared in the XAML file into this dictionary.
            this.InitializeComponent();
        }
    }
}
#pragma warning restore 1591
