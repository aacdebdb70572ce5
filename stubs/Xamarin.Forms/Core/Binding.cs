// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): bindings (Path, Source, Converter, StringFormat, Mode).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public interface IValueConverter
	{
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);
		object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}

	public abstract partial class BindingBase
	{
		public BindingMode Mode { get; set; }
		public string StringFormat { get; set; }
		public object TargetNullValue { get; set; }
		public object FallbackValue { get; set; }
	}

	public sealed partial class Binding : BindingBase
	{
		public const string SelfPath = ".";

		public Binding() { }

		public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, object source = null)
		{
			Path = path;
			Mode = mode;
			Converter = converter;
			ConverterParameter = converterParameter;
			StringFormat = stringFormat;
			Source = source;
		}

		public string Path { get; set; }
		public object Source { get; set; }
		public IValueConverter Converter { get; set; }
		public object ConverterParameter { get; set; }
		public string UpdateSourceEventName { get; set; }

		// The value of this binding's path on a source object (Picker.ItemDisplayBinding).
		internal object Evaluate(object source)
		{
			var value = source;
			foreach (var part in BindingExpression.Parts(Path))
			{
				if (value == null)
					return null;
				value = BindingExpression.Read(value, part);
			}
			if (Converter != null)
				value = Converter.Convert(value, typeof(object), ConverterParameter, CultureInfo.CurrentUICulture);
			return StringFormat != null ? string.Format(StringFormat, value) : value;
		}
	}

	// One live binding: target property <- source path (and back for TwoWay / OneWayToSource).
	internal sealed partial class BindingExpression
	{
		readonly BindableObject target;
		readonly BindableProperty property;
		readonly BindingBase binding;
		readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> subscriptions = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
		object leaf;
		string leafPart;
		bool updating;

		public BindingExpression(BindableObject target, BindableProperty property, BindingBase binding)
		{
			this.target = target;
			this.property = property;
			this.binding = binding;
		}

		Binding B => binding as Binding;
		public bool UsesContext => B == null || B.Source == null;
		BindingMode Mode => binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode;

		public static string[] Parts(string path)
		{
			path = path?.Trim();
			if (string.IsNullOrEmpty(path) || path == ".")
				return new string[0];
			return path.Split('.');
		}

		public static object Read(object obj, string part)
		{
			var bracket = part.IndexOf('[');
			if (bracket >= 0)
			{
				var name = part.Substring(0, bracket);
				var index = part.Substring(bracket + 1).TrimEnd(']');
				if (name.Length > 0)
					obj = Read(obj, name);
				if (obj is IList list && int.TryParse(index, out var i))
					return i < list.Count ? list[i] : null;
				var indexer = obj?.GetType().GetProperty("Item", new[] { typeof(string) });
				return indexer?.GetValue(obj, new object[] { index });
			}
			return obj.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance)?.GetValue(obj);
		}

		public void Detach()
		{
			foreach (var (source, handler) in subscriptions)
				source.PropertyChanged -= handler;
			subscriptions.Clear();
			leaf = null;
		}

		public void Apply()
		{
			Detach();
			var b = B;
			object source = b?.Source ?? (property == BindableObject.BindingContextProperty ? target.ParentBindingContext : target.BindingContext);
			if (b == null)
				return;
			var parts = Parts(b.Path);
			var mode = Mode;
			object value = source;
			var resolved = source != null;
			for (var i = 0; i < parts.Length && resolved; i++)
			{
				var part = parts[i].Trim();
				if (value is INotifyPropertyChanged npc && mode != BindingMode.OneTime)
				{
					var name = part.Split('[')[0];
					PropertyChangedEventHandler handler = (s, e) =>
					{
						if (!updating && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || e.PropertyName == "Item[]"))
							Apply();
					};
					npc.PropertyChanged += handler;
					subscriptions.Add((npc, handler));
				}
				if (i == parts.Length - 1)
				{
					leaf = value;
					leafPart = part;
				}
				value = Read(value, part);
				resolved = value != null || i == parts.Length - 1;
			}
			if (mode == BindingMode.OneWayToSource)
			{
				TargetChanged();
				return;
			}
			if (resolved)
			{
				if (b.Converter != null)
					value = b.Converter.Convert(value, property.ReturnType, b.ConverterParameter, CultureInfo.CurrentUICulture);
				if (value == null && binding.TargetNullValue != null)
					value = binding.TargetNullValue;
				else if (binding.StringFormat != null)
					value = string.Format(binding.StringFormat, value);
			}
			else
				value = binding.FallbackValue ?? property.DefaultValue;
			if (value == null && property.ReturnType.IsValueType)
				value = property.DefaultValue;
			updating = true;
			try
			{
				target.SetValueCore(property, value, true, false);
			}
			finally
			{
				updating = false;
			}
		}

		// The target's value changed by hand: TwoWay / OneWayToSource bindings write it to the source.
		public void TargetChanged()
		{
			var mode = Mode;
			if (updating || leaf == null || (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource))
				return;
			var prop = leaf.GetType().GetProperty(leafPart, BindingFlags.Public | BindingFlags.Instance);
			if (prop == null || !prop.CanWrite)
				return;
			var value = target.GetValue(property);
			var b = B;
			if (b.Converter != null)
				value = b.Converter.ConvertBack(value, prop.PropertyType, b.ConverterParameter, CultureInfo.CurrentUICulture);
			updating = true;
			try
			{
				prop.SetValue(leaf, ValueConverter.To(value, prop.PropertyType));
			}
			finally
			{
				updating = false;
			}
		}
	}
}
