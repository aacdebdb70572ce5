// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): bindable objects and properties.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

	public partial class BindableProperty
	{
		public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
		public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
		public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
		public delegate object CoerceValueDelegate(BindableObject bindable, object value);
		public delegate object CreateDefaultValueDelegate(BindableObject bindable);

		public string PropertyName { get; private set; }
		public Type ReturnType { get; private set; }
		public Type DeclaringType { get; private set; }
		public object DefaultValue { get; private set; }
		public BindingMode DefaultBindingMode { get; private set; }
		internal BindingPropertyChangedDelegate PropertyChanged;
		internal BindingPropertyChangingDelegate PropertyChanging;
		internal ValidateValueDelegate ValidateValue;
		internal CoerceValueDelegate CoerceValue;
		internal CreateDefaultValueDelegate DefaultValueCreator;

		public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay,
			ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
			CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
		{
			if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
				defaultValue = Activator.CreateInstance(returnType);
			return new BindableProperty
			{
				PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType, DefaultValue = defaultValue,
				DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode,
				ValidateValue = validateValue, PropertyChanged = propertyChanged, PropertyChanging = propertyChanging,
				CoerceValue = coerceValue, DefaultValueCreator = defaultValueCreator,
			};
		}

		public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode = BindingMode.OneWay,
			ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
			CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
			=> Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);

		// Converts a value to the property's type (numbers, implicit operators, type converters, enums, strings);
		// false when it cannot be (Forms then leaves the property as it is).
		internal bool TryConvert(ref object value)
		{
			var type = Nullable.GetUnderlyingType(ReturnType) ?? ReturnType;
			if (value == null)
				return !ReturnType.IsValueType || type != ReturnType;
			try
			{
				value = ValueConverter.To(value, ReturnType);
			}
			catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is ArgumentException || e is OverflowException)
			{
				return false;
			}
			return type.IsInstanceOfType(value);
		}

		public override string ToString() => DeclaringType?.Name + "." + PropertyName;
	}

	public abstract partial class BindableObject : INotifyPropertyChanged, IDynamicResourceHandler
	{
		internal sealed class Slot
		{
			public object Value;
			public bool IsSet;
			public bool FromStyle;
			public BindingExpression Binding;
			public string DynamicKey;
		}

		public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject), null,
			propertyChanged: (b, o, n) => b.BindingContextPropertyChanged());

		readonly Dictionary<BindableProperty, Slot> slots = new Dictionary<BindableProperty, Slot>();
		bool contextInherited;

		public event PropertyChangedEventHandler PropertyChanged;
		public event PropertyChangingEventHandler PropertyChanging;
		public event EventHandler BindingContextChanged;

		public object BindingContext
		{
			get => GetValue(BindingContextProperty);
			set => SetValue(BindingContextProperty, value);
		}

		internal Slot GetSlot(BindableProperty property, bool create)
		{
			if (!slots.TryGetValue(property, out var slot) && create)
			{
				slot = new Slot();
				slot.Value = property.DefaultValueCreator != null ? property.DefaultValueCreator(this) : property.DefaultValue;
				slots[property] = slot;
			}
			return slot;
		}

		public object GetValue(BindableProperty property)
		{
			if (property == null)
				throw new ArgumentNullException(nameof(property));
			var slot = GetSlot(property, property.DefaultValueCreator != null);
			return slot != null ? slot.Value : property.DefaultValue;
		}

		public bool IsSet(BindableProperty targetProperty) => GetSlot(targetProperty, false)?.IsSet == true;

		public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, false, false);

		public void ClearValue(BindableProperty property)
		{
			var slot = GetSlot(property, false);
			if (slot == null)
				return;
			var old = slot.Value;
			slot.IsSet = false;
			slot.FromStyle = false;
			Changed(property, slot, old, property.DefaultValueCreator != null ? property.DefaultValueCreator(this) : property.DefaultValue);
		}

		// fromBinding: the value comes from the property's own binding (does not flow back); fromStyle: a style setter.
		internal void SetValueCore(BindableProperty property, object value, bool fromBinding, bool fromStyle)
		{
			var slot = GetSlot(property, true);
			if (fromStyle && slot.IsSet && !slot.FromStyle)
				return;
			if (!property.TryConvert(ref value))
			{
				System.Diagnostics.Debug.WriteLine($"SetValue: cannot convert {value} to type '{property.ReturnType}'");
				return;
			}
			if (property.ValidateValue != null && !property.ValidateValue(this, value))
				throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
			if (property.CoerceValue != null)
				value = property.CoerceValue(this, value);
			if (property == BindingContextProperty && !fromStyle)
				contextInherited = false;
			slot.IsSet = true;
			slot.FromStyle = fromStyle;
			if (!fromBinding && !fromStyle && slot.DynamicKey != null)
				slot.DynamicKey = null;
			var old = slot.Value;
			if (Equals(old, value))
				return;
			Changed(property, slot, old, value);
			if (!fromBinding && slot.Binding != null)
				slot.Binding.TargetChanged();
		}

		void Changed(BindableProperty property, Slot slot, object old, object value)
		{
			property.PropertyChanging?.Invoke(this, old, value);
			OnPropertyChanging(property.PropertyName);
			slot.Value = value;
			property.PropertyChanged?.Invoke(this, old, value);
			OnPropertyChanged(property.PropertyName);
		}

		public void SetBinding(BindableProperty targetProperty, BindingBase binding)
		{
			var slot = GetSlot(targetProperty, true);
			slot.Binding?.Detach();
			slot.Binding = null;
			if (binding == null)
				return;
			slot.Binding = new BindingExpression(this, targetProperty, binding);
			slot.Binding.Apply();
		}

		public static void SetInheritedBindingContext(BindableObject bindable, object value)
		{
			if (bindable == null)
				return;
			var slot = bindable.GetSlot(BindingContextProperty, true);
			if (slot.IsSet && !bindable.contextInherited)
				return;
			if (slot.Binding != null)
			{
				slot.Binding.Apply();
				return;
			}
			bindable.contextInherited = true;
			var old = slot.Value;
			if (ReferenceEquals(old, value))
				return;
			bindable.Changed(BindingContextProperty, slot, old, value);
			bindable.contextInherited = true;
		}

		void BindingContextPropertyChanged()
		{
			foreach (var slot in slots.Values.ToList())
				if (slot.Binding != null && slot.Binding.UsesContext)
					slot.Binding.Apply();
			OnBindingContextChanged();
		}

		protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
			=> PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

		protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
			=> PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

		// Dynamic resources: the value follows the key, looked up the element tree up to Application.Current.Resources.
		public void SetDynamicResource(BindableProperty property, string key) => SetDynamicResource(property, key, false);

		internal void SetDynamicResource(BindableProperty property, string key, bool fromStyle)
		{
			var slot = GetSlot(property, true);
			if (fromStyle && slot.IsSet && !slot.FromStyle)
				return;
			slot.DynamicKey = key;
			slot.FromStyle = fromStyle;
			if (!(this is Element))
				Application.TrackDynamic(this);
			ResolveDynamic(property, slot);
		}

		void IDynamicResourceHandler.SetDynamicResource(BindableProperty property, string key) => SetDynamicResource(property, key);

		internal void ResolveDynamicResources(string changedKey = null)
		{
			foreach (var pair in slots.ToList())
				if (pair.Value.DynamicKey != null && (changedKey == null || changedKey == pair.Value.DynamicKey))
					ResolveDynamic(pair.Key, pair.Value);
		}

		void ResolveDynamic(BindableProperty property, Slot slot)
		{
			var key = slot.DynamicKey;
			if (FindResource(key, out var value))
			{
				SetValueCore(property, value, true, slot.FromStyle);
				slot.DynamicKey = key;
			}
		}

		internal virtual object ParentBindingContext => null;

		internal virtual bool FindResource(string key, out object value)
		{
			var app = Application.Current;
			value = null;
			return app != null && app.Resources.TryGetValue(key, out value);
		}
	}

	public interface IDynamicResourceHandler
	{
		void SetDynamicResource(BindableProperty property, string key);
	}

	public static partial class BindableObjectExtensions
	{
		public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
			IValueConverter converter = null, string stringFormat = null)
			=> self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
	}
}

namespace Xamarin.Forms.Internals
{
	public partial class DynamicResource
	{
		public DynamicResource(string key) { Key = key; }
		public string Key { get; private set; }
	}

	// Value conversion shared by SetValue, bindings and styles.
	public static partial class ValueConverter
	{
		public static object To(object value, Type type)
		{
			if (value == null || type == null || type == typeof(object) || type.IsInstanceOfType(value))
				return value;
			var target = Nullable.GetUnderlyingType(type) ?? type;
			if (target.IsInstanceOfType(value))
				return value;
			var implicitOp = FindImplicit(value.GetType(), target);
			if (implicitOp != null)
				return implicitOp.Invoke(null, new[] { value });
			if (value is string s)
			{
				var converter = TypeConverterAttribute.ConverterFor(target);
				if (converter != null)
					return converter.ConvertFromInvariantString(s);
				if (target.IsEnum)
					return Enum.Parse(target, s, true);
			}
			if (target == typeof(string))
				return System.Convert.ToString(value, CultureInfo.CurrentCulture);
			if (value is IConvertible && (target.IsPrimitive || target == typeof(decimal) || target.IsEnum))
			{
				try
				{
					return target.IsEnum ? Enum.ToObject(target, value) : System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{
				}
			}
			return value;
		}

		static MethodInfo FindImplicit(Type from, Type to)
		{
			foreach (var t in new[] { to, from })
				foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
					if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to)
					{
						var p = m.GetParameters();
						if (p.Length == 1 && p[0].ParameterType.IsAssignableFrom(from))
							return m;
					}
			return null;
		}
	}
}
