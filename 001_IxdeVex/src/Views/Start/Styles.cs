/*
 * A XAML-backed ResourceDictionary that keeps all its members when linking; its runtime path fills
 * the dictionary from Styles.xaml.
 */
namespace IxdeVex.Views.Start {
	using System.Linq.Expressions;
	using System.Runtime.CompilerServices;
	using global::Xamarin.Forms.Internals;
	using global::Xamarin.Forms.Xaml;
	using global::Xamarin.Forms;

    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\Start\\Styles.xaml")]
    [global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers=true)]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Styles : global::Xamarin.Forms.ResourceDictionary {
    
        /// <summary>
        /// Applies the XAML content to this dictionary instance at runtime.
        /// </summary>
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(Styles));
        }
    }
}
