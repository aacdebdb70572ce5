/*
 * Loads four option lists (music levels, composers, genres, themes) through Utils and fills four
 * pickers with them. It then preselects each picker from the current user's saved personalization.
 * The constructor builds the UI and opens the static SQLite connection, then starts the
 * asynchronous load without awaiting it. Saving gathers the selected Ids into a new model and
 * copies the chosen genre into App.CurrentUser and the first local SignUpModel row. It then sends
 * the update and, on success, opens the settings home page modally.
 */
namespace IxdeVex.Views.Settings {
	using System;
	using System.Reflection;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Runtime.CompilerServices;
	using global::Xamarin.Forms.Internals;
	using global::Xamarin.Forms.Xaml;
	using global::Xamarin.Forms;
	using SQLite;
	using System.Threading.Tasks;
	using System.Net.Http;
	using Newtonsoft.Json;
	using IxdeVex.Views;

    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\Settings\\AppPersonalization.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AppPersonalization : global::Xamarin.Forms.ContentPage {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Picker levelPicker;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Picker genrePicker;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Picker themePicker;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Picker composerPicker;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Button SaveAllBtn;

        /// <summary>
        /// Static, so every instance shares one connection; each new page replaces it with whatever
        /// ISQLiteDb returns.
        /// </summary>
        private static SQLiteAsyncConnection _connection;

        public List<NameValuePair> MusicLevels { get; set; }
        public List<NameValuePair> Composers { get; set; }
        public List<NameValuePair> Genres { get; set; }
        public List<NameValuePair> Theme { get; set; }
        public AppPersonalizationModel Personalization { get; set; }

        public AppPersonalization()
        {
            // Must run before InitPage, because InitPage sets ItemsSource and SelectedItem on the
            // picker fields assigned here.
            InitializeComponent();
            _connection = DependencyService.Get<ISQLiteDb>().GetConnection();
            // InitPage is async void, so the constructor returns before any data arrives, and the
            // caller cannot await or catch what happens inside it.
            InitPage();
        }

        private async void InitPage()
        {
            // When offline, this returns before ShowLoading, so no loading mask is opened and the
            // pickers stay empty.
            if (!App.IsConnected())
            {
                await DisplayAlert("No connection", "No internet connection", "OK");
                return;
            }
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("loading settings, please wait...", Acr.UserDialogs.MaskType.Clear);
            // A fixed one-second pause before the four list requests, which then run one after
            // another.
            await Task.Delay(1000);
            MusicLevels = await Utils.GetMusicLevels();
            Composers = await Utils.GetComposers();
            Genres = await Utils.GetGenreList();
            Theme = await Utils.GetThemes();
            // ToList gives each picker its own list, but it holds the same NameValuePair
            // references. The FirstOrDefault lookups below search the original lists, so the
            // object they find equals an item in the picker's copy.
            levelPicker.ItemsSource = MusicLevels.ToList();
            composerPicker.ItemsSource = Composers.ToList();
            genrePicker.ItemsSource = Genres.ToList();
            themePicker.ItemsSource = Theme.ToList();
            Personalization = await Utils.GetAppPersonalization(App.CurrentUser.UserId);
            // Each saved value preselects only if it is non-null, greater than zero and matches an
            // Id in its list. For example, FavComposer 7 with no composer Id 7 leaves that picker
            // unselected.
            if (Personalization.FavComposer != null)
            {
                if (Personalization.FavComposer > 0)
                {
                    var saveComposer = Composers.FirstOrDefault(x => x.Id == Personalization.FavComposer.Value);
                    if (saveComposer != null)
                    {
                        composerPicker.SelectedItem = saveComposer;
                    }
                }
            }
            if (Personalization.FavStyle != null)
            {
                if (Personalization.FavStyle.Value > 0)
                {
                    var saveStyle = Genres.FirstOrDefault(x => x.Id == Personalization.FavStyle.Value);
                    if (saveStyle != null)
                    {
                        genrePicker.SelectedItem = saveStyle;
                    }
                }
            }
            if (Personalization.FavTheme != null)
            {
                if (Personalization.FavTheme.Value > 0)
                {
                    var saveTheme = Theme.FirstOrDefault(x => x.Id == Personalization.FavTheme.Value);
                    if (saveTheme != null)
                    {
                        themePicker.SelectedItem = saveTheme;
                    }
                }
            }
            if (Personalization.MusicLevelId != null)
            {
                if (Personalization.MusicLevelId.Value > 0)
                {
                    var saveLevel = MusicLevels.FirstOrDefault(x => x.Id == Personalization.MusicLevelId.Value);
                    if (saveLevel != null)
                    {
                        levelPicker.SelectedItem = saveLevel;
                    }
                }
            }
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Attached to SaveAllBtn.Clicked in InitializeComponent.
        /// </summary>
        private async void SaveAllBtn_Clicked(object sender, EventArgs e)
        {
            if (!App.IsConnected())
            {
                await DisplayAlert("Error", "Connection failed", "OK");
                return;
            }

            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("updating settings, please wait...", Acr.UserDialogs.MaskType.Clear);
            await Task.Delay(1000);

            // Only ClientId is set here; the field for any picker with nothing selected is never
            // assigned by this method.
            var update = new AppPersonalizationModel
            {
                ClientId = App.CurrentUser.UserId
            };

            if (composerPicker.SelectedItem != null)
            {
                update.FavComposer = (composerPicker.SelectedItem as NameValuePair).Id;
            }

            if (genrePicker.SelectedItem != null)
            {
                update.FavStyle = (genrePicker.SelectedItem as NameValuePair).Id;
                // Besides the server update, the genre is copied to the in-memory current user and
                // to the local database. The whole SignUpModel table is read through .Result, and
                // only its first row is updated.
                App.CurrentUser.GenreId = update.FavStyle.Value;
                var user = _connection.Table<SignUpModel>().ToListAsync().Result.FirstOrDefault();
                user.GenreId = update.FavStyle.Value;
                await _connection.UpdateAsync(user);
            }

            if (themePicker.SelectedItem != null)
            {
                update.FavTheme = (themePicker.SelectedItem as NameValuePair).Id;
            }

            if (levelPicker.SelectedItem != null)
            {
                update.MusicLevelId = (levelPicker.SelectedItem as NameValuePair).Id;
            }

            // The loading mask is hidden before either alert, whatever the result; Error and
            // Message decide which alert appears.
            var res = await Utils.UpdateAppPersonalization(update);
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();

            if (res.Error)
            {
                await DisplayAlert("Error", res.Message, "OK");
            }
            else
            {
                await DisplayAlert("Success!", "Settings updated", "OK");
                // After success, a new SettingsHome is pushed modally inside a NavigationPage.
                await Navigation.PushModalAsync(new NavigationPage(new SettingsHome()));
            }
        }

        /// <summary>
        /// If a ResourceLoader or XamlFileProvider can supply XAML for this page, loading is handed
        /// to __InitComponentRuntime. Otherwise the page is built in code: a header as title view,
        /// a heading label, four pickers that each display their items' Name, and a Save All button
        /// wired to SaveAllBtn_Clicked.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery { AssemblyName = typeof(AppPersonalization).GetTypeInfo().Assembly.GetName(), ResourcePath = "Views/Settings/AppPersonalization.xaml", Instance = this })) {
                __InitComponentRuntime();
                return;
            }
            if (Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null) {
                __InitComponentRuntime();
                return;
            }
            global::IxdeVex.Views.Partials.header __ref001;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ref001 = new global::IxdeVex.Views.Partials.header(), new global::System.Uri("Views\\Settings\\AppPersonalization.xaml"+";assembly="+"IxdeVex", global::System.UriKind.RelativeOrAbsolute), 10, 10);
            global::Xamarin.Forms.Label __ref002;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ref002 = new global::Xamarin.Forms.Label(), new global::System.Uri("Views\\Settings\\AppPersonalization.xaml"+";assembly="+"IxdeVex", global::System.UriKind.RelativeOrAbsolute), 14, 14);
            global::Xamarin.Forms.Xaml.BindingExtension __ref003;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ref003 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Views\\Settings\\AppPersonalization.xaml"+";assembly="+"IxdeVex", global::System.UriKind.RelativeOrAbsolute), 18, 21);
            global::Xamarin.Forms.Picker __ref004;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ref004 = new global::Xamarin.Forms.Picker(), new global::System.Uri("Views\\Settings\\AppPersonalization.xaml"+";assembly="+"IxdeVex", global::System.UriKind.RelativeOrAbsolute), 15, 14);
            global::Xamarin.Forms.Xaml.BindingExtension __ref005;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ref005 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Views\\Settings\\AppPersonalization.xaml"+";assembly="+"IxdeVex", global::System.UriKind.RelativeOrAbsolute), 25, 21);
            global::Xamarin.Forms.Picker __ref006;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ref006 = new global::Xamarin.Forms.Picker(), new global::System.Uri("Views\\Settings\\AppPersonalization.xaml"+";assembly="+"IxdeVex", global::System.UriKind.RelativeOrAbsolute), 22, 14);
            global::Xamarin.Forms.Xaml.BindingExtension __ref007;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ref007 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Views\\Settings\\AppPersonalization.xaml"+";assembly="+"IxdeVex", global::System.UriKind.RelativeOrAbsolute), 31, 21);
            global::Xamarin.Forms.Picker __ref008;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ref008 = new global::Xamarin.Forms.Picker(), new global::System.Uri("Views\\Settings\\AppPersonalization.xaml"+";assembly="+"IxdeVex", global::System.UriKind.RelativeOrAbsolute), 28, 14);
            global::Xamarin.Forms.Xaml.BindingExtension __ref009;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ref009 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Views\\Settings\\AppPersonalization.xaml"+";assembly="+"IxdeVex", global::System.UriKind.RelativeOrAbsolute), 38, 21);
            global::Xamarin.Forms.Picker __ref010;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ref010 = new global::Xamarin.Forms.Picker(), new global::System.Uri("Views\\Settings\\AppPersonalization.xaml"+";assembly="+"IxdeVex", global::System.UriKind.RelativeOrAbsolute), 35, 14);
            global::Xamarin.Forms.Button __ref011;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ref011 = new global::Xamarin.Forms.Button(), new global::System.Uri("Views\\Settings\\AppPersonalization.xaml"+";assembly="+"IxdeVex", global::System.UriKind.RelativeOrAbsolute), 42, 14);
            global::Xamarin.Forms.StackLayout __ref012;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ref012 = new global::Xamarin.Forms.StackLayout(), new global::System.Uri("Views\\Settings\\AppPersonalization.xaml"+";assembly="+"IxdeVex", global::System.UriKind.RelativeOrAbsolute), 13, 10);
            global::IxdeVex.Views.Settings.AppPersonalization __ref013;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ref013 = this, new global::System.Uri("Views\\Settings\\AppPersonalization.xaml"+";assembly="+"IxdeVex", global::System.UriKind.RelativeOrAbsolute), 2, 2);
            global::Xamarin.Forms.Internals.INameScope __nameScope = NameScope.GetNameScope((global::Xamarin.Forms.BindableObject) __ref013); if (__nameScope == null) {
                __nameScope = new global::Xamarin.Forms.Internals.NameScope();
            }
            global::Xamarin.Forms.Internals.NameScope __nsOrig = __nameScope as global::Xamarin.Forms.Internals.NameScope;
            global::Xamarin.Forms.Internals.NameScope.SetNameScope ((global::Xamarin.Forms.BindableObject)__ref013, (global::Xamarin.Forms.Internals.INameScope)__nsOrig);
            ((global::Xamarin.Forms.Internals.INameScope)__nsOrig).RegisterName ("levelPicker", (global::System.Object)__ref004);
            if (((global::Xamarin.Forms.Element)__ref004).StyleId == null) {
                ((global::Xamarin.Forms.Element)__ref004).StyleId = "levelPicker";
            }
            ((global::Xamarin.Forms.Internals.INameScope)__nsOrig).RegisterName ("genrePicker", (global::System.Object)__ref006);
            if (((global::Xamarin.Forms.Element)__ref006).StyleId == null) {
                ((global::Xamarin.Forms.Element)__ref006).StyleId = "genrePicker";
            }
            ((global::Xamarin.Forms.Internals.INameScope)__nsOrig).RegisterName ("themePicker", (global::System.Object)__ref008);
            if (((global::Xamarin.Forms.Element)__ref008).StyleId == null) {
                ((global::Xamarin.Forms.Element)__ref008).StyleId = "themePicker";
            }
            ((global::Xamarin.Forms.Internals.INameScope)__nsOrig).RegisterName ("composerPicker", (global::System.Object)__ref010);
            if (((global::Xamarin.Forms.Element)__ref010).StyleId == null) {
                ((global::Xamarin.Forms.Element)__ref010).StyleId = "composerPicker";
            }
            ((global::Xamarin.Forms.Internals.INameScope)__nsOrig).RegisterName ("SaveAllBtn", (global::System.Object)__ref011);
            if (((global::Xamarin.Forms.Element)__ref011).StyleId == null) {
                ((global::Xamarin.Forms.Element)__ref011).StyleId = "SaveAllBtn";
            }
            this.levelPicker = __ref004;
            this.genrePicker = __ref006;
            this.themePicker = __ref008;
            this.composerPicker = __ref010;
            this.SaveAllBtn = __ref011;
            __ref013.SetValue (global::Xamarin.Forms.Page.PaddingProperty, new global::Xamarin.Forms.Thickness(10.0));
            __ref013.SetValue (global::Xamarin.Forms.NavigationPage.TitleViewProperty, __ref001);
            __ref002.SetValue (global::Xamarin.Forms.Label.TextProperty, "Personalize the App");
            global::Xamarin.Forms.Label __ref014 = __ref002;
            global::Xamarin.Forms.BindableProperty __ref015 = global::Xamarin.Forms.Label.FontSizeProperty;
            global::Xamarin.Forms.FontSizeConverter __ref016 = new global::Xamarin.Forms.FontSizeConverter();
            global::System.String __ref017 = "Medium";
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __intvar001 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __ref018 = __intvar001;
            global::System.Type __ref019 = typeof (global::Xamarin.Forms.Xaml.IProvideValueTarget);
            global::System.Object[] __intarr001 = new global::System.Object[ unchecked (0 + 3)];
            __intarr001[0] = __ref002;
            __intarr001[1] = __ref012;
            __intarr001[2] = __ref013;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __ref020 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(__intarr001, (global::System.Object)global::Xamarin.Forms.Label.FontSizeProperty, (global::Xamarin.Forms.Internals.INameScope)__nsOrig);
            global::System.Object __ref021 = __ref020;
            __ref018.Add(__ref019, __ref020);
            __intvar001.Add (typeof (global::Xamarin.Forms.Xaml.IReferenceProvider), __ref021);
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __ref022 = __intvar001;
            System.Type __ref023 = typeof (global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver __ref024 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __ref024.Add ("", "http://xamarin.com/schemas/2014/forms");
            __ref024.Add ("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __ref024.Add ("d", "http://xamarin.com/schemas/2014/forms/design");
            __ref024.Add ("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            __ref024.Add ("partials", "clr-namespace:IxdeVex.Views.Partials");
            __ref022.Add(__ref023, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__ref024, typeof(AppPersonalization).GetTypeInfo().Assembly));
            __intvar001.Add (typeof (global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(14, 47)));
            __ref014.SetValue (__ref015, ((global::Xamarin.Forms.IExtendedTypeConverter) __ref016).ConvertFromInvariantString(__ref017, __intvar001));
            __ref002.SetValue (global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            __ref012.Children.Add (__ref002);
            __ref004.SetValue (global::Xamarin.Forms.Picker.TitleProperty, "Level in music");
            __ref003.Path = "Name";
            global::Xamarin.Forms.BindingBase __ref025 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__ref003).ProvideValue(null);
            __ref004.ItemDisplayBinding = __ref025;
            __ref004.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.96078431606292725, 0.96078431606292725, 0.96078431606292725, 1.0));
            __ref012.Children.Add (__ref004);
            __ref006.SetValue (global::Xamarin.Forms.Picker.TitleProperty, "Favorite style or genre");
            __ref005.Path = "Name";
            global::Xamarin.Forms.BindingBase __ref026 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__ref005).ProvideValue(null);
            __ref006.ItemDisplayBinding = __ref026;
            __ref006.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.96078431606292725, 0.96078431606292725, 0.96078431606292725, 1.0));
            __ref012.Children.Add (__ref006);
            __ref008.SetValue (global::Xamarin.Forms.Picker.TitleProperty, "Preferred Theme");
            __ref007.Path = "Name";
            global::Xamarin.Forms.BindingBase __ref027 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__ref007).ProvideValue(null);
            __ref008.ItemDisplayBinding = __ref027;
            __ref008.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.96078431606292725, 0.96078431606292725, 0.96078431606292725, 1.0));
            __ref012.Children.Add (__ref008);
            __ref010.SetValue (global::Xamarin.Forms.Picker.TitleProperty, "Favorite composer");
            __ref009.Path = "Name";
            global::Xamarin.Forms.BindingBase __ref028 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__ref009).ProvideValue(null);
            __ref010.ItemDisplayBinding = __ref028;
            __ref010.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.96078431606292725, 0.96078431606292725, 0.96078431606292725, 1.0));
            __ref012.Children.Add (__ref010);
            __ref011.Clicked += new global::System.EventHandler(__ref013.SaveAllBtn_Clicked);
            __ref011.SetValue (global::Xamarin.Forms.Button.TextProperty, "Save All");
            __ref011.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.929411768913269, 0.27450981736183167, 0.48627451062202454, 1.0));
            __ref011.SetValue(global::Xamarin.Forms.Button.TextColorProperty, global::Xamarin.Forms.Color.White);
            __ref012.Children.Add (__ref011);
            __ref013.SetValue (global::Xamarin.Forms.ContentPage.ContentProperty, __ref012);
        }

        /// <summary>
        /// Loads the XAML, then looks up each control by name. The strings must match the names
        /// declared in the XAML, or the matching field is left null.
        /// </summary>
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(AppPersonalization));
            levelPicker = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Picker>(this, "levelPicker");
            genrePicker = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Picker>(this, "genrePicker");
            themePicker = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Picker>(this, "themePicker");
            composerPicker = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Picker>(this, "composerPicker");
            SaveAllBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "SaveAllBtn");
        }
    }
}
