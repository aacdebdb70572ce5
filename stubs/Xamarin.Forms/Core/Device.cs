// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Device (the console head is the Android head), OnPlatform/OnIdiom
// and DependencyService.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public static partial class Device
	{
		public const string iOS = "iOS";
		public const string Android = "Android";
		public const string UWP = "UWP";
		public const string macOS = "macOS";
		public const string GTK = "GTK";
		public const string Tizen = "Tizen";
		public const string WPF = "WPF";

		public static string RuntimePlatform => Android;
		public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;

		public static void BeginInvokeOnMainThread(Action action) => UiThread.Post(action);

		static readonly HashSet<Timer> timers = new HashSet<Timer>();

		// Ticks come back on the UI thread; they never count as outstanding work.
		public static void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			var running = true;
			timer = new Timer(_ => UiThread.PostTick(() =>
			{
				if (!running)
					return;
				if (!callback())
				{
					running = false;
					lock (timers)
						timers.Remove(timer);
					timer.Dispose();
				}
			}), null, Timeout.Infinite, Timeout.Infinite);
			lock (timers)
				timers.Add(timer);
			timer.Change(interval, interval);
		}

		// A new launch of the app (host start) ends the timers of the one before, as a new process would.
		public static void StopTimers()
		{
			lock (timers)
			{
				foreach (var timer in timers)
					timer.Dispose();
				timers.Clear();
			}
		}

		// Android sizes (sp).
		public static double GetNamedSize(NamedSize size, Type targetElementType)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Header: return 96;
				case NamedSize.Title: return 24;
				case NamedSize.Subtitle: return 16;
				case NamedSize.Caption: return 12;
				default: return 14;
			}
		}

		public static double GetNamedSize(NamedSize size, Element targetElement) => GetNamedSize(size, targetElement?.GetType());
		public static double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => GetNamedSize(size, targetElementType);
	}

	[ContentProperty(nameof(Platforms))]
	public partial class OnPlatform<T>
	{
		bool hasDefault;
		T defaultValue;

		public OnPlatform() { Platforms = new List<On>(); }

		public T Default
		{
			get => defaultValue;
			set
			{
				hasDefault = true;
				defaultValue = value;
			}
		}

		public IList<On> Platforms { get; private set; }

		[Obsolete] public T Android { get => Get(Device.Android); set => Set(Device.Android, value); }
		[Obsolete] public T iOS { get => Get(Device.iOS); set => Set(Device.iOS, value); }
		[Obsolete] public T WinPhone { get => Get("WinPhone"); set => Set("WinPhone", value); }

		T Get(string platform)
		{
			var on = Platforms.FirstOrDefault(p => p.Platform.Contains(platform));
			return on != null ? (T)ValueConverter.To(on.Value, typeof(T)) : default(T);
		}

		void Set(string platform, T value) => Platforms.Add(new On { Platform = new List<string> { platform }, Value = value });

		public static implicit operator T(OnPlatform<T> onPlatform)
		{
			foreach (var on in onPlatform.Platforms)
				if (on.Platform != null && on.Platform.Contains(Device.RuntimePlatform))
					return (T)ValueConverter.To(on.Value, typeof(T));
			return onPlatform.hasDefault ? onPlatform.defaultValue : default(T);
		}
	}

	[ContentProperty(nameof(Value))]
	public sealed partial class On
	{
		public IList<string> Platform { get; set; }
		public object Value { get; set; }
	}

	public partial class OnIdiom<T>
	{
		bool isPhoneSet, isTabletSet, isDesktopSet, isDefaultSet;
		T phone, tablet, desktop, defaultValue;

		public T Phone { get => phone; set { isPhoneSet = true; phone = value; } }
		public T Tablet { get => tablet; set { isTabletSet = true; tablet = value; } }
		public T Desktop { get => desktop; set { isDesktopSet = true; desktop = value; } }
		public T TV { get; set; }
		public T Watch { get; set; }
		public T Default { get => defaultValue; set { isDefaultSet = true; defaultValue = value; } }

		public static implicit operator T(OnIdiom<T> onIdiom)
		{
			switch (Device.Idiom)
			{
				case TargetIdiom.Phone when onIdiom.isPhoneSet: return onIdiom.phone;
				case TargetIdiom.Tablet when onIdiom.isTabletSet: return onIdiom.tablet;
				case TargetIdiom.Desktop when onIdiom.isDesktopSet: return onIdiom.desktop;
			}
			return onIdiom.isDefaultSet ? onIdiom.defaultValue : default(T);
		}
	}

	public enum DependencyFetchTarget { GlobalInstance, NewInstance }

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public partial class DependencyAttribute : Attribute
	{
		public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
		public Type Implementor { get; private set; }
	}

	// Implementations registered by [assembly: Dependency(typeof(X))] in any loaded assembly.
	public static partial class DependencyService
	{
		static readonly object gate = new object();
		static readonly List<Type> types = new List<Type>();
		static readonly Dictionary<Type, object> globals = new Dictionary<Type, object>();
		static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

		public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
		{
			lock (gate)
			{
				Scan();
				if (fetchTarget == DependencyFetchTarget.GlobalInstance && globals.TryGetValue(typeof(T), out var instance))
					return (T)instance;
				var impl = types.FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
				if (impl == null)
					return null;
				var created = (T)Activator.CreateInstance(impl);
				if (fetchTarget == DependencyFetchTarget.GlobalInstance)
					globals[typeof(T)] = created;
				return created;
			}
		}

		// A new launch of the app (host start) makes its services anew, as a new process would.
		public static void ResetInstances()
		{
			lock (gate)
				globals.Clear();
		}

		static void Scan()
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (!scanned.Add(assembly) || assembly.IsDynamic)
					continue;
				foreach (var a in assembly.GetCustomAttributes<DependencyAttribute>())
					if (!types.Contains(a.Implementor))
						types.Add(a.Implementor);
			}
		}
	}
}
