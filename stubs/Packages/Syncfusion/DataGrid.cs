// Stand-in for Syncfusion.SfDataGrid.XForms: SfDataGrid showing ItemsSource through its text columns.
using System.Collections.ObjectModel;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
	public enum ColumnSizer
	{
		None,
		Auto,
		LastColumnFill,
		SizeToHeader,
		Star
	}

	public enum VerticalOverScrollMode
	{
		Bounce,
		None
	}

	public class GridColumn : BindableObject
	{
		public static readonly BindableProperty HeaderTextProperty =
			BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(GridColumn), null);

		public static readonly BindableProperty MappingNameProperty =
			BindableProperty.Create(nameof(MappingName), typeof(string), typeof(GridColumn), null);

		public string HeaderText
		{
			get => (string)GetValue(HeaderTextProperty);
			set => SetValue(HeaderTextProperty, value);
		}

		public string MappingName
		{
			get => (string)GetValue(MappingNameProperty);
			set => SetValue(MappingNameProperty, value);
		}
	}

	public class GridTextColumn : GridColumn
	{
	}

	public class SfDataGrid : View
	{
		public static readonly BindableProperty ItemsSourceProperty =
			BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfDataGrid), null);

		public static readonly BindableProperty ColumnSizerProperty =
			BindableProperty.Create(nameof(ColumnSizer), typeof(ColumnSizer), typeof(SfDataGrid), ColumnSizer.None);

		public static readonly BindableProperty AutoGenerateColumnsProperty =
			BindableProperty.Create(nameof(AutoGenerateColumns), typeof(bool), typeof(SfDataGrid), true);

		public static readonly BindableProperty VerticalOverScrollModeProperty =
			BindableProperty.Create(nameof(VerticalOverScrollMode), typeof(VerticalOverScrollMode), typeof(SfDataGrid), VerticalOverScrollMode.Bounce);

		public SfDataGrid()
		{
			SyncfusionLicenseProvider.ControlCreated();
		}

		public object ItemsSource
		{
			get => GetValue(ItemsSourceProperty);
			set => SetValue(ItemsSourceProperty, value);
		}

		public ObservableCollection<GridColumn> Columns { get; set; } = new ObservableCollection<GridColumn>();

		public ColumnSizer ColumnSizer
		{
			get => (ColumnSizer)GetValue(ColumnSizerProperty);
			set => SetValue(ColumnSizerProperty, value);
		}

		public bool AutoGenerateColumns
		{
			get => (bool)GetValue(AutoGenerateColumnsProperty);
			set => SetValue(AutoGenerateColumnsProperty, value);
		}

		public VerticalOverScrollMode VerticalOverScrollMode
		{
			get => (VerticalOverScrollMode)GetValue(VerticalOverScrollModeProperty);
			set => SetValue(VerticalOverScrollModeProperty, value);
		}
	}
}
