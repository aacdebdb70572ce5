using Xamarin.Forms;

namespace IxdeVex.Controls
{
    public class BorderlessEntry : Entry
    {
    }
}
