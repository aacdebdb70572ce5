/*
 * Loads a style resource dictionary from compiled XAML, and its members are kept from linker
 * trimming.
 */
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.ErrorAndEmpty
{
	[global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers=true)]
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class Styles : global::Xamarin.Forms.ResourceDictionary
	{	
		public Styles ()
		{
			// Fills the dictionary from its paired XAML; skipping this call leaves it empty.
			InitializeComponent ();
		}
	}
}
