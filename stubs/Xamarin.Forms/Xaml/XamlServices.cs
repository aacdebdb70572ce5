// Stand-in for Xamarin.Forms.Xaml (Xamarin.Forms.Core / Xamarin.Forms.Xaml): markup-extension services and the internals
// that generated (XamlG/XamlC) InitializeComponent code calls: ResourceLoader, XamlLoader.XamlFileProvider,
// VisualDiagnostics, XamlServiceProvider, SimpleValueTargetProvider, XmlNamespaceResolver, XamlTypeResolver, XmlLineInfoProvider.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
	public interface IMarkupExtension
	{
		object ProvideValue(IServiceProvider serviceProvider);
	}

	public interface IMarkupExtension<out T> : IMarkupExtension
	{
		new T ProvideValue(IServiceProvider serviceProvider);
	}

	public interface IValueProvider
	{
		object ProvideValue(IServiceProvider serviceProvider);
	}

	public interface IProvideValueTarget
	{
		object TargetObject { get; }
		object TargetProperty { get; }
	}

	public interface IProvideParentValues : IProvideValueTarget
	{
		IEnumerable<object> ParentObjects { get; }
	}

	public interface IReferenceProvider
	{
		object FindByName(string name);
	}

	public interface IRootObjectProvider
	{
		object RootObject { get; }
	}

	public interface IXamlTypeResolver
	{
		Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null);
		bool TryResolve(string qualifiedTypeName, out Type type);
	}

	public interface IXmlLineInfoProvider
	{
		IXmlLineInfo XmlLineInfo { get; }
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed partial class AcceptEmptyServiceProviderAttribute : Attribute { }

	public static partial class Extensions
	{
		// Builds the tree described by callingType's XAML onto view (the x:Class instance).
		public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
		{
			XamlBuilder.LoadForType(view, callingType);
			return view;
		}

		public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
		{
			XamlBuilder.Load(view, xaml, view?.GetType(), "(xaml string)");
			return view;
		}
	}
}

namespace Xamarin.Forms.Xaml.Internals
{
	public static partial class XamlLoader
	{
		// When set, gives the XAML of a type (tests, previewers); checked before the embedded resources.
		public static Func<Type, string> XamlFileProvider { get; set; }

		public static bool DoNotThrowOnExceptions { get; set; }
	}

	public partial class XamlServiceProvider : IServiceProvider
	{
		readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

		public XamlServiceProvider() { }

		public object GetService(Type serviceType) => serviceType != null && services.TryGetValue(serviceType, out var service) ? service : null;

		public void Add(Type type, object service) => services[type] = service;

		internal IProvideValueTarget IProvideValueTarget
		{
			get => (IProvideValueTarget)GetService(typeof(IProvideValueTarget));
			set => Add(typeof(IProvideValueTarget), value);
		}

		internal IXamlTypeResolver IXamlTypeResolver
		{
			get => (IXamlTypeResolver)GetService(typeof(IXamlTypeResolver));
			set => Add(typeof(IXamlTypeResolver), value);
		}

		internal IReferenceProvider IReferenceProvider
		{
			get => (IReferenceProvider)GetService(typeof(IReferenceProvider));
			set => Add(typeof(IReferenceProvider), value);
		}

		internal IXmlLineInfoProvider IXmlLineInfoProvider
		{
			get => (IXmlLineInfoProvider)GetService(typeof(IXmlLineInfoProvider));
			set => Add(typeof(IXmlLineInfoProvider), value);
		}

		internal IRootObjectProvider IRootObjectProvider
		{
			get => (IRootObjectProvider)GetService(typeof(IRootObjectProvider));
			set => Add(typeof(IRootObjectProvider), value);
		}
	}

	// The object a value is for (first of objectAndParents), its parents (innermost first), the property, and the names in scope.
	public partial class SimpleValueTargetProvider : IProvideParentValues, IProvideValueTarget, IReferenceProvider
	{
		readonly object[] objectAndParents;
		readonly object targetProperty;
		readonly INameScope scope;

		public SimpleValueTargetProvider(object[] objectAndParents, object targetProperty, INameScope scope)
		{
			if (objectAndParents == null)
				throw new ArgumentNullException(nameof(objectAndParents));
			if (objectAndParents.Length == 0)
				throw new ArgumentException(nameof(objectAndParents));
			this.objectAndParents = objectAndParents;
			this.targetProperty = targetProperty;
			this.scope = scope;
		}

		public SimpleValueTargetProvider(object[] objectAndParents, object targetProperty) : this(objectAndParents, targetProperty, null) { }

		IEnumerable<object> IProvideParentValues.ParentObjects => objectAndParents;
		object IProvideValueTarget.TargetObject => objectAndParents[0];
		object IProvideValueTarget.TargetProperty => targetProperty;

		public object FindByName(string name)
		{
			var found = scope?.FindByName(name);
			if (found != null)
				return found;
			foreach (var o in objectAndParents)
				if (o is BindableObject bo && NameScope.GetNameScope(bo) is INameScope ns && (found = ns.FindByName(name)) != null)
					return found;
			return null;
		}
	}

	public partial class XmlNamespaceResolver : IXmlNamespaceResolver
	{
		readonly Dictionary<string, string> namespaces = new Dictionary<string, string>();

		public IDictionary<string, string> GetNamespacesInScope(XmlNamespaceScope scope) => new Dictionary<string, string>(namespaces);

		public string LookupNamespace(string prefix) => namespaces.TryGetValue(prefix ?? "", out var ns) ? ns : null;

		public string LookupPrefix(string namespaceName) => namespaces.FirstOrDefault(p => p.Value == namespaceName).Key;

		public void Add(string prefix, string ns) => namespaces[prefix ?? ""] = ns;
	}

	// Resolves "prefix:Name" through the XAML's xmlns declarations.
	public partial class XamlTypeResolver : IXamlTypeResolver
	{
		readonly IXmlNamespaceResolver namespaceResolver;
		readonly Assembly currentAssembly;

		public XamlTypeResolver(IXmlNamespaceResolver namespaceResolver, Assembly currentAssembly)
		{
			this.namespaceResolver = namespaceResolver ?? throw new ArgumentNullException(nameof(namespaceResolver));
			this.currentAssembly = currentAssembly;
		}

		public Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null)
		{
			if (TryResolve(qualifiedTypeName, out var type))
				return type;
			var lineInfo = (serviceProvider?.GetService(typeof(IXmlLineInfoProvider)) as IXmlLineInfoProvider)?.XmlLineInfo;
			throw new XamlParseException($"Type {qualifiedTypeName} not found", lineInfo ?? new XmlLineInfo());
		}

		public bool TryResolve(string qualifiedTypeName, out Type type)
		{
			type = null;
			if (string.IsNullOrWhiteSpace(qualifiedTypeName))
				return false;
			var name = qualifiedTypeName.Trim();
			var colon = name.IndexOf(':');
			var prefix = colon < 0 ? "" : name.Substring(0, colon);
			var local = colon < 0 ? name : name.Substring(colon + 1);
			var ns = namespaceResolver.LookupNamespace(prefix);
			if (ns == null)
				return false;
			type = XamlTypes.Find(ns, local, null, true, currentAssembly) ?? XamlTypes.Find(ns, local, null, false, currentAssembly);
			return type != null;
		}
	}

	public partial class XmlLineInfoProvider : IXmlLineInfoProvider
	{
		public XmlLineInfoProvider(IXmlLineInfo xmlLineInfo) { XmlLineInfo = xmlLineInfo; }
		public IXmlLineInfo XmlLineInfo { get; }
	}
}

namespace Xamarin.Forms.Xaml.Diagnostics
{
	public partial class XamlSourceInfo
	{
		public XamlSourceInfo(Uri sourceUri, int lineNumber, int linePosition)
		{
			SourceUri = sourceUri;
			LineNumber = lineNumber;
			LinePosition = linePosition;
		}

		public Uri SourceUri { get; }
		public int LineNumber { get; }
		public int LinePosition { get; }
	}

	public static partial class VisualDiagnostics
	{
		static readonly ConditionalWeakTable<object, XamlSourceInfo> sourceInfos = new ConditionalWeakTable<object, XamlSourceInfo>();

		public static void RegisterSourceInfo(object target, Uri uri, int lineNumber, int linePosition)
		{
			if (target == null)
				return;
			sourceInfos.Remove(target);
			sourceInfos.Add(target, new XamlSourceInfo(uri, lineNumber, linePosition));
		}

		public static XamlSourceInfo GetXamlSourceInfo(object obj) => obj != null && sourceInfos.TryGetValue(obj, out var info) ? info : null;
	}
}

namespace Xamarin.Forms.Internals
{
	// Lets a previewer supply XAML instead of the embedded resources; nothing sets it in this app.
	public static partial class ResourceLoader
	{
		public sealed partial class ResourceLoadingQuery
		{
			public AssemblyName AssemblyName { get; set; }
			public string ResourcePath { get; set; }
			public object Instance { get; set; }
		}

		public sealed partial class ResourceLoadingResponse
		{
			public string ResourceContent { get; set; }
			public bool UseDesignProperties { get; set; }
		}

		public static Func<ResourceLoadingQuery, ResourceLoadingResponse> ResourceProvider2 { get; set; }

		public static Func<AssemblyName, string, string> ResourceProvider { get; set; }

		public static bool CanProvideContentFor(ResourceLoadingQuery query)
		{
			if (ResourceProvider2 != null)
				return ResourceProvider2(query) != null;
			if (ResourceProvider != null)
				return ResourceProvider(query.AssemblyName, query.ResourcePath) != null;
			return false;
		}

		internal static string ContentFor(Type type, string resourcePath, object instance)
		{
			if (resourcePath == null)
				return null;
			var query = new ResourceLoadingQuery { AssemblyName = type.Assembly.GetName(), ResourcePath = resourcePath, Instance = instance };
			if (ResourceProvider2 != null)
				return ResourceProvider2(query)?.ResourceContent;
			return ResourceProvider?.Invoke(query.AssemblyName, resourcePath);
		}
	}
}
