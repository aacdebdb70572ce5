// Stand-in for Xamarin.Forms.Xaml (Xamarin.Forms.Xaml): the runtime XAML loader behind LoadFromXaml.
// Two passes like Xamarin.Forms: first every object is created and every x:Name registered (so x:Reference may point
// forward), then properties, property elements and content are applied, resources of an element first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml.Internals;

namespace Xamarin.Forms.Xaml
{
	internal sealed class XamlBuilder
	{
		// x:Name scopes: the page's, and one per DataTemplate instance whose lookups fall back to the enclosing scope.
		sealed class Scope : INameScope
		{
			public readonly INameScope Own;
			public readonly Scope Parent;

			public Scope(INameScope own, Scope parent)
			{
				Own = own;
				Parent = parent;
			}

			public object FindByName(string name) => Own.FindByName(name) ?? Parent?.FindByName(name);
			public void RegisterName(string name, object scopedElement) => Own.RegisterName(name, scopedElement);
			public void UnregisterName(string name) => Own.UnregisterName(name);
		}

		// The objects enclosing the one being built, innermost first.
		sealed class Parents
		{
			public readonly object Value;
			public readonly Parents Next;

			public Parents(object value, Parents next)
			{
				Value = value;
				Next = next;
			}

			public object[] ToArray()
			{
				var list = new List<object>();
				for (var p = this; p != null; p = p.Next)
					list.Add(p.Value);
				return list.ToArray();
			}
		}

		sealed class TemplateInfo
		{
			public XElement Node;
			public Scope Scope;
			public Parents Parents;
		}

		enum MemberKind { Event, Property, AttachedProperty, AttachedSetter }

		sealed class Member
		{
			public MemberKind Kind;
			public string Name;
			public BindableProperty Bindable;
			public PropertyInfo Property;
			public EventInfo Event;
			public MethodInfo Getter;
			public MethodInfo Setter;
			public Type ValueType;
			public MemberInfo ConverterSource;

			public object TargetProperty => (object)Bindable ?? (object)Property ?? Setter;
		}

		sealed class NamespaceResolver : IXmlNamespaceResolver
		{
			readonly XElement element;

			public NamespaceResolver(XElement element) { this.element = element; }

			public IDictionary<string, string> GetNamespacesInScope(XmlNamespaceScope scope)
			{
				var result = new Dictionary<string, string>();
				for (var e = element; e != null; e = e.Parent)
					foreach (var a in e.Attributes().Where(a => a.IsNamespaceDeclaration))
					{
						var prefix = a.Name.NamespaceName == "" ? "" : a.Name.LocalName;
						if (!result.ContainsKey(prefix))
							result[prefix] = a.Value;
					}
				return result;
			}

			public string LookupNamespace(string prefix)
				=> string.IsNullOrEmpty(prefix) ? element.GetDefaultNamespace().NamespaceName : element.GetNamespaceOfPrefix(prefix)?.NamespaceName;

			public string LookupPrefix(string namespaceName) => element.GetPrefixOfNamespace(namespaceName);
		}

		readonly object root;
		readonly Type rootType;
		readonly string file;
		readonly Assembly assembly;
		readonly HashSet<string> ignorable;
		readonly Dictionary<XElement, object> created = new Dictionary<XElement, object>();
		readonly Dictionary<XElement, TemplateInfo> templates = new Dictionary<XElement, TemplateInfo>();
		readonly HashSet<XAttribute> consumed = new HashSet<XAttribute>();
		XElement rootNode;

		XamlBuilder(object root, Type rootType, string file, HashSet<string> ignorable)
		{
			this.root = root;
			this.rootType = rootType;
			this.file = file;
			assembly = rootType?.Assembly;
			this.ignorable = ignorable;
		}

		// --- entry points -------------------------------------------------------------------------------------------

		public static void LoadForType(object view, Type callingType)
		{
			if (view == null)
				throw new ArgumentNullException(nameof(view));
			callingType = callingType ?? view.GetType();
			var resourceId = XamlResourceIdAttribute.GetResourceIdForType(callingType);
			var path = XamlResources.PathOf(callingType);
			var xaml = ResourceLoader.ContentFor(callingType, path, view);
			if (xaml == null && XamlLoader.XamlFileProvider != null)
				xaml = XamlLoader.XamlFileProvider(callingType);
			if (xaml == null && resourceId != null)
				xaml = ReadResource(callingType.Assembly, resourceId);
			if (xaml == null)
				throw new XamlParseException($"No embedded XAML resource found for {callingType.FullName}", new XmlLineInfo());
			Load(view, xaml, callingType, resourceId ?? path ?? callingType.FullName);
		}

		public static void LoadResource(object view, Assembly assembly, string resourceId, Type rootType)
		{
			var xaml = ReadResource(assembly, resourceId) ?? throw new XamlParseException($"No embedded XAML resource {resourceId} in {assembly.GetName().Name}", new XmlLineInfo());
			Load(view, xaml, rootType ?? view.GetType(), resourceId, assembly);
		}

		static string ReadResource(Assembly assembly, string resourceId)
		{
			using (var stream = assembly.GetManifestResourceStream(resourceId))
			{
				if (stream == null)
					return null;
				using (var reader = new StreamReader(stream))
					return reader.ReadToEnd();
			}
		}

		public static void Load(object view, string xaml, Type rootType, string file, Assembly xamlAssembly = null)
		{
			XDocument doc;
			try
			{
				doc = XDocument.Parse(xaml, LoadOptions.SetLineInfo);
			}
			catch (XmlException e)
			{
				throw new XamlParseException(e.Message, new XmlLineInfo(e.LineNumber, e.LinePosition), file, e);
			}
			var builder = new XamlBuilder(view, rootType ?? view.GetType(), file, IgnorableNamespaces(doc));
			builder.Run(doc.Root);
		}

		static HashSet<string> IgnorableNamespaces(XDocument doc)
		{
			var result = new HashSet<string> { XamlNs.Design, XamlNs.Mc };
			foreach (var e in doc.Descendants())
			{
				var attr = e.Attribute(XName.Get("Ignorable", XamlNs.Mc));
				if (attr == null)
					continue;
				foreach (var prefix in attr.Value.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var ns = e.GetNamespaceOfPrefix(prefix);
					if (ns != null)
						result.Add(ns.NamespaceName);
				}
			}
			return result;
		}

		void Run(XElement node)
		{
			rootNode = node;
			INameScope own = null;
			if (root is BindableObject bo)
			{
				own = NameScope.GetNameScope(bo);
				if (own == null)
				{
					own = new NameScope();
					NameScope.SetNameScope(bo, own);
				}
			}
			var scope = new Scope(own ?? new NameScope(), null);
			Guard(node, () =>
			{
				var type = ElementType(node);
				if (!type.IsInstanceOfType(root))
					throw Error($"the root element is a {type.FullName} but the x:Class instance is a {root.GetType().FullName}", node);
			});
			Create(node, scope, true);
			Apply(node, root, null, scope, null);
		}

		// --- pass 1: create objects, register names ---------------------------------------------------------------

		void Create(XElement node, Scope scope, bool isRoot)
		{
			if (IsIgnored(node))
				return;
			if (IsPropertyElement(node))
			{
				foreach (var child in node.Elements())
					Create(child, scope, false);
				return;
			}
			object instance = null;
			Guard(node, () =>
			{
				var type = ElementType(node);
				if (isRoot)
					instance = root;
				else if (IsTextValue(node, type))
					instance = null;
				else if (typeof(DataTemplate).IsAssignableFrom(type))
					instance = CreateTemplate(node, type, scope);
				else
					instance = Instantiate(type, node);
			});
			if (instance == null)
				return;
			created[node] = instance;
			var name = XAttr(node, "Name");
			if (name != null)
				Guard(name, () =>
				{
					try
					{
						scope.RegisterName(name.Value, instance);
					}
					catch (ArgumentException)
					{
						throw Error($"An element with the name \"{name.Value}\" already exists in this NameScope", name);
					}
					if (instance is Element element && element.StyleId == null)
						element.StyleId = name.Value;
				});
			if (instance is DataTemplate && templates.ContainsKey(node))
				return;
			foreach (var child in node.Elements())
				Create(child, scope, false);
		}

		object Instantiate(Type type, XElement node)
		{
			if (type.IsAbstract || type.IsInterface)
				throw Error($"Cannot create an instance of {type.FullName}: it is abstract", node);
			if (type.IsValueType)
				return Activator.CreateInstance(type);
			var parameterless = type.GetConstructor(Type.EmptyTypes);
			if (parameterless != null)
				return Invoke(() => parameterless.Invoke(null), type, node);
			// constructors whose parameters are all given as attributes (Style TargetType="...")
			foreach (var ctor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
			{
				var parameters = ctor.GetParameters();
				var attrs = parameters.Select(p => node.Attributes().FirstOrDefault(a => a.Name.NamespaceName == "" && string.Equals(a.Name.LocalName, p.Name, StringComparison.OrdinalIgnoreCase))).ToArray();
				if (attrs.Any(a => a == null))
					continue;
				var args = new object[parameters.Length];
				for (var i = 0; i < parameters.Length; i++)
				{
					var sp = Services(null, null, null, null, attrs[i], node);
					args[i] = XamlValues.ConvertTo(attrs[i].Value, parameters[i].ParameterType, parameters[i].Member, sp);
					consumed.Add(attrs[i]);
				}
				return Invoke(() => ctor.Invoke(args), type, node);
			}
			throw Error($"{type.FullName} has no parameterless constructor", node);
		}

		object Invoke(Func<object> create, Type type, XElement node)
		{
			try
			{
				return create();
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				if (e.InnerException is XamlParseException inner && inner.File == file)
					ExceptionDispatchInfo.Capture(inner).Throw();
				var cause = e.InnerException is XamlParseException ? e.InnerException.Message : e.InnerException.GetType().Name + ": " + e.InnerException.Message;
				throw new XamlParseException($"creating {type.FullName} failed: {cause}", node, file, e.InnerException);
			}
		}

		object CreateTemplate(XElement node, Type type, Scope scope)
		{
			var info = new TemplateInfo { Node = node, Scope = scope };
			templates[node] = info;
			Func<object> load = () => LoadTemplate(info);
			var ctor = type.GetConstructor(new[] { typeof(Func<object>) });
			if (ctor == null)
				throw Error($"{type.FullName} has no constructor taking the template content", node);
			return ctor.Invoke(new object[] { load });
		}

		// A DataTemplate's content, created anew for each row with its own name scope.
		object LoadTemplate(TemplateInfo info)
		{
			var contents = info.Node.Elements().Where(e => !IsIgnored(e) && !IsPropertyElement(e)).ToList();
			if (contents.Count == 0)
				return null;
			if (contents.Count > 1)
				throw Error("a DataTemplate holds a single element", contents[1]);
			var content = contents[0];
			var builder = new XamlBuilder(root, rootType, file, ignorable) { rootNode = rootNode };
			var scope = new Scope(new NameScope(), info.Scope);
			builder.Create(content, scope, false);
			var value = builder.Child(content, info.Parents, scope, null);
			if (value is BindableObject bo)
				NameScope.SetNameScope(bo, scope.Own);
			return value;
		}

		// --- pass 2: apply attributes, property elements and content ----------------------------------------------

		// The value of a child element, built with its parents; markup-extension elements give their ProvideValue.
		object Child(XElement node, Parents parents, Scope scope, object targetProperty)
		{
			if (!created.TryGetValue(node, out var instance))
			{
				object value = null;
				Guard(node, () =>
				{
					var type = ElementType(node);
					if (!IsTextValue(node, type))
						throw Error($"{type.FullName} was not created", node);
					if (type == typeof(object))
						value = new object();
					else if (IsPrimitive(type) && type != typeof(string) && string.IsNullOrWhiteSpace(node.Value))
						value = type.IsValueType ? Activator.CreateInstance(type) : null;
					else
						value = XamlValues.ConvertTo(node.Value, type, null, Services(null, null, parents, scope, node, node));
				});
				return value;
			}
			if (templates.TryGetValue(node, out var info))
			{
				info.Parents = parents;
				return instance;
			}
			return Apply(node, instance, parents, scope, targetProperty);
		}

		object Apply(XElement node, object instance, Parents parents, Scope scope, object targetProperty)
		{
			var self = new Parents(instance, parents);
			var elements = node.Elements().Where(e => !IsIgnored(e)).ToList();

			foreach (var child in elements.Where(e => IsPropertyElement(e) && PropertyName(e) == "Resources"))
				PropertyElement(node, instance, child, self, scope);

			var attributes = node.Attributes().ToList();
			if (instance is Setter)
				attributes = attributes.OrderBy(a => a.Name.LocalName == "Property" ? 0 : 1).ToList();
			foreach (var attribute in attributes)
				Attribute(node, instance, attribute, self, scope);

			foreach (var child in node.Nodes())
			{
				if (child is XElement e)
				{
					if (IsIgnored(e))
						continue;
					if (IsPropertyElement(e))
					{
						if (PropertyName(e) != "Resources")
							PropertyElement(node, instance, e, self, scope);
					}
					else
						Content(node, instance, e, self, scope);
				}
				else if (child is XText text && !string.IsNullOrWhiteSpace(text.Value) && created.ContainsKey(node))
					ContentText(node, instance, text, self, scope);
			}

			if (instance is Setter setter && setter.Property != null && setter.Value is string s)
				Guard(node, () => setter.Value = XamlValues.ConvertTo(s, setter.Property.ReturnType, XamlValues.ConverterSource(setter.Property), Services(setter, null, self, scope, node, node)));

			if (node != rootNode && (instance is IMarkupExtension || instance is IValueProvider))
			{
				object value = null;
				Guard(node, () =>
				{
					var sp = Services(parents?.Value, targetProperty, parents, scope, node, node);
					value = instance is IMarkupExtension me ? me.ProvideValue(sp) : ((IValueProvider)instance).ProvideValue(sp);
				});
				return value;
			}
			return instance;
		}

		void Attribute(XElement node, object instance, XAttribute attribute, Parents self, Scope scope)
		{
			if (attribute.IsNamespaceDeclaration || consumed.Contains(attribute))
				return;
			var ns = attribute.Name.NamespaceName;
			var local = attribute.Name.LocalName;
			if (XamlNs.IsX(ns) || ignorable.Contains(ns) || ns == XNamespace.Xml.NamespaceName)
				return;
			Guard(attribute, () =>
			{
				Type owner = null;
				var name = local;
				var dot = local.LastIndexOf('.');
				if (dot > 0)
				{
					var ownerNs = ns == "" ? node.GetDefaultNamespace().NamespaceName : ns;
					owner = ResolveType(ownerNs, local.Substring(0, dot), null, false, attribute, node);
					name = local.Substring(dot + 1);
				}
				else if (ns != "")
					throw Error($"attribute {attribute.Name} has a namespace but no owner type", attribute);
				SetMember(node, instance, owner, name, attribute.Value, self, scope, attribute);
			});
		}

		// Sets a member from an attribute string: events, x:Reference/Binding/... markup, or a converted value.
		void SetMember(XElement node, object instance, Type owner, string name, string raw, Parents self, Scope scope, IXmlLineInfo line, bool literal = false)
		{
			if (instance is ResourceDictionary rd && owner == null && name == "Source")
			{
				rd.SetSource(new Uri(raw, UriKind.RelativeOrAbsolute), rootType);
				return;
			}
			if (instance is Setter setter && owner == null && name == "Property" && !literal && !raw.StartsWith("{"))
			{
				setter.Property = SetterProperty(raw, self, node, line);
				return;
			}
			var member = FindMember(instance, owner, name, line);
			if (member.Kind == MemberKind.Event)
			{
				ConnectEvent(instance, member.Event, raw, line);
				return;
			}
			object value = raw;
			if (!literal && raw.StartsWith("{", StringComparison.Ordinal))
			{
				if (raw.StartsWith("{}", StringComparison.Ordinal))
					value = raw.Substring(2);
				else
					value = Markup(raw, node, instance, member.TargetProperty, self, scope, line);
			}
			Assign(instance, member, value, self, scope, line, node);
		}

		void Assign(object instance, Member member, object value, Parents self, Scope scope, IXmlLineInfo line, XElement node)
		{
			var bo = instance as BindableObject;
			var bp = member.Bindable;
			var pi = member.Property;
			if (value is DynamicResource dynamic)
			{
				if (bp != null && bo != null && !typeof(DynamicResource).IsAssignableFrom(bp.ReturnType))
					bo.SetDynamicResource(bp, dynamic.Key);
				else if (pi != null && pi.CanWrite && pi.PropertyType.IsInstanceOfType(dynamic))
					pi.SetValue(instance, dynamic);
				else
					throw Error($"{{DynamicResource {dynamic.Key}}} needs a bindable property; {member.Name} is not one", line);
				return;
			}
			if (value is BindingBase binding)
			{
				if (bp != null && bo != null && !typeof(BindingBase).IsAssignableFrom(bp.ReturnType))
					bo.SetBinding(bp, binding);
				else if (pi != null && pi.CanWrite && pi.PropertyType.IsInstanceOfType(binding))
					pi.SetValue(instance, binding);
				else if (bp != null && bo != null)
					bo.SetValue(bp, binding);
				else
					throw Error($"cannot bind {member.Name}: it is not a bindable property", line);
				return;
			}
			var sp = Services(instance, member.TargetProperty, self, scope, line, node);
			var converted = XamlValues.ConvertTo(value, member.ValueType, member.ConverterSource, sp);
			switch (member.Kind)
			{
				case MemberKind.AttachedSetter:
					member.Setter.Invoke(null, new[] { instance, converted });
					return;
				case MemberKind.AttachedProperty:
					if (bo == null)
						throw Error($"attached property {member.Name} needs a bindable object, not a {instance.GetType().FullName}", line);
					bo.SetValue(bp, converted);
					return;
			}
			if (bp != null && bo != null && !IsReadOnly(bp))
				bo.SetValue(bp, converted);
			else if (pi != null && pi.CanWrite && pi.SetMethod != null && pi.SetMethod.IsPublic)
				pi.SetValue(instance, converted);
			else
				throw Error($"property {member.Name} of {instance.GetType().FullName} is read-only", line);
		}

		// <Owner.Property> ... </Owner.Property>
		void PropertyElement(XElement node, object instance, XElement propertyNode, Parents self, Scope scope)
		{
			Member member = null;
			Guard(propertyNode, () =>
			{
				var local = propertyNode.Name.LocalName;
				var dot = local.LastIndexOf('.');
				var owner = ResolveType(propertyNode.Name.NamespaceName, local.Substring(0, dot), null, false, propertyNode, propertyNode);
				member = FindMember(instance, owner, local.Substring(dot + 1), propertyNode);
				if (member.Kind == MemberKind.Event)
					throw Error($"{local} is an event", propertyNode);
			});
			var children = propertyNode.Nodes().Where(n => n is XElement e ? !IsIgnored(e) : n is XText t && !string.IsNullOrWhiteSpace(t.Value)).ToList();
			if (typeof(ResourceDictionary).IsAssignableFrom(member.ValueType))
			{
				Resources(instance, member, children, self, scope, propertyNode);
				return;
			}
			foreach (var child in children)
			{
				var childLine = (IXmlLineInfo)child;
				var value = child is XElement e ? Child(e, self, scope, member.TargetProperty) : ((XText)child).Value;
				Guard(childLine, () => AssignOrAdd(instance, member, value, children.Count, child as XElement, self, scope, childLine));
			}
		}

		// <X.Resources>: one unkeyed ResourceDictionary becomes the dictionary; otherwise items are added to the
		// existing one (a nested unkeyed ResourceDictionary next to keyed items is merged).
		void Resources(object instance, Member member, List<XNode> children, Parents self, Scope scope, XElement propertyNode)
		{
			var elements = children.OfType<XElement>().ToList();
			if (elements.Count == 1 && XAttr(elements[0], "Key") == null && created.TryGetValue(elements[0], out var only) && only is ResourceDictionary)
			{
				var rd = Child(elements[0], self, scope, member.TargetProperty);
				Guard(elements[0], () => Assign(instance, member, rd, self, scope, elements[0], elements[0]));
				return;
			}
			ResourceDictionary target = null;
			Guard(propertyNode, () => target = (ResourceDictionary)GetMember(instance, member));
			if (target == null)
				throw Error($"{member.Name} has no ResourceDictionary to add to", propertyNode);
			var inner = new Parents(target, self);
			foreach (var e in elements)
			{
				var value = Child(e, inner, scope, null);
				Guard(e, () => AddResource(target, e, value));
			}
		}

		void AddResource(ResourceDictionary rd, XElement node, object value)
		{
			var key = XAttr(node, "Key");
			if (key != null)
			{
				try
				{
					rd.Add(key.Value, value);
				}
				catch (ArgumentException e)
				{
					throw Error(e.Message, key);
				}
			}
			else if (value is Style style)
				rd.Add(style);
			else if (value is ResourceDictionary merged)
				rd.MergedDictionaries.Add(merged);
			else
				throw Error("Resources in ResourceDictionary require a x:Key attribute", node);
		}

		// A child element that is not a property element: the content property, a dictionary entry, or a collection item.
		void Content(XElement node, object instance, XElement child, Parents self, Scope scope)
		{
			if (instance is ResourceDictionary rd && XamlValues.ContentPropertyName(instance.GetType()) == null)
			{
				var value = Child(child, self, scope, null);
				Guard(child, () => AddResource(rd, child, value));
				return;
			}
			Member member = null;
			Guard(child, () =>
			{
				var contentName = XamlValues.ContentPropertyName(instance.GetType());
				if (contentName != null)
					member = FindMember(instance, null, contentName, child);
				else if (!XamlValues.IsCollection(instance))
					throw Error($"{instance.GetType().FullName} has no content property for the child element {child.Name.LocalName}", child);
			});
			var item = Child(child, self, scope, member?.TargetProperty);
			Guard(child, () =>
			{
				if (member == null)
				{
					XamlValues.TryAdd(instance, item, Services(instance, null, self, scope, child, child));
					return;
				}
				var count = node.Elements().Count(e => !IsIgnored(e) && !IsPropertyElement(e));
				AssignOrAdd(instance, member, item, count, child, self, scope, child);
			});
		}

		void ContentText(XElement node, object instance, XText text, Parents self, Scope scope)
		{
			Guard(text, () =>
			{
				var contentName = XamlValues.ContentPropertyName(instance.GetType())
					?? throw Error($"{instance.GetType().FullName} has no content property for text", text);
				var member = FindMember(instance, null, contentName, text);
				AssignOrAdd(instance, member, text.Value, 1, null, self, scope, text);
			});
		}

		// Single value -> set; into a collection property (Children, Items, GestureRecognizers, RowDefinitions...) -> add.
		void AssignOrAdd(object instance, Member member, object value, int count, XElement node, Parents self, Scope scope, IXmlLineInfo line)
		{
			var fits = value == null || member.ValueType.IsInstanceOfType(value) || value is BindingBase || value is DynamicResource;
			var writable = member.Kind != MemberKind.Property || (member.Bindable != null && !IsReadOnly(member.Bindable)) || (member.Property?.CanWrite == true);
			if (!(fits && writable && count == 1))
			{
				var current = GetMember(instance, member);
				if (current is ResourceDictionary rd && node != null)
				{
					AddResource(rd, node, value);
					return;
				}
				if (XamlValues.IsCollection(current))
				{
					XamlValues.TryAdd(current, value, Services(instance, member.TargetProperty, self, scope, line, node));
					return;
				}
				if (count > 1)
					throw Error($"{member.Name} takes a single value, not {count}", line);
			}
			Assign(instance, member, value, self, scope, line, node);
		}

		object GetMember(object instance, Member member)
		{
			switch (member.Kind)
			{
				case MemberKind.AttachedProperty:
					return ((BindableObject)instance).GetValue(member.Bindable);
				case MemberKind.AttachedSetter:
					return member.Getter?.Invoke(null, new[] { instance });
			}
			if (member.Property != null && member.Property.CanRead)
				return member.Property.GetValue(instance);
			if (member.Bindable != null && instance is BindableObject bo)
				return bo.GetValue(member.Bindable);
			return null;
		}

		Member FindMember(object instance, Type owner, string name, IXmlLineInfo line)
		{
			var type = instance.GetType();
			if (owner == null || owner.IsAssignableFrom(type))
			{
				var ev = type.GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
				var bp = XamlValues.FindBindableProperty(type, name);
				var pi = XamlValues.FindProperty(type, name);
				if (ev != null && bp == null && pi == null)
					return new Member { Kind = MemberKind.Event, Name = name, Event = ev };
				if (bp != null || pi != null)
					return new Member
					{
						Kind = MemberKind.Property, Name = name, Bindable = bp, Property = pi,
						ValueType = pi?.PropertyType ?? bp.ReturnType,
						ConverterSource = (MemberInfo)pi ?? XamlValues.ConverterSource(bp),
					};
				if (owner == null)
					throw Error($"No property, BindableProperty, or event found for \"{name}\" on {type.FullName}", line);
			}
			var attached = XamlValues.FindBindableProperty(owner, name);
			var getter = owner.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
				.FirstOrDefault(m => m.Name == "Get" + name && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(type));
			if (attached != null)
				return new Member
				{
					Kind = MemberKind.AttachedProperty, Name = owner.Name + "." + name, Bindable = attached, Getter = getter,
					ValueType = attached.ReturnType, ConverterSource = (MemberInfo)getter ?? XamlValues.ConverterSource(attached),
				};
			var setter = owner.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
				.FirstOrDefault(m => m.Name == "Set" + name && m.GetParameters().Length == 2 && m.GetParameters()[0].ParameterType.IsAssignableFrom(type));
			if (setter != null)
				return new Member
				{
					Kind = MemberKind.AttachedSetter, Name = owner.Name + "." + name, Setter = setter, Getter = getter,
					ValueType = setter.GetParameters()[1].ParameterType, ConverterSource = (MemberInfo)getter ?? setter,
				};
			throw Error($"No property, BindableProperty, or event found for \"{owner.Name}.{name}\" on {type.FullName}", line);
		}

		// Setter Property="HeightRequest": a bindable property of the enclosing Style's TargetType.
		BindableProperty SetterProperty(string raw, Parents self, XElement node, IXmlLineInfo line)
		{
			var text = raw.Trim();
			Type owner;
			string name;
			var dot = text.LastIndexOf('.');
			if (dot > 0)
			{
				var typeName = text.Substring(0, dot);
				var colon = typeName.IndexOf(':');
				var ns = colon < 0 ? node.GetDefaultNamespace().NamespaceName : node.GetNamespaceOfPrefix(typeName.Substring(0, colon))?.NamespaceName;
				owner = ResolveType(ns, colon < 0 ? typeName : typeName.Substring(colon + 1), null, false, line, node);
				name = text.Substring(dot + 1);
			}
			else
			{
				Style style = null;
				for (var p = self; p != null && style == null; p = p.Next)
					style = p.Value as Style;
				if (style == null)
					throw Error($"Setter Property=\"{raw}\" outside a Style: use Type.Property", line);
				owner = style.TargetType;
				name = text;
			}
			return XamlValues.FindBindableProperty(owner, name) ?? throw Error($"No BindableProperty \"{name}\" on {owner.FullName}", line);
		}

		// Clicked="Handler": a method of the x:Class instance (any visibility), bound to the event's delegate type.
		void ConnectEvent(object instance, EventInfo ev, string handler, IXmlLineInfo line)
		{
			handler = handler.Trim();
			for (var t = root.GetType(); t != null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != handler)
						continue;
					var d = m.IsStatic ? Delegate.CreateDelegate(ev.EventHandlerType, m, false) : Delegate.CreateDelegate(ev.EventHandlerType, root, m, false);
					if (d != null)
					{
						ev.AddEventHandler(instance, d);
						return;
					}
				}
			throw Error($"No method {handler} with correct signature found on type {root.GetType().FullName}", line);
		}

		// --- markup extensions {Type positional, Name=Value, Name='quoted', Name={Nested}} ------------------------

		object Markup(string text, XElement node, object target, object targetProperty, Parents self, Scope scope, IXmlLineInfo line)
		{
			var pos = 0;
			var markup = ParseMarkup(text, ref pos, line);
			var colon = markup.TypeName.IndexOf(':');
			var prefix = colon < 0 ? null : markup.TypeName.Substring(0, colon);
			var local = colon < 0 ? markup.TypeName : markup.TypeName.Substring(colon + 1);
			var ns = prefix == null ? node.GetDefaultNamespace().NamespaceName : node.GetNamespaceOfPrefix(prefix)?.NamespaceName;
			if (ns == null)
				throw Error($"Undeclared xmlns prefix \"{prefix}\" in {text}", line);
			var type = ResolveType(ns, local, null, true, line, node);
			if (!typeof(IMarkupExtension).IsAssignableFrom(type))
				throw Error($"{markup.TypeName} is not a markup extension", line);
			var extension = Activator.CreateInstance(type);
			var extensionParents = new Parents(extension, self);
			foreach (var (name, value, quoted) in markup.Arguments)
			{
				var property = name ?? XamlValues.ContentPropertyName(type) ?? throw Error($"{type.Name} takes no positional argument (\"{value}\")", line);
				SetMember(node, extension, null, property, value, extensionParents, scope, line, quoted);
			}
			var sp = Services(target, targetProperty, self, scope, line, node);
			return ((IMarkupExtension)extension).ProvideValue(sp);
		}

		sealed class MarkupNode
		{
			public string TypeName;
			public readonly List<(string Name, string Value, bool Quoted)> Arguments = new List<(string, string, bool)>();
		}

		MarkupNode ParseMarkup(string text, ref int pos, IXmlLineInfo line)
		{
			var result = new MarkupNode();
			SkipSpace(text, ref pos);
			if (pos >= text.Length || text[pos] != '{')
				throw Error($"markup extension expected: {text}", line);
			pos++;
			SkipSpace(text, ref pos);
			var start = pos;
			while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && text[pos] != ',' && text[pos] != '}')
				pos++;
			result.TypeName = text.Substring(start, pos - start);
			if (result.TypeName.Length == 0)
				throw Error($"markup extension without a type: {text}", line);
			while (true)
			{
				SkipSpace(text, ref pos);
				if (pos >= text.Length)
					throw Error($"unterminated markup extension: {text}", line);
				if (text[pos] == '}')
				{
					pos++;
					break;
				}
				if (text[pos] == ',')
				{
					pos++;
					continue;
				}
				// a name (if followed by '=') or a positional value
				string name = null;
				var save = pos;
				var nameStart = pos;
				while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '.' || text[pos] == ':'))
					pos++;
				var candidate = text.Substring(nameStart, pos - nameStart);
				SkipSpace(text, ref pos);
				if (candidate.Length > 0 && pos < text.Length && text[pos] == '=')
				{
					name = candidate;
					pos++;
					SkipSpace(text, ref pos);
				}
				else
					pos = save;
				var (value, quoted) = ReadMarkupValue(text, ref pos, line);
				result.Arguments.Add((name, value, quoted));
			}
			return result;
		}

		(string, bool) ReadMarkupValue(string text, ref int pos, IXmlLineInfo line)
		{
			if (pos < text.Length && (text[pos] == '\'' || text[pos] == '"'))
			{
				var quote = text[pos++];
				var sb = new System.Text.StringBuilder();
				while (pos < text.Length && text[pos] != quote)
				{
					if (text[pos] == '\\' && pos + 1 < text.Length)
						pos++;
					sb.Append(text[pos++]);
				}
				if (pos >= text.Length)
					throw Error($"unterminated quote in {text}", line);
				pos++;
				return (sb.ToString(), true);
			}
			if (pos < text.Length && text[pos] == '{')
			{
				var start = pos;
				var depth = 0;
				char inQuote = '\0';
				for (; pos < text.Length; pos++)
				{
					var c = text[pos];
					if (inQuote != '\0')
					{
						if (c == inQuote)
							inQuote = '\0';
						continue;
					}
					if (c == '\'' || c == '"')
						inQuote = c;
					else if (c == '{')
						depth++;
					else if (c == '}' && --depth == 0)
					{
						pos++;
						break;
					}
				}
				if (depth != 0)
					throw Error($"unbalanced braces in {text}", line);
				return (text.Substring(start, pos - start), false);
			}
			var buffer = new System.Text.StringBuilder();
			while (pos < text.Length && text[pos] != ',' && text[pos] != '}')
			{
				if (text[pos] == '\\' && pos + 1 < text.Length)
					pos++;
				buffer.Append(text[pos++]);
			}
			return (buffer.ToString().Trim(), false);
		}

		static void SkipSpace(string text, ref int pos)
		{
			while (pos < text.Length && char.IsWhiteSpace(text[pos]))
				pos++;
		}

		// --- helpers ----------------------------------------------------------------------------------------------

		IServiceProvider Services(object target, object targetProperty, Parents parents, Scope scope, IXmlLineInfo line, XElement node)
		{
			var sp = new XamlServiceProvider();
			var chain = new List<object>();
			if (target != null)
				chain.Add(target);
			for (var p = parents; p != null; p = p.Next)
				if (p.Value != target)
					chain.Add(p.Value);
			if (chain.Count == 0)
				chain.Add(root);
			var provider = new SimpleValueTargetProvider(chain.ToArray(), targetProperty, scope);
			sp.Add(typeof(IProvideValueTarget), provider);
			sp.Add(typeof(IReferenceProvider), provider);
			if (node != null)
				sp.Add(typeof(IXamlTypeResolver), new XamlTypeResolver(new NamespaceResolver(node), assembly));
			sp.Add(typeof(IXmlLineInfoProvider), new XmlLineInfoProvider(line ?? new XmlLineInfo()));
			sp.Add(typeof(IRootObjectProvider), new RootObjectProvider(root));
			return sp;
		}

		sealed class RootObjectProvider : IRootObjectProvider
		{
			public RootObjectProvider(object root) { RootObject = root; }
			public object RootObject { get; }
		}

		Type ElementType(XElement node)
		{
			Type[] typeArguments = null;
			var args = XAttr(node, "TypeArguments");
			if (args != null)
				typeArguments = args.Value.Split(',').Select(a => a.Trim()).Where(a => a.Length > 0).Select(a =>
				{
					var colon = a.IndexOf(':');
					var ns = colon < 0 ? node.GetDefaultNamespace().NamespaceName : node.GetNamespaceOfPrefix(a.Substring(0, colon))?.NamespaceName;
					if (ns == null)
						throw Error($"Undeclared xmlns prefix in x:TypeArguments \"{a}\"", args);
					return ResolveType(ns, colon < 0 ? a : a.Substring(colon + 1), null, false, args, node);
				}).ToArray();
			return ResolveType(node.Name.NamespaceName, node.Name.LocalName, typeArguments, false, node, node);
		}

		Type ResolveType(string ns, string local, Type[] typeArguments, bool markupExtension, IXmlLineInfo line, XElement context)
		{
			var type = XamlTypes.Find(ns, local, typeArguments, markupExtension, assembly);
			if (type != null)
				return type;
			var prefix = context?.GetPrefixOfNamespace(ns);
			var shown = string.IsNullOrEmpty(prefix) ? local : prefix + ":" + local;
			throw Error($"Type {shown} not found in xmlns {ns}", line);
		}

		// BindableProperty.IsReadOnly, when the stand-in core has read-only properties.
		static bool IsReadOnly(BindableProperty bp) => bp.GetType().GetProperty("IsReadOnly")?.GetValue(bp) is true;

		// <x:String>text</x:String>, <x:Double>16</x:Double>, <Color>#FFFFFF</Color>: the value is the converted text.
		static bool IsTextValue(XElement node, Type type)
		{
			if (IsPrimitive(type))
				return true;
			if (node.Elements().Any() || node.Attributes().Any(a => !a.IsNamespaceDeclaration && !XamlNs.IsX(a.Name.NamespaceName)) || string.IsNullOrWhiteSpace(node.Value))
				return false;
			return type.IsValueType || type.IsEnum || TypeConverterAttribute.ConverterFor(type) != null;
		}

		static bool IsPrimitive(Type type)
			=> type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(TimeSpan) || type == typeof(DateTime) || type == typeof(Uri) || type == typeof(object);

		static bool IsPropertyElement(XElement e) => e.Name.LocalName.Contains(".");

		static string PropertyName(XElement e) => e.Name.LocalName.Substring(e.Name.LocalName.LastIndexOf('.') + 1);

		bool IsIgnored(XElement e) => ignorable.Contains(e.Name.NamespaceName);

		static XAttribute XAttr(XElement e, string name) => e.Attribute(XName.Get(name, XamlNs.X2009)) ?? e.Attribute(XName.Get(name, XamlNs.X2006));

		XamlParseException Error(string message, IXmlLineInfo line) => new XamlParseException(message, line ?? new XmlLineInfo(), file, null);

		// Every failure leaves as a XamlParseException naming this file and the line (errors from other files keep theirs).
		void Guard(IXmlLineInfo line, Action action)
		{
			try
			{
				action();
			}
			catch (XamlParseException e) when (e.File == null)
			{
				var info = e.XmlInfo != null && e.XmlInfo.HasLineInfo() ? e.XmlInfo : line;
				throw new XamlParseException(e.UnformattedMessage, info, file, e.InnerException ?? e);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				if (e.InnerException is XamlParseException inner && inner.File != null)
					ExceptionDispatchInfo.Capture(inner).Throw();
				throw new XamlParseException(e.InnerException.Message, line, file, e.InnerException);
			}
			catch (Exception e) when (!(e is XamlParseException))
			{
				throw new XamlParseException(e.Message, line, file, e);
			}
		}
	}
}
