// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): type converters and the attributes the XAML loader reads.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public sealed partial class ContentPropertyAttribute : Attribute
	{
		public ContentPropertyAttribute(string name) { Name = name; }
		public string Name { get; private set; }
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed partial class TypeConverterAttribute : Attribute
	{
		static readonly ConcurrentDictionary<Type, TypeConverter> cache = new ConcurrentDictionary<Type, TypeConverter>();

		public TypeConverterAttribute() { ConverterTypeName = ""; }
		public TypeConverterAttribute(string typeName) { ConverterTypeName = typeName; }
		public TypeConverterAttribute(Type type) { ConverterTypeName = type.AssemblyQualifiedName; }

		public string ConverterTypeName { get; }

		// The converter named on a type (or a property), or null.
		public static TypeConverter ConverterFor(MemberInfo member)
		{
			if (member is Type type)
				return cache.GetOrAdd(type, t => Create(t.GetCustomAttribute<TypeConverterAttribute>(true)));
			return Create(member?.GetCustomAttribute<TypeConverterAttribute>(true));
		}

		static TypeConverter Create(TypeConverterAttribute a)
		{
			var t = a == null ? null : Type.GetType(a.ConverterTypeName);
			return t == null ? null : Activator.CreateInstance(t) as TypeConverter;
		}
	}

	public abstract partial class TypeConverter
	{
		public virtual bool CanConvertFrom(Type sourceType) => sourceType == typeof(string);
		public virtual object ConvertFrom(object o) => ConvertFromInvariantString(o?.ToString());
		public virtual object ConvertFrom(CultureInfo culture, object o) => ConvertFrom(o);
		public virtual object ConvertFromInvariantString(string value) => throw new NotImplementedException();
		public virtual string ConvertToInvariantString(object value) => value?.ToString();

		protected static double ParseDouble(string s) => double.Parse(s.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);

		protected static InvalidOperationException Cannot(string value, Type type)
			=> new InvalidOperationException($"Cannot convert \"{value}\" into {type}");
	}

	public interface IExtendedTypeConverter
	{
		object ConvertFromInvariantString(string value, IServiceProvider serviceProvider);
	}

	public partial class ColorTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			value = value?.Trim();
			if (string.IsNullOrEmpty(value) || value.Equals("Default", StringComparison.OrdinalIgnoreCase))
				return Color.Default;
			if (value.StartsWith("#"))
				return Color.FromHex(value);
			if (value.StartsWith("Color.", StringComparison.Ordinal))
				value = value.Substring(6);
			var field = typeof(Color).GetField(value, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
			if (field != null)
				return field.GetValue(null);
			var known = System.Drawing.Color.FromName(value);
			if (known.IsKnownColor)
				return Color.FromRgba(known.R, known.G, known.B, known.A);
			throw Cannot(value, typeof(Color));
		}
	}

	public partial class BrushTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
			=> new SolidColorBrush((Color)new ColorTypeConverter().ConvertFromInvariantString(value));
	}

	public partial class ThicknessTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			var p = value.Split(',').Select(ParseDouble).ToArray();
			switch (p.Length)
			{
				case 1: return new Thickness(p[0]);
				case 2: return new Thickness(p[0], p[1]);
				case 4: return new Thickness(p[0], p[1], p[2], p[3]);
				default: throw Cannot(value, typeof(Thickness));
			}
		}
	}

	public partial class LayoutOptionsConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			var name = value.Trim();
			if (name.StartsWith("LayoutOptions.", StringComparison.Ordinal))
				name = name.Substring(14);
			var field = typeof(LayoutOptions).GetField(name, BindingFlags.Public | BindingFlags.Static);
			return field != null ? field.GetValue(null) : throw Cannot(value, typeof(LayoutOptions));
		}
	}

	public partial class GridLengthTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			value = value.Trim();
			if (value.Equals("auto", StringComparison.OrdinalIgnoreCase))
				return GridLength.Auto;
			if (value == "*")
				return GridLength.Star;
			if (value.EndsWith("*"))
				return new GridLength(ParseDouble(value.Substring(0, value.Length - 1)), GridUnitType.Star);
			return new GridLength(ParseDouble(value));
		}
	}

	public partial class ColumnDefinitionCollectionTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			var result = new ColumnDefinitionCollection();
			foreach (var part in value.Split(','))
				result.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(part) });
			return result;
		}
	}

	public partial class RowDefinitionCollectionTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			var result = new RowDefinitionCollection();
			foreach (var part in value.Split(','))
				result.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(part) });
			return result;
		}
	}

	public partial class PointTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			var p = value.Split(',').Select(ParseDouble).ToArray();
			return p.Length == 2 ? new Point(p[0], p[1]) : throw Cannot(value, typeof(Point));
		}
	}

	// Named sizes ("Medium") or numbers; the target type comes from the property being set when known.
	public partial class FontSizeConverter : TypeConverter, IExtendedTypeConverter
	{
		public override object ConvertFromInvariantString(string value) => Convert(value, typeof(Label));

		object IExtendedTypeConverter.ConvertFromInvariantString(string value, IServiceProvider serviceProvider) => Convert(value, typeof(Label));

		static double Convert(string value, Type targetType)
		{
			value = value.Trim();
			if (double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var size))
				return size;
			if (value.StartsWith("NamedSize.", StringComparison.Ordinal))
				value = value.Substring(10);
			if (Enum.TryParse<NamedSize>(value, true, out var named))
				return Device.GetNamedSize(named, targetType);
			throw Cannot(value, typeof(double));
		}
	}

	public partial class FontAttributesConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			var result = FontAttributes.None;
			foreach (var part in value.Split(',', '|'))
				result |= (FontAttributes)Enum.Parse(typeof(FontAttributes), part.Trim(), true);
			return result;
		}
	}

	public partial class KeyboardTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			var name = value.Trim();
			if (name.StartsWith("Keyboard.", StringComparison.Ordinal))
				name = name.Substring(9);
			var prop = typeof(Keyboard).GetProperty(name, BindingFlags.Public | BindingFlags.Static);
			return prop != null ? prop.GetValue(null) : throw Cannot(value, typeof(Keyboard));
		}
	}

	public partial class EasingTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			var name = value.Trim();
			if (name.StartsWith("Easing.", StringComparison.Ordinal))
				name = name.Substring(7);
			var field = typeof(Easing).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
			return field != null ? field.GetValue(null) : throw Cannot(value, typeof(Easing));
		}
	}

	public partial class UriTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
			=> string.IsNullOrWhiteSpace(value) ? null : new Uri(value.Trim(), UriKind.RelativeOrAbsolute);
	}

	public sealed partial class ImageSourceConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			if (value == null)
				return null;
			return Uri.TryCreate(value, UriKind.Absolute, out var uri) && uri.Scheme != "file" ? ImageSource.FromUri(uri) : ImageSource.FromFile(value);
		}
	}

	public partial class WebViewSourceTypeConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value) => value == null ? null : new UrlWebViewSource { Url = value };
	}

	public sealed partial class MediaSourceConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
			=> value == null ? null : Uri.TryCreate(value, UriKind.Absolute, out var uri) && uri.Scheme != "file" ? MediaSource.FromUri(uri) : MediaSource.FromFile(value);
	}
}

namespace Xamarin.Forms.Internals
{
	[AttributeUsage(AttributeTargets.All)]
	public partial class PreserveAttribute : Attribute
	{
		public bool AllMembers;
		public bool Conditional;

		public PreserveAttribute(bool allMembers, bool conditional)
		{
			AllMembers = allMembers;
			Conditional = conditional;
		}

		public PreserveAttribute() { }
	}
}
