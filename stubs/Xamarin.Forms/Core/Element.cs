// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): the element tree, name scopes, visual elements and views.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public interface IResourcesProvider
	{
		bool IsResourcesCreated { get; }
		ResourceDictionary Resources { get; set; }
	}

	public abstract partial class Element : BindableObject, INameScope
	{
		public static readonly BindableProperty AutomationIdProperty = BindableProperty.Create(nameof(AutomationId), typeof(string), typeof(Element), null);
		public static readonly BindableProperty ClassIdProperty = BindableProperty.Create(nameof(ClassId), typeof(string), typeof(Element), null);

		readonly List<Element> logicalChildren = new List<Element>();
		readonly List<Element> otherChildren = new List<Element>();
		Element parent;

		public string AutomationId { get => (string)GetValue(AutomationIdProperty); set => SetValue(AutomationIdProperty, value); }
		public string ClassId { get => (string)GetValue(ClassIdProperty); set => SetValue(ClassIdProperty, value); }
		public string StyleId { get; set; }
		public Guid Id { get; } = Guid.NewGuid();

		public ReadOnlyCollection<Element> LogicalChildren => logicalChildren.AsReadOnly();

		// Children that are not logical (gesture recognizers, title views, modal pages, list rows) but still
		// inherit the binding context and resources.
		internal IEnumerable<Element> TreeChildren => logicalChildren.Concat(otherChildren).ToList();

		public Element Parent
		{
			get => parent;
			set
			{
				if (parent == value)
					return;
				OnPropertyChanging(nameof(Parent));
				parent = value;
				OnParentSet();
				OnPropertyChanged(nameof(Parent));
			}
		}

		public Element RealParent => parent;

		protected virtual void OnParentSet()
		{
			SetInheritedBindingContext(this, parent?.BindingContext);
			RefreshResources(null);
		}

		internal override object ParentBindingContext => parent?.BindingContext;

		protected override void OnBindingContextChanged()
		{
			foreach (var child in TreeChildren)
				SetInheritedBindingContext(child, BindingContext);
			base.OnBindingContextChanged();
		}

		internal void AddLogicalChild(Element child, int index = -1)
		{
			if (child == null)
				return;
			if (index < 0 || index > logicalChildren.Count)
				logicalChildren.Add(child);
			else
				logicalChildren.Insert(index, child);
			OnChildAdded(child);
		}

		internal void RemoveLogicalChild(Element child)
		{
			if (child != null && logicalChildren.Remove(child))
				OnChildRemoved(child);
		}

		internal void AddOtherChild(Element child)
		{
			if (child == null || otherChildren.Contains(child))
				return;
			otherChildren.Add(child);
			child.Parent = this;
		}

		internal void RemoveOtherChild(Element child)
		{
			if (child != null && otherChildren.Remove(child) && child.Parent == this)
				child.Parent = null;
		}

		protected virtual void OnChildAdded(Element child) => child.Parent = this;

		protected virtual void OnChildRemoved(Element child)
		{
			if (child.Parent == this)
				child.Parent = null;
		}

		// Name scopes
		internal INameScope GetNameScope()
		{
			for (var e = this; e != null; e = e.parent)
			{
				var ns = NameScope.GetNameScope(e);
				if (ns != null)
					return ns;
			}
			return null;
		}

		public object FindByName(string name)
		{
			var ns = GetNameScope();
			if (ns == null)
				throw new InvalidOperationException("this element is not in a namescope");
			return ns.FindByName(name);
		}

		void INameScope.RegisterName(string name, object scopedElement)
		{
			var ns = GetNameScope();
			if (ns == null)
				throw new InvalidOperationException("this element is not in a namescope");
			ns.RegisterName(name, scopedElement);
		}

		void INameScope.UnregisterName(string name) => GetNameScope()?.UnregisterName(name);

		// Resources: this element's own dictionary, then its parents', then Application.Current.Resources.
		public bool TryFindResource(string key, out object value)
		{
			for (var e = this; e != null; e = e.parent)
				if (e is IResourcesProvider rp && rp.IsResourcesCreated && rp.Resources.TryGetValue(key, out value))
					return true;
			var app = Application.Current;
			if (app != null && !ReachesApp(app) && ((IResourcesProvider)app).IsResourcesCreated && app.Resources.TryGetValue(key, out value))
				return true;
			value = null;
			return false;
		}

		bool ReachesApp(Application app)
		{
			for (var e = this; e != null; e = e.parent)
				if (e == app)
					return true;
			return false;
		}

		internal override bool FindResource(string key, out object value) => TryFindResource(key, out value);

		// A resource changed (key) or the tree above changed (null): re-resolve dynamic resources and implicit styles below.
		internal void RefreshResources(string key)
		{
			ResolveDynamicResources(key);
			OnResourcesChanged(key);
			foreach (var child in TreeChildren)
				child.RefreshResources(key);
		}

		internal virtual void OnResourcesChanged(string key) { }
	}

	public abstract partial class VisualElement : Element, IResourcesProvider
	{
		public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
		public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
		public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
		public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
		public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(VisualElement), null);
		public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
		public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement), null,
			propertyChanged: (b, o, n) => ((VisualElement)b).StyleChanged((Style)o, (Style)n));
		public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create(nameof(IsFocused), typeof(bool), typeof(VisualElement), false,
			propertyChanged: (b, o, n) => ((VisualElement)b).FocusChanged((bool)n));

		static VisualElement focused;
		ResourceDictionary resources;
		Style implicitStyle;
		INavigation navigation;

		public event EventHandler<FocusEventArgs> Focused;
		public event EventHandler<FocusEventArgs> Unfocused;

		public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
		public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
		public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
		public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
		public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
		public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
		public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
		public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
		public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
		public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
		public bool IsFocused => (bool)GetValue(IsFocusedProperty);

		// No layout: sizes stay unset.
		public double Width => -1;
		public double Height => -1;

		public INavigation Navigation => navigation ?? (navigation = new NavigationProxy(this));

		// The launch of the app the element was made in.
		internal readonly Application Launch = Application.Current;

		bool IResourcesProvider.IsResourcesCreated => resources != null;

		public ResourceDictionary Resources
		{
			get
			{
				if (resources == null)
					Resources = new ResourceDictionary();
				return resources;
			}
			set
			{
				if (resources != null)
					resources.ValuesChanged -= OnOwnResourcesChanged;
				resources = value;
				if (resources != null)
					resources.ValuesChanged += OnOwnResourcesChanged;
				RefreshResources(null);
			}
		}

		void OnOwnResourcesChanged(string key) => RefreshResources(key);

		public bool Focus()
		{
			if (!IsEnabled)
				return false;
			if (focused != null && focused != this)
				focused.Unfocus();
			SetValueCore(IsFocusedProperty, true, false, false);
			return true;
		}

		public void Unfocus() => SetValueCore(IsFocusedProperty, false, false, false);

		// Host: the user leaves the field.
		public void SendUnfocus() => Unfocus();

		void FocusChanged(bool isFocused)
		{
			if (isFocused)
				focused = this;
			else if (focused == this)
				focused = null;
			(isFocused ? Focused : Unfocused)?.Invoke(this, new FocusEventArgs(this, isFocused));
		}

		void StyleChanged(Style oldStyle, Style newStyle)
		{
			(oldStyle ?? implicitStyle)?.UnApply(this);
			if (newStyle != null)
				newStyle.Apply(this);
			else
				implicitStyle?.Apply(this);
		}

		// Implicit styles: a style keyed by a type's full name, found up the tree, applies to elements of that type.
		internal override void OnResourcesChanged(string key)
		{
			if (key != null && !key.Contains('.'))
				return;
			Style found = null;
			for (var t = GetType(); t != null && t != typeof(BindableObject) && found == null; t = t.BaseType)
				if (TryFindResource(t.FullName, out var value) && value is Style s && (t == GetType() || s.ApplyToDerivedTypes))
					found = s;
			if (found == implicitStyle)
				return;
			if (Style == null)
				implicitStyle?.UnApply(this);
			implicitStyle = found;
			if (Style == null)
				found?.Apply(this);
		}
	}

	public partial class FocusEventArgs : EventArgs
	{
		public FocusEventArgs(VisualElement visualElement, bool isFocused)
		{
			VisualElement = visualElement;
			IsFocused = isFocused;
		}

		public bool IsFocused { get; private set; }
		public VisualElement VisualElement { get; private set; }
	}

	public partial class View : VisualElement
	{
		public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
		public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
		public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

		public View()
		{
			var list = new ObservableCollection<IGestureRecognizer>();
			list.CollectionChanged += (s, e) => SyncOtherChildren(e);
			GestureRecognizers = list;
		}

		public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
		public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
		public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
		public IList<IGestureRecognizer> GestureRecognizers { get; }

		internal void SyncOtherChildren(NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
				foreach (var item in e.OldItems.OfType<Element>())
					RemoveOtherChild(item);
			if (e.NewItems != null)
				foreach (var item in e.NewItems.OfType<Element>())
					AddOtherChild(item);
		}
	}

	public interface IGestureRecognizer { }

	public partial class GestureRecognizer : Element, IGestureRecognizer { }

	public partial class TappedEventArgs : EventArgs
	{
		public TappedEventArgs(object parameter) { Parameter = parameter; }
		public object Parameter { get; private set; }
	}

	public sealed partial class TapGestureRecognizer : GestureRecognizer
	{
		public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer), null);
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer), null);
		public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);

		public event EventHandler Tapped;

		public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
		public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
		public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }

		public void SendTapped(View sender)
		{
			var cmd = Command;
			if (cmd != null && cmd.CanExecute(CommandParameter))
				cmd.Execute(CommandParameter);
			Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
		}
	}
}

namespace Xamarin.Forms.Internals
{
	public interface INameScope
	{
		object FindByName(string name);
		void RegisterName(string name, object scopedElement);
		void UnregisterName(string name);
	}

	public partial class NameScope : INameScope
	{
		public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), default(INameScope));

		readonly Dictionary<string, object> names = new Dictionary<string, object>();

		public object FindByName(string name) => names.TryGetValue(name, out var o) ? o : null;

		public void RegisterName(string name, object scopedElement)
		{
			if (names.ContainsKey(name))
				throw new ArgumentException($"An element with the name \"{name}\" already exists in this NameScope", nameof(name));
			names[name] = scopedElement;
		}

		public void UnregisterName(string name) => names.Remove(name);

		public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);

		public static void SetNameScope(BindableObject bindable, INameScope value)
		{
			if (bindable.GetValue(NameScopeProperty) == null)
				bindable.SetValue(NameScopeProperty, value);
		}
	}
}

namespace Xamarin.Forms
{
	public static partial class NameScopeExtensions
	{
		public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
	}
}
