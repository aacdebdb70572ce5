// Stand-in for Xamarin.Forms.Xaml (Xamarin.Forms.Xaml): XAML type names -> CLR types, value conversion, member lookup,
// resource lookup for StaticResource and ResourceDictionary.Source resolution.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml.Internals;

namespace Xamarin.Forms.Xaml
{
	internal static class XamlNs
	{
		public const string Forms = "http://xamarin.com/schemas/2014/forms";
		public const string Design = "http://xamarin.com/schemas/2014/forms/design";
		public const string X2009 = "http://schemas.microsoft.com/winfx/2009/xaml";
		public const string X2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
		public const string Mc = "http://schemas.openxmlformats.org/markup-compatibility/2006";

		public static bool IsX(string ns) => ns == X2009 || ns == X2006;
	}

	// Finds the CLR type for an XML namespace + element name. clr-namespace types are looked up by full name in every
	// loaded assembly (and the assemblies the XAML's own assembly references); the assembly= part is not needed.
	internal static class XamlTypes
	{
		static readonly ConcurrentDictionary<string, Type> cache = new ConcurrentDictionary<string, Type>();
		static readonly HashSet<Assembly> referencesLoaded = new HashSet<Assembly>();
		static readonly Assembly forms = typeof(Element).Assembly;

		static readonly Dictionary<string, Type> xTypes = new Dictionary<string, Type>
		{
			{ "String", typeof(string) }, { "Object", typeof(object) }, { "Boolean", typeof(bool) }, { "Char", typeof(char) },
			{ "Byte", typeof(byte) }, { "Int16", typeof(short) }, { "Int32", typeof(int) }, { "Int64", typeof(long) },
			{ "Single", typeof(float) }, { "Double", typeof(double) }, { "Decimal", typeof(decimal) }, { "TimeSpan", typeof(TimeSpan) },
			{ "DateTime", typeof(DateTime) }, { "Uri", typeof(Uri) },
			{ "Reference", typeof(ReferenceExtension) }, { "ReferenceExtension", typeof(ReferenceExtension) },
			{ "Static", typeof(StaticExtension) }, { "StaticExtension", typeof(StaticExtension) },
			{ "Type", typeof(TypeExtension) }, { "TypeExtension", typeof(TypeExtension) },
			{ "Null", typeof(NullExtension) }, { "NullExtension", typeof(NullExtension) },
		};

		// Markup-extension syntax tries Name+"Extension" first, element syntax Name first (as Xamarin.Forms does).
		public static Type Find(string nsUri, string localName, Type[] typeArguments, bool markupExtension, Assembly xamlAssembly)
		{
			var names = markupExtension ? new[] { localName + "Extension", localName } : new[] { localName, localName + "Extension" };
			var arity = typeArguments?.Length ?? 0;
			foreach (var name in names)
			{
				var type = FindClr(nsUri, arity > 0 ? name + "`" + arity : name, xamlAssembly);
				if (type != null)
					return arity > 0 ? type.MakeGenericType(typeArguments) : type;
			}
			return null;
		}

		static Type FindClr(string nsUri, string name, Assembly xamlAssembly)
		{
			var key = nsUri + "|" + name;
			if (cache.TryGetValue(key, out var cached))
				return cached;
			Type found = null;
			if (nsUri == XamlNs.Forms)
				found = forms.GetType("Xamarin.Forms." + name) ?? forms.GetType("Xamarin.Forms.Xaml." + name);
			else if (XamlNs.IsX(nsUri))
				xTypes.TryGetValue(name, out found);
			else
			{
				var clrNs = ClrNamespace(nsUri);
				if (clrNs != null)
				{
					var fullName = clrNs + "." + name;
					if (xamlAssembly != null)
						found = xamlAssembly.GetType(fullName);
					if (found == null)
						foreach (var assembly in Assemblies(xamlAssembly))
							if ((found = assembly.GetType(fullName)) != null)
								break;
				}
			}
			if (found != null)
				cache[key] = found;
			return found;
		}

		// "clr-namespace:IxdeVex.Views;assembly=IxdeVex" -> "IxdeVex.Views"; "using:X" -> "X".
		public static string ClrNamespace(string nsUri)
		{
			string rest;
			if (nsUri.StartsWith("clr-namespace:", StringComparison.Ordinal))
				rest = nsUri.Substring("clr-namespace:".Length);
			else if (nsUri.StartsWith("using:", StringComparison.Ordinal))
				rest = nsUri.Substring("using:".Length);
			else
				return null;
			var semi = rest.IndexOf(';');
			return (semi < 0 ? rest : rest.Substring(0, semi)).Trim();
		}

		// Every loaded assembly, after loading (once) the references of the XAML's assembly, transitively.
		public static IEnumerable<Assembly> Assemblies(Assembly xamlAssembly)
		{
			if (xamlAssembly != null)
				LoadReferences(xamlAssembly);
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic);
		}

		static void LoadReferences(Assembly assembly)
		{
			lock (referencesLoaded)
			{
				if (!referencesLoaded.Add(assembly))
					return;
			}
			foreach (var name in assembly.GetReferencedAssemblies())
			{
				if (IsFramework(name.Name))
					continue;
				try
				{
					LoadReferences(Assembly.Load(name));
				}
				catch (Exception)
				{
					// a reference that cannot be loaded cannot hold a XAML type either
				}
			}
		}

		internal static bool IsFramework(string name)
			=> name == "mscorlib" || name == "netstandard" || name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft.", StringComparison.Ordinal);
	}

	// Member lookup and value conversion shared by the loader and the markup extensions.
	internal static class XamlValues
	{
		const BindingFlags StaticPublic = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
		static readonly ConcurrentDictionary<(Type, string), BindableProperty> bpCache = new ConcurrentDictionary<(Type, string), BindableProperty>();
		static readonly ConcurrentDictionary<(Type, string), PropertyInfo> piCache = new ConcurrentDictionary<(Type, string), PropertyInfo>();

		// The static XxxProperty field of type or a base type.
		public static BindableProperty FindBindableProperty(Type type, string name)
			=> bpCache.GetOrAdd((type, name), k =>
			{
				for (var t = k.Item1; t != null; t = t.BaseType)
				{
					var field = t.GetField(k.Item2 + "Property", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
					if (field != null && typeof(BindableProperty).IsAssignableFrom(field.FieldType))
						return (BindableProperty)field.GetValue(null);
					var prop = t.GetProperty(k.Item2 + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
					if (prop != null && typeof(BindableProperty).IsAssignableFrom(prop.PropertyType))
						return (BindableProperty)prop.GetValue(null);
				}
				return null;
			});

		// The most derived public instance property of that name (no AmbiguousMatchException for `new` members).
		public static PropertyInfo FindProperty(Type type, string name)
			=> piCache.GetOrAdd((type, name), k =>
			{
				for (var t = k.Item1; t != null; t = t.BaseType)
				{
					var p = t.GetProperty(k.Item2, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
					if (p != null && p.GetIndexParameters().Length == 0)
						return p;
				}
				foreach (var i in k.Item1.GetInterfaces())
				{
					var p = i.GetProperty(k.Item2);
					if (p != null)
						return p;
				}
				return null;
			});

		// Where a type converter for a bindable property may be declared: the CLR property of the same name, or the static getter.
		public static MemberInfo ConverterSource(BindableProperty bp)
		{
			if (bp?.DeclaringType == null)
				return null;
			return (MemberInfo)FindProperty(bp.DeclaringType, bp.PropertyName)
				?? bp.DeclaringType.GetMethod("Get" + bp.PropertyName, StaticPublic, null, new[] { typeof(BindableObject) }, null);
		}

		public static string ContentPropertyName(Type type)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var a = t.GetCustomAttribute<ContentPropertyAttribute>(false);
				if (a != null)
					return a.Name;
			}
			return null;
		}

		// The type and converter source of an IProvideValueTarget.TargetProperty.
		public static (Type Type, MemberInfo Member) TargetOf(object targetProperty)
		{
			switch (targetProperty)
			{
				case BindableProperty bp: return (bp.ReturnType, ConverterSource(bp));
				case PropertyInfo pi: return (pi.PropertyType, pi);
				case MethodInfo mi when mi.GetParameters().Length == 2: return (mi.GetParameters()[1].ParameterType, mi);
				case FieldInfo fi: return (fi.FieldType, fi);
				default: return (null, null);
			}
		}

		// OnPlatform / OnIdiom: convert the chosen value to the target property's type.
		public static object ProvideFor(object value, bool found, IValueConverter converter, object converterParameter, IServiceProvider serviceProvider, string extension)
		{
			var target = (serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget)?.TargetProperty;
			var (type, member) = TargetOf(target);
			if (!found)
			{
				if (target is BindableProperty bp)
					return bp.DefaultValue;
				return type != null && type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (converter != null)
				return converter.Convert(value, type ?? typeof(object), converterParameter, CultureInfo.CurrentUICulture);
			if (type == null)
				return value;
			try
			{
				return ConvertTo(value, type, member, serviceProvider);
			}
			catch (Exception e) when (!(e is XamlParseException))
			{
				throw new XamlParseException($"{extension}: {e.Message}", StaticResourceExtension.LineInfo(serviceProvider), e);
			}
		}

		// Converts a XAML value (usually a string) to the type of the member it is assigned to.
		public static object ConvertTo(object value, Type targetType, MemberInfo member, IServiceProvider serviceProvider)
		{
			if (value == null || targetType == null || targetType == typeof(object) || targetType.IsInstanceOfType(value))
				return value;
			var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
			if (type.IsInstanceOfType(value))
				return value;
			if (value is string s)
				return FromString(s, targetType, type, member, serviceProvider);
			var converted = ValueConverter.To(value, targetType);
			if (converted != null && type.IsInstanceOfType(converted))
				return converted;
			if (type == typeof(string))
				return System.Convert.ToString(value, CultureInfo.InvariantCulture);
			throw new InvalidOperationException($"Cannot assign a {value.GetType().FullName} to a property of type {targetType.FullName}");
		}

		static object FromString(string s, Type targetType, Type type, MemberInfo member, IServiceProvider serviceProvider)
		{
			var converter = (member != null ? TypeConverterAttribute.ConverterFor(member) : null) ?? TypeConverterAttribute.ConverterFor(type) ?? NamedConverter(type);
			if (converter != null)
				return converter is IExtendedTypeConverter extended ? extended.ConvertFromInvariantString(s, serviceProvider) : converter.ConvertFromInvariantString(s);
			if (type == typeof(string))
				return s;
			var text = s.Trim();
			if (type.IsEnum)
			{
				var name = text.StartsWith(type.Name + ".", StringComparison.Ordinal) ? text.Substring(type.Name.Length + 1) : text;
				return Enum.Parse(type, name.Replace('|', ','), true);
			}
			if (type == typeof(bool))
				return bool.Parse(text);
			if (type == typeof(double) || type == typeof(float) || type == typeof(decimal))
			{
				if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
					return System.Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
				var named = text.StartsWith("NamedSize.", StringComparison.Ordinal) ? text.Substring(10) : text;
				if (Enum.TryParse<NamedSize>(named, true, out var size))
					return System.Convert.ChangeType(Device.GetNamedSize(size, (member as PropertyInfo)?.DeclaringType ?? typeof(Label)), type, CultureInfo.InvariantCulture);
				throw new FormatException($"\"{s}\" is not a number");
			}
			if (type.IsPrimitive)
				return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			if (type == typeof(Type))
			{
				var resolver = serviceProvider?.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;
				if (resolver != null)
					return resolver.Resolve(text, serviceProvider);
			}
			if (type == typeof(Uri))
				return new Uri(text, UriKind.RelativeOrAbsolute);
			if (type == typeof(TimeSpan))
				return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
			if (type == typeof(DateTime))
				return DateTime.Parse(text, CultureInfo.InvariantCulture);
			// a static member of the type named by the value: LayoutOptions.Center, Color.White, Easing.SinIn...
			var memberName = text.StartsWith(type.Name + ".", StringComparison.Ordinal) ? text.Substring(type.Name.Length + 1) : text;
			var field = type.GetField(memberName, StaticPublic | BindingFlags.IgnoreCase);
			if (field != null && type.IsAssignableFrom(field.FieldType))
				return field.GetValue(null);
			var prop = type.GetProperty(memberName, StaticPublic | BindingFlags.IgnoreCase);
			if (prop != null && type.IsAssignableFrom(prop.PropertyType))
				return prop.GetValue(null);
			var converted = ValueConverter.To(s, targetType);
			if (converted != null && type.IsInstanceOfType(converted))
				return converted;
			throw new InvalidOperationException($"Cannot convert \"{s}\" into {targetType.FullName}");
		}

		// Xamarin.Forms naming: Xamarin.Forms.{Type}Converter / {Type}TypeConverter, for the type or a base type.
		static TypeConverter NamedConverter(Type type)
		{
			var forms = typeof(Element).Assembly;
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				var c = forms.GetType("Xamarin.Forms." + t.Name + "Converter") ?? forms.GetType("Xamarin.Forms." + t.Name + "TypeConverter");
				if (c != null && typeof(TypeConverter).IsAssignableFrom(c) && !c.IsAbstract)
					return (TypeConverter)Activator.CreateInstance(c);
			}
			return null;
		}

		// Adds to IList / ICollection<T> / Add(x); false when target is no collection.
		public static bool TryAdd(object collection, object item, IServiceProvider serviceProvider)
		{
			if (collection == null || collection is string)
				return false;
			var itemType = CollectionItemType(collection.GetType());
			if (itemType == null)
				return false;
			item = ConvertTo(item, itemType, null, serviceProvider);
			if (collection is IList list)
			{
				list.Add(item);
				return true;
			}
			var add = collection.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(itemType));
			if (add == null)
			{
				var iface = collection.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>) && i.GetGenericArguments()[0] == itemType);
				add = iface?.GetMethod("Add");
			}
			if (add == null)
				return false;
			add.Invoke(collection, new[] { item });
			return true;
		}

		public static bool IsCollection(object value) => value != null && !(value is string) && CollectionItemType(value.GetType()) != null;

		static Type CollectionItemType(Type type)
		{
			if (type == typeof(string) || typeof(ResourceDictionary).IsAssignableFrom(type))
				return null;
			var generic = type.GetInterfaces().Concat(type.IsInterface ? new[] { type } : Array.Empty<Type>())
				.FirstOrDefault(i => i.IsGenericType && (i.GetGenericTypeDefinition() == typeof(ICollection<>) || i.GetGenericTypeDefinition() == typeof(IList<>)));
			if (generic != null)
				return generic.GetGenericArguments()[0];
			if (typeof(IList).IsAssignableFrom(type))
				return typeof(object);
			return null;
		}
	}

	// StaticResource lookup and ResourceDictionary.Source loading.
	internal static class XamlResources
	{
		static readonly ConditionalWeakTable<Type, ResourceDictionary> instances = new ConditionalWeakTable<Type, ResourceDictionary>();
		static Dictionary<string, Type> filePathTypes;
		static int filePathAssemblyCount;

		[ModuleInitializer]
		internal static void Install()
		{
			if (ResourceDictionary.SourceResolver == null)
				ResourceDictionary.SourceResolver = Resolve;
		}

		// The element and its parents as the XAML is being built (innermost first), then the element tree, then the application.
		public static bool TryFind(string key, IServiceProvider serviceProvider, out object value)
		{
			var parents = (serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideParentValues)?.ParentObjects;
			Element firstElement = null;
			if (parents != null)
				foreach (var p in parents)
				{
					if (p is ResourceDictionary rd && rd.TryGetValue(key, out value))
						return true;
					if (p is IResourcesProvider rp && rp.IsResourcesCreated && rp.Resources.TryGetValue(key, out value))
						return true;
					if (firstElement == null && p is Element e)
						firstElement = e;
				}
			if (firstElement != null && firstElement.TryFindResource(key, out value))
				return true;
			var app = Application.Current;
			if (app != null && ((IResourcesProvider)app).IsResourcesCreated && app.Resources.TryGetValue(key, out value))
				return true;
			value = null;
			return false;
		}

		// The original project path of a type's XAML: from its XamlResourceId, else its [XamlFilePath].
		public static string PathOf(Type type)
		{
			if (type == null)
				return null;
			return XamlResourceIdAttribute.GetPathForType(type) ?? XamlFilePathAttribute.Normalize(type.GetCustomAttribute<XamlFilePathAttribute>()?.FilePath);
		}

		// "Styles.xaml" from "Views/Start/LoginPage.xaml" -> "Views/Start/Styles.xaml"; "/Views/Start/Styles.xaml" is rooted.
		public static string Combine(string basePath, string source)
		{
			var semi = source.IndexOf(";assembly=", StringComparison.Ordinal);
			if (semi >= 0)
				source = source.Substring(0, semi);
			source = source.Replace('\\', '/');
			string path;
			if (source.StartsWith("/", StringComparison.Ordinal))
				path = source.TrimStart('/');
			else
			{
				var slash = basePath?.LastIndexOf('/') ?? -1;
				path = (slash < 0 ? "" : basePath.Substring(0, slash + 1)) + source;
			}
			var parts = new List<string>();
			foreach (var part in path.Split('/'))
			{
				if (part == "" || part == ".")
					continue;
				if (part == "..")
				{
					if (parts.Count > 0)
						parts.RemoveAt(parts.Count - 1);
					continue;
				}
				parts.Add(part);
			}
			return string.Join("/", parts);
		}

		public static ResourceDictionary Resolve(Uri uri, ResourceDictionary target, Type rootType)
		{
			var original = uri.OriginalString;
			var path = Combine(PathOf(rootType), original);
			var assemblies = new List<Assembly>();
			if (rootType != null)
				assemblies.Add(rootType.Assembly);
			assemblies.AddRange(XamlTypes.Assemblies(rootType?.Assembly).Where(a => !assemblies.Contains(a) && !XamlTypes.IsFramework(a.GetName().Name)));

			foreach (var assembly in assemblies)
			{
				var id = XamlResourceIdAttribute.ForPath(assembly, path);
				if (id == null)
					continue;
				if (id.Type == null)
				{
					var rd = new ResourceDictionary();
					XamlBuilder.LoadResource(rd, assembly, id.ResourceId, null);
					return rd;
				}
				if (!typeof(ResourceDictionary).IsAssignableFrom(id.Type))
					throw new XamlParseException($"ResourceDictionary Source \"{original}\": {path} is a {id.Type.FullName}, not a ResourceDictionary");
				return Instance(id.Type);
			}
			var byFilePath = TypeForFilePath(path);
			if (byFilePath != null)
				return Instance(byFilePath);
			throw new XamlParseException($"ResourceDictionary Source \"{original}\" not found: no XAML file or [XamlFilePath] class for \"{path}\"");
		}

		static ResourceDictionary Instance(Type type)
		{
			lock (instances)
			{
				if (instances.TryGetValue(type, out var rd))
					return rd;
				try
				{
					rd = (ResourceDictionary)Activator.CreateInstance(type);
				}
				catch (TargetInvocationException e) when (e.InnerException != null)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
				instances.Add(type, rd);
				return rd;
			}
		}

		// Code-only dictionaries: classes deriving ResourceDictionary with [XamlFilePath("Views\\Start\\Styles.xaml")].
		static Type TypeForFilePath(string path)
		{
			lock (instances)
			{
				var forms = typeof(ResourceDictionary).Assembly;
				var assemblies = XamlTypes.Assemblies(null).Where(a => a == forms || a.GetReferencedAssemblies().Any(r => r.Name == forms.GetName().Name)).ToList();
				if (filePathTypes == null || filePathAssemblyCount != assemblies.Count)
				{
					filePathTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
					filePathAssemblyCount = assemblies.Count;
					foreach (var assembly in assemblies)
					{
						Type[] types;
						try
						{
							types = assembly.GetTypes();
						}
						catch (ReflectionTypeLoadException e)
						{
							types = e.Types.Where(t => t != null).ToArray();
						}
						foreach (var t in types)
						{
							if (!typeof(ResourceDictionary).IsAssignableFrom(t) || t.IsAbstract)
								continue;
							var a = t.GetCustomAttribute<XamlFilePathAttribute>();
							if (a != null && !string.IsNullOrEmpty(a.FilePath))
								filePathTypes[XamlFilePathAttribute.Normalize(a.FilePath)] = t;
						}
					}
				}
				return filePathTypes.TryGetValue(path, out var type) ? type : null;
			}
		}
	}
}
