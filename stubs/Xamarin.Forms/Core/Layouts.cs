// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): layouts and content views (children only, no layout maths).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Xamarin.Forms
{
	public abstract partial class Layout : View
	{
		public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness),
			defaultValueCreator: b => b is Frame ? new Thickness(20) : default(Thickness));

		public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }

		// Adds/removes logical children following a collection.
		internal void Follow(INotifyCollectionChanged collection)
		{
			collection.CollectionChanged += (s, e) =>
			{
				if (e.Action == NotifyCollectionChangedAction.Reset)
				{
					foreach (var child in new List<Element>(LogicalChildren))
						RemoveLogicalChild(child);
					var index = 0;
					foreach (Element child in (IEnumerable)s)
						AddLogicalChild(child, index++);
					return;
				}
				if (e.OldItems != null)
					foreach (Element child in e.OldItems)
						RemoveLogicalChild(child);
				if (e.NewItems != null)
				{
					var index = e.NewStartingIndex;
					foreach (Element child in e.NewItems)
						AddLogicalChild(child, index < 0 ? -1 : index++);
				}
			};
		}
	}

	// Clear raises Remove for every child (not Reset) so the removed children are known.
	internal sealed class ElementCollection<T> : ObservableCollection<T>
	{
		protected override void ClearItems()
		{
			while (Count > 0)
				RemoveAt(Count - 1);
		}
	}

	[ContentProperty(nameof(Children))]
	public abstract partial class Layout<T> : Layout where T : View
	{
		readonly ElementCollection<T> children = new ElementCollection<T>();

		protected Layout() { Follow(children); }

		public IList<T> Children => children;
	}

	public partial class StackLayout : Layout<View>
	{
		public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
		public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d);

		public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
		public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
	}

	public sealed partial class RowDefinition : BindableObject
	{
		public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(GridLength), typeof(RowDefinition), GridLength.Star);
		public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
	}

	public sealed partial class ColumnDefinition : BindableObject
	{
		public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(ColumnDefinition), GridLength.Star);
		public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
	}

	[TypeConverter(typeof(RowDefinitionCollectionTypeConverter))]
	public sealed partial class RowDefinitionCollection : List<RowDefinition> { }

	[TypeConverter(typeof(ColumnDefinitionCollectionTypeConverter))]
	public sealed partial class ColumnDefinitionCollection : List<ColumnDefinition> { }

	public partial class Grid : Layout<View>
	{
		public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
		public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
		public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
		public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
		public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6d);
		public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6d);
		public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create(nameof(RowDefinitions), typeof(RowDefinitionCollection), typeof(Grid), null,
			defaultValueCreator: b => new RowDefinitionCollection());
		public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create(nameof(ColumnDefinitions), typeof(ColumnDefinitionCollection), typeof(Grid), null,
			defaultValueCreator: b => new ColumnDefinitionCollection());

		public RowDefinitionCollection RowDefinitions { get => (RowDefinitionCollection)GetValue(RowDefinitionsProperty); set => SetValue(RowDefinitionsProperty, value); }
		public ColumnDefinitionCollection ColumnDefinitions { get => (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); set => SetValue(ColumnDefinitionsProperty, value); }
		public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
		public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }

		public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
		public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
		public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
		public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
		public static int GetRowSpan(BindableObject bindable) => (int)bindable.GetValue(RowSpanProperty);
		public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
		public static int GetColumnSpan(BindableObject bindable) => (int)bindable.GetValue(ColumnSpanProperty);
		public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);
	}

	[ContentProperty(nameof(Content))]
	public partial class ContentView : Layout
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView), null,
			propertyChanged: (b, o, n) =>
			{
				((Element)b).RemoveLogicalChild((Element)o);
				((Element)b).AddLogicalChild((Element)n);
			});

		public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
	}

	public partial class Frame : ContentView
	{
		public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame), Color.Default);
		public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
		public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);

		public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
		public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
		public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
	}

	[ContentProperty(nameof(Content))]
	public partial class ScrollView : Layout
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView), null,
			propertyChanged: (b, o, n) =>
			{
				((Element)b).RemoveLogicalChild((Element)o);
				((Element)b).AddLogicalChild((Element)n);
			});
		public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);

		public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
		public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
	}

	public partial class BoxView : View
	{
		public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(BoxView), Color.Default);
		public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(BoxView), default(CornerRadius));

		public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
		public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
	}

	public partial struct CornerRadius
	{
		public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius) { }

		public CornerRadius(double topLeft, double topRight, double bottomLeft, double bottomRight)
		{
			TopLeft = topLeft;
			TopRight = topRight;
			BottomLeft = bottomLeft;
			BottomRight = bottomRight;
		}

		public double TopLeft { get; }
		public double TopRight { get; }
		public double BottomLeft { get; }
		public double BottomRight { get; }

		public static implicit operator CornerRadius(double uniformRadius) => new CornerRadius(uniformRadius);
	}
}
