// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Device (the console head is the Android head), OnPlatform/OnIdiom,
// DependencyService, MessagingCenter and Command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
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

	// Implementations registered by [assembly: Dependency(typeof(X))] in any loaded assembly or by Register.
	public static partial class DependencyService
	{
		static readonly object gate = new object();
		static readonly List<Type> types = new List<Type>();
		static readonly Dictionary<Type, Type> explicitTypes = new Dictionary<Type, Type>();
		static readonly Dictionary<Type, object> globals = new Dictionary<Type, object>();
		static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

		public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
		{
			lock (gate)
			{
				Scan();
				if (fetchTarget == DependencyFetchTarget.GlobalInstance && globals.TryGetValue(typeof(T), out var instance))
					return (T)instance;
				if (!explicitTypes.TryGetValue(typeof(T), out var impl))
					impl = types.FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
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

		public static void Register<T>() where T : class => Register<T, T>();

		public static void Register<T, TImpl>() where T : class where TImpl : class, T
		{
			lock (gate)
			{
				explicitTypes[typeof(T)] = typeof(TImpl);
				globals.Remove(typeof(T));
			}
		}

		public static void RegisterSingleton<T>(T instance) where T : class
		{
			lock (gate)
			{
				explicitTypes[typeof(T)] = instance.GetType();
				globals[typeof(T)] = instance;
			}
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

	public static partial class MessagingCenter
	{
		sealed class Subscription
		{
			public WeakReference Subscriber;
			public string Message;
			public Type SenderType;
			public Type ArgsType;
			public Delegate Callback;
			public object Source;
		}

		static readonly List<Subscription> subscriptions = new List<Subscription>();

		public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
			=> Add(subscriber, message, typeof(TSender), typeof(TArgs), callback, source);

		public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
			=> Add(subscriber, message, typeof(TSender), null, callback, source);

		public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class => Deliver(sender, message, typeof(TSender), typeof(TArgs), args);

		public static void Send<TSender>(TSender sender, string message) where TSender : class => Deliver(sender, message, typeof(TSender), null, null);

		public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), typeof(TArgs));

		public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), null);

		static void Add(object subscriber, string message, Type sender, Type args, Delegate callback, object source)
		{
			lock (subscriptions)
				subscriptions.Add(new Subscription { Subscriber = new WeakReference(subscriber), Message = message, SenderType = sender, ArgsType = args, Callback = callback, Source = source });
		}

		static void Remove(object subscriber, string message, Type sender, Type args)
		{
			lock (subscriptions)
				subscriptions.RemoveAll(s => s.Subscriber.Target == subscriber && s.Message == message && s.SenderType == sender && s.ArgsType == args);
		}

		static void Deliver(object sender, string message, Type senderType, Type argsType, object args)
		{
			List<Subscription> matching;
			lock (subscriptions)
			{
				subscriptions.RemoveAll(s => !s.Subscriber.IsAlive);
				matching = subscriptions.Where(s => s.Message == message && s.SenderType == senderType && s.ArgsType == argsType && (s.Source == null || s.Source == sender)).ToList();
			}
			foreach (var s in matching)
				if (argsType == null)
					s.Callback.DynamicInvoke(sender);
				else
					s.Callback.DynamicInvoke(sender, args);
		}
	}

	public partial class Command : ICommand
	{
		readonly Action<object> execute;
		readonly Func<object, bool> canExecute;

		public Command(Action<object> execute) { this.execute = execute; }
		public Command(Action execute) : this(o => execute()) { }
		public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute) { this.canExecute = canExecute; }
		public Command(Action execute, Func<bool> canExecute) : this(o => execute()) { this.canExecute = o => canExecute(); }

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);
		public void Execute(object parameter) => execute(parameter);
		public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
	}

	public sealed partial class Command<T> : Command
	{
		public Command(Action<T> execute) : base(o => execute((T)o)) { }
		public Command(Action<T> execute, Func<T, bool> canExecute) : base(o => execute((T)o), o => canExecute((T)o)) { }
	}
}
