// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): pages, navigation, page life cycle and dialogs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public interface IPageContainer<out T> where T : Page
	{
		T CurrentPage { get; }
	}

	public interface INavigation
	{
		IReadOnlyList<Page> ModalStack { get; }
		IReadOnlyList<Page> NavigationStack { get; }
		void InsertPageBefore(Page page, Page before);
		Task<Page> PopAsync();
		Task<Page> PopAsync(bool animated);
		Task<Page> PopModalAsync();
		Task<Page> PopModalAsync(bool animated);
		Task PopToRootAsync();
		Task PopToRootAsync(bool animated);
		Task PushAsync(Page page);
		Task PushAsync(Page page, bool animated);
		Task PushModalAsync(Page page);
		Task PushModalAsync(Page page, bool animated);
		void RemovePage(Page page);
	}

	// Navigation of any visual element: the modal stack is the application's; the navigation stack is the
	// nearest NavigationPage's at or above the element's page.
	public partial class NavigationProxy : INavigation
	{
		readonly VisualElement owner;

		public NavigationProxy(VisualElement owner) { this.owner = owner; }

		// The application the page belongs to, else the one it was made in (a page of an earlier launch navigates in
		// that launch, not the current one, even once its launch has let it go), else the current one.
		Application App
		{
			get
			{
				for (Element e = owner; e != null; e = e.Parent)
					if (e is Application app)
						return app;
				return owner.Launch ?? Application.Current ?? throw new InvalidOperationException("There is no Application.Current to navigate in.");
			}
		}

		NavigationPage NavPage
		{
			get
			{
				for (Element e = owner; e != null; e = e.Parent)
					if (e is NavigationPage np)
						return np;
				return null;
			}
		}

		NavigationPage RequireNavPage => NavPage ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

		public IReadOnlyList<Page> ModalStack => App.ModalPages.ToList();
		public IReadOnlyList<Page> NavigationStack => NavPage?.Stack.ToList() ?? new List<Page>();
		public void InsertPageBefore(Page page, Page before) => RequireNavPage.InsertPageBefore(page, before);
		public Task<Page> PopAsync() => RequireNavPage.PopAsync();
		public Task<Page> PopAsync(bool animated) => PopAsync();
		public Task<Page> PopModalAsync() => App.PopModal();
		public Task<Page> PopModalAsync(bool animated) => PopModalAsync();
		public Task PopToRootAsync() => RequireNavPage.PopToRootAsync();
		public Task PopToRootAsync(bool animated) => PopToRootAsync();
		public Task PushAsync(Page page) => RequireNavPage.PushAsync(page);
		public Task PushAsync(Page page, bool animated) => PushAsync(page);
		public Task PushModalAsync(Page page) => App.PushModal(page);
		public Task PushModalAsync(Page page, bool animated) => PushModalAsync(page);
		public void RemovePage(Page page) => RequireNavPage.RemovePage(page);
	}

	public partial class Page : VisualElement
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);
		public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page), null);
		public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(Page), null);
		public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));

		bool hasAppeared;

		public event EventHandler Appearing;
		public event EventHandler Disappearing;

		public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
		public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
		public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }
		public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
		internal bool HasAppeared => hasAppeared;

		protected virtual void OnAppearing() { }
		protected virtual void OnDisappearing() { }

		public void SendAppearing()
		{
			if (hasAppeared)
				return;
			hasAppeared = true;
			OnAppearing();
			Appearing?.Invoke(this, EventArgs.Empty);
			(this as IPageContainer<Page>)?.CurrentPage?.SendAppearing();
		}

		public void SendDisappearing()
		{
			if (!hasAppeared)
				return;
			(this as IPageContainer<Page>)?.CurrentPage?.SendDisappearing();
			hasAppeared = false;
			OnDisappearing();
			Disappearing?.Invoke(this, EventArgs.Empty);
		}

		public bool SendBackButtonPressed() => OnBackButtonPressed();

		// A modal page pops itself on back; the main page lets the system close the app (false).
		protected virtual bool OnBackButtonPressed()
		{
			var app = RealParent as Application;
			if (app == null || this == app.MainPage || !app.ModalPages.Contains(this))
				return false;
			_ = Navigation.PopModalAsync();
			return true;
		}

		public Task DisplayAlert(string title, string message, string cancel)
			=> DeviceHost.Ask(new HostPrompt { Kind = PromptKind.Alert, Title = title, Message = message, Choices = new[] { cancel } });

		public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
		{
			var answer = await DeviceHost.Ask(new HostPrompt { Kind = PromptKind.Alert, Title = title, Message = message, Choices = new[] { accept, cancel } });
			return answer != null && answer == accept;
		}

		public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
		{
			var choices = new List<string>();
			if (cancel != null)
				choices.Add(cancel);
			if (destruction != null)
				choices.Add(destruction);
			choices.AddRange(buttons ?? new string[0]);
			return DeviceHost.Ask(new HostPrompt { Kind = PromptKind.ActionSheet, Title = title, Choices = choices.ToArray() });
		}

		public Task<string> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel", string placeholder = null, int maxLength = -1,
			Keyboard keyboard = default(Keyboard), string initialValue = "")
			=> DeviceHost.Ask(new HostPrompt
			{
				Kind = PromptKind.Prompt, Title = title, Message = message, Choices = new[] { accept, cancel },
				Placeholder = placeholder, MaxLength = maxLength, InitialValue = initialValue,
			});
	}

	[ContentProperty(nameof(Content))]
	public partial class ContentPage : Page
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
			propertyChanged: (b, o, n) =>
			{
				((Element)b).RemoveLogicalChild((Element)o);
				((Element)b).AddLogicalChild((Element)n);
			});

		public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
	}

	public partial class NavigationPage : Page, IPageContainer<Page>
	{
		public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(Page), true);
		public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
		public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(Page), null);
		public static readonly BindableProperty TitleIconImageSourceProperty = BindableProperty.CreateAttached("TitleIconImageSource", typeof(ImageSource), typeof(NavigationPage), null);
		public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null,
			propertyChanged: (b, o, n) =>
			{
				if (b is Element e)
				{
					e.RemoveOtherChild((Element)o);
					e.AddOtherChild((Element)n);
				}
			});
		public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
		public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);

		internal readonly List<Page> Stack = new List<Page>();

		public NavigationPage() { }

		public NavigationPage(Page root)
		{
			Stack.Add(root);
			AddLogicalChild(root);
		}

		public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
		public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
		public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
		public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
		public static string GetBackButtonTitle(BindableObject page) => (string)page.GetValue(BackButtonTitleProperty);
		public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);
		public static View GetTitleView(BindableObject bindable) => (View)bindable.GetValue(TitleViewProperty);
		public static void SetTitleView(BindableObject bindable, View value) => bindable.SetValue(TitleViewProperty, value);
		public static ImageSource GetTitleIconImageSource(BindableObject bindable) => (ImageSource)bindable.GetValue(TitleIconImageSourceProperty);
		public static void SetTitleIconImageSource(BindableObject bindable, ImageSource value) => bindable.SetValue(TitleIconImageSourceProperty, value);

		public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
		public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
		public Page CurrentPage => Stack.Count > 0 ? Stack[Stack.Count - 1] : null;
		public Page RootPage => Stack.Count > 0 ? Stack[0] : null;
		public int StackDepth => Stack.Count;

		public Task PushAsync(Page page) => PushAsync(page, true);

		public Task PushAsync(Page page, bool animated)
		{
			var appeared = HasAppeared;
			if (appeared)
				CurrentPage?.SendDisappearing();
			Stack.Add(page);
			AddLogicalChild(page);
			OnPropertyChanged(nameof(CurrentPage));
			if (appeared)
				page.SendAppearing();
			return Task.CompletedTask;
		}

		public Task<Page> PopAsync() => PopAsync(true);

		public Task<Page> PopAsync(bool animated)
		{
			if (Stack.Count <= 1)
				return Task.FromResult<Page>(null);
			var page = CurrentPage;
			var appeared = HasAppeared;
			if (appeared)
				page.SendDisappearing();
			Stack.RemoveAt(Stack.Count - 1);
			RemoveLogicalChild(page);
			OnPropertyChanged(nameof(CurrentPage));
			if (appeared)
				CurrentPage.SendAppearing();
			return Task.FromResult(page);
		}

		public Task PopToRootAsync() => PopToRootAsync(true);

		public async Task PopToRootAsync(bool animated)
		{
			while (Stack.Count > 1)
				await PopAsync();
		}

		internal void InsertPageBefore(Page page, Page before)
		{
			Stack.Insert(Stack.IndexOf(before), page);
			AddLogicalChild(page);
		}

		internal void RemovePage(Page page)
		{
			if (page == CurrentPage)
			{
				_ = PopAsync();
				return;
			}
			Stack.Remove(page);
			RemoveLogicalChild(page);
		}

		protected override bool OnBackButtonPressed()
		{
			if (CurrentPage != null && CurrentPage.SendBackButtonPressed())
				return true;
			if (StackDepth > 1)
			{
				_ = PopAsync();
				return true;
			}
			return base.OnBackButtonPressed();
		}
	}

	public abstract partial class MultiPage<T> : Page, IPageContainer<T> where T : Page
	{
		readonly ObservableCollection<T> children = new ObservableCollection<T>();
		T current;

		protected MultiPage()
		{
			children.CollectionChanged += (s, e) =>
			{
				if (e.OldItems != null)
					foreach (T page in e.OldItems)
						RemoveLogicalChild(page);
				if (e.NewItems != null)
					foreach (T page in e.NewItems)
						AddLogicalChild(page);
				if (current == null || !children.Contains(current))
					CurrentPage = children.FirstOrDefault();
			};
		}

		public IList<T> Children => children;

		public T CurrentPage
		{
			get => current;
			set
			{
				if (current == value)
					return;
				var appeared = HasAppeared;
				if (appeared)
					current?.SendDisappearing();
				OnPropertyChanging();
				current = value;
				OnPropertyChanged();
				if (appeared)
					value?.SendAppearing();
			}
		}

		protected override bool OnBackButtonPressed()
		{
			if (CurrentPage != null && CurrentPage.SendBackButtonPressed())
				return true;
			return base.OnBackButtonPressed();
		}
	}

	[ContentProperty(nameof(Children))]
	public partial class TabbedPage : MultiPage<Page>
	{
		public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(TabbedPage), Color.Default);
		public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(TabbedPage), Color.Default);
		public static readonly BindableProperty SelectedTabColorProperty = BindableProperty.Create(nameof(SelectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);
		public static readonly BindableProperty UnselectedTabColorProperty = BindableProperty.Create(nameof(UnselectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);

		public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
		public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
		public Color SelectedTabColor { get => (Color)GetValue(SelectedTabColorProperty); set => SetValue(SelectedTabColorProperty, value); }
		public Color UnselectedTabColor { get => (Color)GetValue(UnselectedTabColorProperty); set => SetValue(UnselectedTabColorProperty, value); }
	}
}
