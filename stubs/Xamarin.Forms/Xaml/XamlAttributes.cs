// Stand-in for Xamarin.Forms.Xaml (Xamarin.Forms.Core / Xamarin.Forms.Xaml): XAML attributes, XamlParseException, XmlLineInfo.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Xamarin.Forms.Xaml
{
	[Flags]
	public enum XamlCompilationOptions
	{
		Skip = 1 << 0,
		Compile = 1 << 1,
	}

	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
	public sealed partial class XamlCompilationAttribute : Attribute
	{
		public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
		public XamlCompilationOptions XamlCompilationOptions { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed partial class XamlFilePathAttribute : Attribute
	{
		public XamlFilePathAttribute(string filePath = "") { FilePath = filePath; }
		public string FilePath { get; }

		// "Views\\Start\\Styles.xaml" -> "Views/Start/Styles.xaml"
		internal static string Normalize(string path) => path?.Replace('\\', '/').TrimStart('/');
	}

	// Written by the build step (Xamarin.Forms.targets) once per XAML file of an assembly.
	[AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true)]
	public sealed partial class XamlResourceIdAttribute : Attribute
	{
		public XamlResourceIdAttribute(string resourceId, string path, Type type)
		{
			ResourceId = resourceId;
			Path = path;
			Type = type;
		}

		public string ResourceId { get; set; }
		public string Path { get; set; }
		public Type Type { get; set; }

		static IEnumerable<XamlResourceIdAttribute> Of(Assembly assembly) => assembly.GetCustomAttributes<XamlResourceIdAttribute>();

		public static string GetResourceIdForType(Type type) => Of(type.Assembly).FirstOrDefault(a => a.Type == type)?.ResourceId;

		public static string GetPathForType(Type type) => Of(type.Assembly).FirstOrDefault(a => a.Type == type)?.Path;

		public static string GetResourceIdForPath(Assembly assembly, string path)
			=> Of(assembly).FirstOrDefault(a => string.Equals(a.Path, path, StringComparison.OrdinalIgnoreCase))?.ResourceId;

		public static Type GetTypeForResourceId(Assembly assembly, string resourceId) => Of(assembly).FirstOrDefault(a => a.ResourceId == resourceId)?.Type;

		public static Type GetTypeForPath(Assembly assembly, string path)
			=> Of(assembly).FirstOrDefault(a => string.Equals(a.Path, path, StringComparison.OrdinalIgnoreCase))?.Type;

		internal static XamlResourceIdAttribute ForPath(Assembly assembly, string path)
			=> Of(assembly).FirstOrDefault(a => string.Equals(a.Path, path, StringComparison.OrdinalIgnoreCase));
	}

	public partial class XmlLineInfo : IXmlLineInfo
	{
		readonly bool hasLineInfo;

		public XmlLineInfo() { }

		public XmlLineInfo(int linenumber, int lineposition)
		{
			hasLineInfo = true;
			LineNumber = linenumber;
			LinePosition = lineposition;
		}

		public bool HasLineInfo() => hasLineInfo;
		public int LineNumber { get; }
		public int LinePosition { get; }
	}

	public partial class XamlParseException : Exception
	{
		readonly string unformattedMessage;

		public XamlParseException() { }

		public XamlParseException(string message) : base(message) { unformattedMessage = message; }

		public XamlParseException(string message, Exception innerException) : base(message, innerException) { unformattedMessage = message; }

		public XamlParseException(string message, IXmlLineInfo xmlInfo, Exception innerException = null)
			: base(FormatMessage(message, xmlInfo, null), innerException)
		{
			unformattedMessage = message;
			XmlInfo = xmlInfo;
		}

		// The loader names the XAML file: "src/Views/Start/LoginPage.xaml(12,9): message".
		internal XamlParseException(string message, IXmlLineInfo xmlInfo, string file, Exception innerException)
			: base(FormatMessage(message, xmlInfo, file), innerException)
		{
			unformattedMessage = message;
			XmlInfo = xmlInfo;
			File = file;
		}

		public IXmlLineInfo XmlInfo { get; private set; }
		public string File { get; private set; }
		internal string UnformattedMessage => unformattedMessage ?? Message;

		static string FormatMessage(string message, IXmlLineInfo xmlinfo, string file)
		{
			var hasLine = xmlinfo != null && xmlinfo.HasLineInfo();
			if (file != null)
				return hasLine ? $"{file}({xmlinfo.LineNumber},{xmlinfo.LinePosition}): {message}" : $"{file}: {message}";
			return hasLine ? $"Position {xmlinfo.LineNumber}:{xmlinfo.LinePosition}. {message}" : message;
		}
	}
}
