// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): resource dictionaries, styles, setters and the application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public partial class ResourceDictionary : IDictionary<string, object>
	{
		// Hook for the XAML loader: loads the dictionary a Source URI names. Arguments: the URI, the dictionary
		// whose Source is set, and the type whose XAML sets it (null when set from code). Returns the loaded dictionary.
		public static Func<Uri, ResourceDictionary, Type, ResourceDictionary> SourceResolver;

		readonly Dictionary<string, object> inner = new Dictionary<string, object>();
		readonly ObservableCollection<ResourceDictionary> merged = new ObservableCollection<ResourceDictionary>();
		ResourceDictionary fromSource;
		Uri source;

		// Raised with the key whose value changed, or null when many may have changed (merged dictionaries).
		internal event Action<string> ValuesChanged;

		public ResourceDictionary()
		{
			merged.CollectionChanged += (s, e) =>
			{
				if (e.OldItems != null)
					foreach (ResourceDictionary rd in e.OldItems)
						rd.ValuesChanged -= Forward;
				if (e.NewItems != null)
					foreach (ResourceDictionary rd in e.NewItems)
						rd.ValuesChanged += Forward;
				ValuesChanged?.Invoke(null);
			};
		}

		void Forward(string key) => ValuesChanged?.Invoke(key);

		public ICollection<ResourceDictionary> MergedDictionaries => merged;

		public Type MergedWith { get; set; }

		public Uri Source
		{
			get => source;
			set => SetSource(value, null);
		}

		public void SetAndLoadSource(Uri value, string resourcePath, Assembly assembly, System.Xml.IXmlLineInfo lineInfo) => SetSource(value, null);

		// Sets Source and loads it through SourceResolver; rootType = the type whose XAML names the source.
		public void SetSource(Uri value, Type rootType)
		{
			source = value;
			if (fromSource != null)
				fromSource.ValuesChanged -= Forward;
			fromSource = value == null ? null : SourceResolver?.Invoke(value, this, rootType);
			if (fromSource != null)
				fromSource.ValuesChanged += Forward;
			ValuesChanged?.Invoke(null);
		}

		public object this[string index]
		{
			get
			{
				if (TryGetValue(index, out var value))
					return value;
				throw new KeyNotFoundException($"The resource '{index}' is not present in the dictionary.");
			}
			set
			{
				inner[index] = value;
				ValuesChanged?.Invoke(index);
			}
		}

		public void Add(string key, object value)
		{
			if (inner.ContainsKey(key))
				throw new ArgumentException($"A resource with the key '{key}' is already present in the ResourceDictionary.");
			inner.Add(key, value);
			ValuesChanged?.Invoke(key);
		}

		// Implicit style: keyed by the target type's full name.
		public void Add(Style style)
		{
			if (string.IsNullOrEmpty(style.Class))
				Add(style.TargetType.FullName, style);
			else
				Add(Style.StyleClassPrefix + style.Class, style);
		}

		public void Add(ResourceDictionary mergedResourceDictionary) => MergedDictionaries.Add(mergedResourceDictionary);

		public bool TryGetValue(string key, out object value)
		{
			if (inner.TryGetValue(key, out value))
				return true;
			if (fromSource != null && fromSource.TryGetValue(key, out value))
				return true;
			for (var i = merged.Count - 1; i >= 0; i--)
				if (merged[i].TryGetValue(key, out value))
					return true;
			value = null;
			return false;
		}

		public bool ContainsKey(string key) => inner.ContainsKey(key);

		public bool Remove(string key)
		{
			var removed = inner.Remove(key);
			if (removed)
				ValuesChanged?.Invoke(key);
			return removed;
		}

		public void Clear()
		{
			inner.Clear();
			ValuesChanged?.Invoke(null);
		}

		public int Count => inner.Count;
		public ICollection<string> Keys => inner.Keys;
		public ICollection<object> Values => inner.Values;
		bool ICollection<KeyValuePair<string, object>>.IsReadOnly => false;
		void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
		bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)inner).Contains(item);
		void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)inner).CopyTo(array, arrayIndex);
		bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) => Remove(item.Key);
		public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => inner.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	[ContentProperty(nameof(Setters))]
	public sealed partial class Style
	{
		internal const string StyleClassPrefix = "Xamarin.Forms.StyleClass.";

		public Style(Type targetType) { TargetType = targetType; }

		public Type TargetType { get; }
		public Style BasedOn { get; set; }
		public string BaseResourceKey { get; set; }
		public bool ApplyToDerivedTypes { get; set; }
		public bool CanCascade { get; set; }
		public string Class { get; set; }
		public IList<Setter> Setters { get; } = new List<Setter>();

		internal void Apply(BindableObject target)
		{
			BasedOn?.Apply(target);
			foreach (var setter in Setters)
				setter.Apply(target, true);
		}

		internal void UnApply(BindableObject target)
		{
			for (var style = this; style != null; style = style.BasedOn)
				foreach (var setter in style.Setters)
				{
					var slot = target.GetSlot(setter.Property, false);
					if (slot != null && slot.FromStyle)
					{
						slot.DynamicKey = null;
						target.ClearValue(setter.Property);
					}
				}
		}
	}

	[ContentProperty(nameof(Value))]
	public sealed partial class Setter
	{
		public BindableProperty Property { get; set; }
		public object Value { get; set; }
		public string TargetName { get; set; }

		internal void Apply(BindableObject target, bool fromStyle)
		{
			if (Value is DynamicResource dr)
				target.SetDynamicResource(Property, dr.Key, fromStyle);
			else if (Value is BindingBase binding)
				target.SetBinding(Property, binding);
			else
				target.SetValueCore(Property, Value, false, fromStyle);
		}
	}

	public partial class Application : Element, IResourcesProvider
	{
		static Application current;
		static readonly List<WeakReference<BindableObject>> dynamicOutside = new List<WeakReference<BindableObject>>();
		internal readonly List<Page> ModalPages = new List<Page>();
		ResourceDictionary resources;
		Page mainPage;

		public Application() { current = this; }

		public static Application Current
		{
			get => current;
			set => current = value;
		}

		public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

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
					resources.ValuesChanged -= OnResourcesValuesChanged;
				resources = value;
				if (resources != null)
					resources.ValuesChanged += OnResourcesValuesChanged;
				OnResourcesValuesChanged(null);
			}
		}

		void OnResourcesValuesChanged(string key)
		{
			RefreshResources(key);
			lock (dynamicOutside)
			{
				dynamicOutside.RemoveAll(w => !w.TryGetTarget(out _));
				foreach (var w in dynamicOutside.ToList())
					if (w.TryGetTarget(out var b))
						b.ResolveDynamicResources(key);
			}
		}

		// Bindable objects outside the element tree (brush stops in styles) follow the application's resources.
		internal static void TrackDynamic(BindableObject bindable)
		{
			lock (dynamicOutside)
				if (!dynamicOutside.Any(w => w.TryGetTarget(out var b) && b == bindable))
					dynamicOutside.Add(new WeakReference<BindableObject>(bindable));
		}

		// Android: setting MainPage starts a new platform; the modal stack goes with the old one.
		public Page MainPage
		{
			get => mainPage;
			set
			{
				if (mainPage == value)
					return;
				OnPropertyChanging();
				var top = ModalPages.Count > 0 ? ModalPages[ModalPages.Count - 1] : mainPage;
				top?.SendDisappearing();
				foreach (var modal in ModalPages)
					RemoveOtherChild(modal);
				ModalPages.Clear();
				if (mainPage != null)
					RemoveLogicalChild(mainPage);
				mainPage = value;
				if (value != null)
					AddLogicalChild(value);
				OnPropertyChanged();
				value?.SendAppearing();
			}
		}

		// The page the user sees: the last modal page, else MainPage, inside NavigationPage / TabbedPage.
		public Page TopPage
		{
			get
			{
				var page = ModalPages.Count > 0 ? ModalPages[ModalPages.Count - 1] : mainPage;
				while (page is IPageContainer<Page> container && container.CurrentPage != null)
					page = container.CurrentPage;
				return page;
			}
		}

		internal Task PushModal(Page page)
		{
			var top = ModalPages.Count > 0 ? ModalPages[ModalPages.Count - 1] : mainPage;
			top?.SendDisappearing();
			ModalPages.Add(page);
			AddOtherChild(page);
			page.SendAppearing();
			return Task.CompletedTask;
		}

		internal Task<Page> PopModal()
		{
			if (ModalPages.Count == 0)
				return Task.FromException<Page>(new InvalidOperationException("Can't pop modal without any modals pushed"));
			var page = ModalPages[ModalPages.Count - 1];
			page.SendDisappearing();
			ModalPages.RemoveAt(ModalPages.Count - 1);
			RemoveOtherChild(page);
			(ModalPages.Count > 0 ? ModalPages[ModalPages.Count - 1] : mainPage)?.SendAppearing();
			return Task.FromResult(page);
		}

		protected virtual void OnStart() { }
		protected virtual void OnSleep() { }
		protected virtual void OnResume() { }

		public void SendStart() => OnStart();
		public void SendSleep() => OnSleep();
		public void SendResume() => OnResume();
	}
}
