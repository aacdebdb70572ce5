/*
 * Popup page that receives a score model and exposes it, along with a tab list, as properties the
 * page binds to itself.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Partials.PopUps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScoreTabOptions : PopupPage
    {
        public ScoreModel Score { get; set; }
        public List<TabListItem> Tabs { get; set; }

        public ScoreTabOptions(ScoreModel model)
        {
            InitializeComponent();

            // With the page as its own binding context, XAML paths such as Score and Tabs resolve
            // against this class.
            BindingContext = this;
            Score = model;
        }

        public void InitPage()
        {

        }

        void list_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {

        }
    }
}
