// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): templates, cells, ListView and CarouselView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
	public partial class ElementTemplate
	{
		internal ElementTemplate() { }
		internal ElementTemplate(Type type) : this(() => Activator.CreateInstance(type)) { }
		internal ElementTemplate(Func<object> loadTemplate) { LoadTemplate = loadTemplate; }

		public Func<object> LoadTemplate { get; set; }

		public object CreateContent()
		{
			if (LoadTemplate == null)
				throw new InvalidOperationException("LoadTemplate should not be null");
			return LoadTemplate();
		}
	}

	public partial class DataTemplate : ElementTemplate
	{
		readonly Dictionary<BindableProperty, BindingBase> bindings = new Dictionary<BindableProperty, BindingBase>();
		readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();

		public DataTemplate() { }
		public DataTemplate(Type type) : base(type) { }
		public DataTemplate(Func<object> loadTemplate) : base(loadTemplate) { }

		public IDictionary<BindableProperty, BindingBase> Bindings => bindings;
		public IDictionary<BindableProperty, object> Values => values;

		public void SetBinding(BindableProperty property, BindingBase binding) => bindings[property] = binding;
		public void SetValue(BindableProperty property, object value) => values[property] = value;

		// The content for one item: Values and Bindings applied, BindingContext = the item.
		internal object CreateFor(object item)
		{
			var content = CreateContent();
			if (content is BindableObject bindable)
			{
				foreach (var pair in values)
					bindable.SetValue(pair.Key, pair.Value);
				foreach (var pair in bindings)
					bindable.SetBinding(pair.Key, pair.Value);
				bindable.BindingContext = item;
			}
			return content;
		}

	}

	public abstract partial class Cell : Element
	{
		public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(Cell), true);

		public event EventHandler Tapped;

		public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
		public double Height { get; set; } = -1;

		protected virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);

		public void SendTapped() => OnTapped();
	}

	[ContentProperty(nameof(View))]
	public partial class ViewCell : Cell
	{
		View view;

		public View View
		{
			get => view;
			set
			{
				if (view == value)
					return;
				OnPropertyChanging();
				RemoveLogicalChild(view);
				view = value;
				AddLogicalChild(view);
				OnPropertyChanged();
			}
		}
	}

	public partial class ItemTappedEventArgs : EventArgs
	{
		public ItemTappedEventArgs(object group, object item, int itemIndex)
		{
			Group = group;
			Item = item;
			ItemIndex = itemIndex;
		}

		public object Group { get; private set; }
		public object Item { get; private set; }
		public int ItemIndex { get; private set; }
	}

	public partial class SelectedItemChangedEventArgs : EventArgs
	{
		public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex)
		{
			SelectedItem = selectedItem;
			SelectedItemIndex = selectedItemIndex;
		}

		public object SelectedItem { get; private set; }
		public int SelectedItemIndex { get; private set; }
	}

	public enum ListViewSelectionMode { None, Single }

	// Makes one row per item through the template, and remakes them when the items change.
	internal sealed class RowMaker<TRow> where TRow : Element
	{
		readonly Element owner;
		readonly Func<object, TRow> make;
		readonly List<TRow> rows = new List<TRow>();
		INotifyCollectionChanged watched;

		public RowMaker(Element owner, Func<object, TRow> make)
		{
			this.owner = owner;
			this.make = make;
		}

		public IReadOnlyList<TRow> Rows => rows;
		public List<object> Items { get; } = new List<object>();

		public void Reset(IEnumerable source)
		{
			if (watched != null)
				watched.CollectionChanged -= OnCollectionChanged;
			watched = source as INotifyCollectionChanged;
			if (watched != null)
				watched.CollectionChanged += OnCollectionChanged;
			Rebuild(source);
		}

		void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild((IEnumerable)sender);

		public void Rebuild(IEnumerable source)
		{
			foreach (var row in rows)
				owner.RemoveOtherChild(row);
			rows.Clear();
			Items.Clear();
			if (source == null)
				return;
			foreach (var item in source)
			{
				Items.Add(item);
				var row = make(item);
				rows.Add(row);
				owner.AddOtherChild(row);
			}
		}
	}

	public abstract partial class ItemsView<TVisual> : View where TVisual : BindableObject
	{
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView<TVisual>), null,
			propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).RowsChanged());
		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView<TVisual>), null,
			propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).RowsChanged());

		public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

		internal virtual void RowsChanged() { }
	}

	public partial class ListView : ItemsView<Cell>
	{
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
			propertyChanged: (b, o, n) => ((ListView)b).SelectedChanged(n));
		public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);
		public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
		public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(ListView), false);
		public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
		public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView), Color.Default);
		public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ListView), ScrollBarVisibility.Default);

		readonly RowMaker<Cell> rows;

		public ListView()
		{
			rows = new RowMaker<Cell>(this, MakeCell);
		}

		public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
		public event EventHandler<ItemTappedEventArgs> ItemTapped;
		public event EventHandler Refreshing;

		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
		public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
		public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
		public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
		public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
		public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
		public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }

		// One cell per item, made through ItemTemplate with the item as BindingContext (what the host prints).
		public IReadOnlyList<Cell> Rows => rows.Rows;

		internal override void RowsChanged() => rows.Reset(ItemsSource);

		Cell MakeCell(object item)
		{
			var template = ItemTemplate;
			if (template == null)
				return new ViewCell { View = new Label { Text = item?.ToString() }, BindingContext = item };
			var content = template.CreateFor(item);
			return content as Cell ?? throw new InvalidOperationException("ListView.ItemTemplate must make a Cell; it made " + content?.GetType());
		}

		void SelectedChanged(object item)
		{
			var index = item == null ? -1 : rows.Items.IndexOf(item);
			ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, index));
		}

		// The user taps row `index`: selection (ItemSelected), the cell's Tapped, then ItemTapped.
		public void NotifyRowTapped(int index)
		{
			var cell = rows.Rows[index];
			var item = rows.Items[index];
			if (!cell.IsEnabled)
				return;
			if (SelectionMode != ListViewSelectionMode.None)
				SelectedItem = item;
			cell.SendTapped();
			ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
		}

		public void BeginRefresh()
		{
			if (IsRefreshing)
				return;
			SetValue(IsRefreshingProperty, true);
			Refreshing?.Invoke(this, EventArgs.Empty);
		}

		public void EndRefresh() => SetValue(IsRefreshingProperty, false);
	}

	// CarouselView: one View per item through ItemTemplate.
	public abstract partial class ItemsView : View
	{
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView), null,
			propertyChanged: (b, o, n) => ((ItemsView)b).RowsChanged());
		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView), null,
			propertyChanged: (b, o, n) => ((ItemsView)b).RowsChanged());

		readonly RowMaker<View> rows;

		protected ItemsView()
		{
			rows = new RowMaker<View>(this, MakeView);
		}

		public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

		public IReadOnlyList<View> Rows => rows.Rows;
		internal IList<object> Items => rows.Items;

		void RowsChanged()
		{
			rows.Reset(ItemsSource);
			OnRowsChanged();
		}

		internal virtual void OnRowsChanged() { }

		View MakeView(object item)
		{
			var template = ItemTemplate;
			if (template == null)
				return new Label { Text = item?.ToString(), BindingContext = item };
			var content = template.CreateFor(item);
			return content as View ?? (content as ViewCell)?.View ?? throw new InvalidOperationException("ItemTemplate must make a View; it made " + content?.GetType());
		}
	}

	public partial class CarouselView : ItemsView
	{
		public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselView), 0, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((CarouselView)b).PositionChangedCore((int)n));
		public static readonly BindableProperty CurrentItemProperty = BindableProperty.Create(nameof(CurrentItem), typeof(object), typeof(CarouselView), null, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((CarouselView)b).CurrentItemChangedCore(n));

		public int Position { get => (int)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
		public object CurrentItem { get => GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }

		internal override void OnRowsChanged()
		{
			var position = Items.Count == 0 ? 0 : Math.Min(Math.Max(Position, 0), Items.Count - 1);
			if (position != Position)
				Position = position;
			else
				CurrentItem = Items.Count > 0 ? Items[position] : null;
		}

		void PositionChangedCore(int current)
		{
			if (current >= 0 && current < Items.Count)
				CurrentItem = Items[current];
		}

		void CurrentItemChangedCore(object current)
		{
			var index = current == null ? -1 : Items.IndexOf(current);
			if (index >= 0 && index != Position)
				Position = index;
		}
	}
}
