using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberApp.Views.SignUpSimple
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
    }
}
