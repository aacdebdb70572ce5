/*
 * Code-behind for a XAML page that adds nothing beyond loading its compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Partials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfPartial : ContentPage
    {
        public PdfPartial()
        {
            InitializeComponent ();
        }
    }
}
