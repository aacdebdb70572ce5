// Stand-in for Xamarin.Forms.Xaml (Xamarin.Forms.Core / Xamarin.Forms.Xaml): the built-in markup extensions
// (Binding, StaticResource, DynamicResource, x:Reference, x:Static, x:Type, x:Null, OnPlatform, OnIdiom).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
	[ContentProperty(nameof(Path))]
	[AcceptEmptyServiceProvider]
	public sealed partial class BindingExtension : IMarkupExtension<BindingBase>
	{
		public string Path { get; set; } = Binding.SelfPath;
		public BindingMode Mode { get; set; } = BindingMode.Default;
		public IValueConverter Converter { get; set; }
		public object ConverterParameter { get; set; }
		public string StringFormat { get; set; }
		public object Source { get; set; }
		public string UpdateSourceEventName { get; set; }
		public object TargetNullValue { get; set; }
		public object FallbackValue { get; set; }

		BindingBase IMarkupExtension<BindingBase>.ProvideValue(IServiceProvider serviceProvider)
			=> new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source)
			{
				UpdateSourceEventName = UpdateSourceEventName,
				TargetNullValue = TargetNullValue,
				FallbackValue = FallbackValue,
			};

		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ((IMarkupExtension<BindingBase>)this).ProvideValue(serviceProvider);
	}

	// The value under Key in the resources of the element and its parents (as the XAML is built), then the application's.
	[ContentProperty(nameof(Key))]
	public sealed partial class StaticResourceExtension : IMarkupExtension
	{
		public string Key { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			if (Key == null)
				throw new XamlParseException("you must specify a key in {StaticResource}", LineInfo(serviceProvider));
			if (XamlResources.TryFind(Key, serviceProvider, out var value))
				return value;
			throw new XamlParseException($"StaticResource not found for key {Key}", LineInfo(serviceProvider));
		}

		internal static IXmlLineInfo LineInfo(IServiceProvider serviceProvider)
			=> (serviceProvider?.GetService(typeof(IXmlLineInfoProvider)) as IXmlLineInfoProvider)?.XmlLineInfo ?? new XmlLineInfo();
	}

	[ContentProperty(nameof(Key))]
	public sealed partial class DynamicResourceExtension : IMarkupExtension<DynamicResource>
	{
		public string Key { get; set; }

		public DynamicResource ProvideValue(IServiceProvider serviceProvider)
		{
			if (Key == null)
				throw new XamlParseException("DynamicResource markup require a key", StaticResourceExtension.LineInfo(serviceProvider));
			return new DynamicResource(Key);
		}

		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
	}

	[ContentProperty(nameof(Name))]
	public partial class ReferenceExtension : IMarkupExtension
	{
		public string Name { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
				throw new ArgumentNullException(nameof(serviceProvider));
			var provider = serviceProvider.GetService(typeof(IReferenceProvider)) as IReferenceProvider;
			var value = provider?.FindByName(Name);
			if (value == null)
				throw new XamlParseException($"Can not find the object referenced by `{Name}`", StaticResourceExtension.LineInfo(serviceProvider));
			return value;
		}
	}

	[ContentProperty(nameof(Member))]
	public partial class StaticExtension : IMarkupExtension
	{
		public string Member { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			var line = StaticResourceExtension.LineInfo(serviceProvider);
			if (string.IsNullOrEmpty(Member) || !Member.Contains("."))
				throw new XamlParseException("Syntax for x:Static is [Member=][prefix:]typeName.staticMemberName", line);
			var dot = Member.LastIndexOf('.');
			var typeName = Member.Substring(0, dot);
			var memberName = Member.Substring(dot + 1);
			var resolver = serviceProvider?.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;
			if (resolver == null || !resolver.TryResolve(typeName, out var type))
				throw new XamlParseException($"x:Static: type {typeName} not found", line);
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
			var field = type.GetField(memberName, flags);
			if (field != null)
				return field.GetValue(null);
			var property = type.GetProperty(memberName, flags);
			if (property != null)
				return property.GetValue(null);
			throw new XamlParseException($"No static member found for {Member}", line);
		}
	}

	[ContentProperty(nameof(TypeName))]
	public partial class TypeExtension : IMarkupExtension<Type>
	{
		public string TypeName { get; set; }

		public Type ProvideValue(IServiceProvider serviceProvider)
		{
			var resolver = serviceProvider?.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;
			if (resolver == null)
				throw new ArgumentException("No IXamlTypeResolver in IServiceProvider");
			return resolver.Resolve(TypeName, serviceProvider);
		}

		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
	}

	public partial class NullExtension : IMarkupExtension
	{
		public object ProvideValue(IServiceProvider serviceProvider) => null;
	}

	// {OnPlatform Android=…, iOS=…, Default=…}: the value for Device.RuntimePlatform, converted to the target property's type.
	public partial class OnPlatformExtension : IMarkupExtension
	{
		public object Default { get; set; }
		public object Android { get; set; }
		public object GTK { get; set; }
		public object iOS { get; set; }
		public object macOS { get; set; }
		public object Tizen { get; set; }
		public object UWP { get; set; }
		public object WPF { get; set; }
		public IValueConverter Converter { get; set; }
		public object ConverterParameter { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			object value;
			bool found;
			switch (Device.RuntimePlatform)
			{
				case Device.Android: found = Android != null; value = Android; break;
				case Device.iOS: found = iOS != null; value = iOS; break;
				case Device.UWP: found = UWP != null; value = UWP; break;
				case Device.macOS: found = macOS != null; value = macOS; break;
				case Device.GTK: found = GTK != null; value = GTK; break;
				case Device.Tizen: found = Tizen != null; value = Tizen; break;
				case Device.WPF: found = WPF != null; value = WPF; break;
				default: found = false; value = null; break;
			}
			if (!found)
			{
				found = Default != null;
				value = Default;
			}
			return XamlValues.ProvideFor(value, found, Converter, ConverterParameter, serviceProvider, "OnPlatformExtension");
		}
	}

	// {OnIdiom Phone=…, Tablet=…, Default=…}: the value for Device.Idiom, converted to the target property's type.
	public partial class OnIdiomExtension : IMarkupExtension
	{
		public object Default { get; set; }
		public object Phone { get; set; }
		public object Tablet { get; set; }
		public object Desktop { get; set; }
		public object TV { get; set; }
		public object Watch { get; set; }
		public IValueConverter Converter { get; set; }
		public object ConverterParameter { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			object value;
			switch (Device.Idiom)
			{
				case TargetIdiom.Phone: value = Phone; break;
				case TargetIdiom.Tablet: value = Tablet; break;
				case TargetIdiom.Desktop: value = Desktop; break;
				case TargetIdiom.TV: value = TV; break;
				case TargetIdiom.Watch: value = Watch; break;
				default: value = null; break;
			}
			var found = value != null;
			if (!found)
			{
				found = Default != null;
				value = Default;
			}
			return XamlValues.ProvideFor(value, found, Converter, ConverterParameter, serviceProvider, "OnIdiomExtension");
		}
	}
}
