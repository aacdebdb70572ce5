// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): value types, enums, brushes and easings.
using System;
using System.Diagnostics;
using System.Globalization;

namespace Xamarin.Forms
{
	[TypeConverter(typeof(ColorTypeConverter))]
	[DebuggerDisplay("R={R}, G={G}, B={B}, A={A}")]
	public partial struct Color
	{
		readonly bool isDefault;

		Color(bool isDefault) : this() { this.isDefault = isDefault; R = G = B = A = -1; }

		public Color(double r, double g, double b, double a)
		{
			isDefault = false;
			R = Clamp(r);
			G = Clamp(g);
			B = Clamp(b);
			A = Clamp(a);
		}

		public Color(double r, double g, double b) : this(r, g, b, 1) { }
		public Color(double value) : this(value, value, value, 1) { }

		static double Clamp(double v) => Math.Min(1, Math.Max(0, v));

		public double R { get; }
		public double G { get; }
		public double B { get; }
		public double A { get; }
		public bool IsDefault => isDefault;

		public static Color Default => new Color(true);
		public static readonly Color Transparent = FromRgba(255, 255, 255, 0);
		public static readonly Color White = FromRgb(255, 255, 255);
		public static readonly Color Black = FromRgb(0, 0, 0);
		public static readonly Color Red = FromRgb(255, 0, 0);
		public static readonly Color Green = FromRgb(0, 128, 0);
		public static readonly Color Blue = FromRgb(0, 0, 255);
		public static readonly Color Gray = FromRgb(128, 128, 128);
		public static readonly Color LightGray = FromRgb(211, 211, 211);
		public static readonly Color DarkGray = FromRgb(169, 169, 169);
		public static readonly Color DarkGoldenrod = FromRgb(184, 134, 11);
		public static readonly Color DarkGreen = FromRgb(0, 100, 0);
		public static readonly Color DarkKhaki = FromRgb(189, 183, 107);

		public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
		public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
		public static Color FromRgb(double r, double g, double b) => new Color(r, g, b, 1);
		public static Color FromRgba(double r, double g, double b, double a) => new Color(r, g, b, a);

		// "#RGB", "#ARGB", "#RRGGBB", "#AARRGGBB" (the '#' is optional).
		public static Color FromHex(string hex)
		{
			if (hex == null)
				return Default;
			hex = hex.Trim().TrimStart('#');
			int Digit(int i) => int.Parse(hex.Substring(i, 1), NumberStyles.HexNumber) * 17;
			int Pair(int i) => int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber);
			switch (hex.Length)
			{
				case 3: return FromRgb(Digit(0), Digit(1), Digit(2));
				case 4: return FromRgba(Digit(1), Digit(2), Digit(3), Digit(0));
				case 6: return FromRgb(Pair(0), Pair(2), Pair(4));
				case 8: return FromRgba(Pair(2), Pair(4), Pair(6), Pair(0));
				default: return Default;
			}
		}


		public string ToHex()
		{
			int C(double v) => (int)Math.Round(v * 255);
			return isDefault ? "Default" : $"#{C(A):X2}{C(R):X2}{C(G):X2}{C(B):X2}";
		}

		public override bool Equals(object obj) => obj is Color c && c.isDefault == isDefault && c.R == R && c.G == G && c.B == B && c.A == A;
		public override int GetHashCode() => (R, G, B, A, isDefault).GetHashCode();
		public static bool operator ==(Color a, Color b) => a.Equals(b);
		public static bool operator !=(Color a, Color b) => !a.Equals(b);
		public override string ToString() => ToHex();
	}

	[TypeConverter(typeof(ThicknessTypeConverter))]
	public partial struct Thickness
	{
		public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
		public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }

		public Thickness(double left, double top, double right, double bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public double Left { get; set; }
		public double Top { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }
		public double HorizontalThickness => Left + Right;
		public double VerticalThickness => Top + Bottom;

		public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);
		public override string ToString() => $"{Left},{Top},{Right},{Bottom}";
	}

	public enum LayoutAlignment { Start, Center, End, Fill }

	[TypeConverter(typeof(LayoutOptionsConverter))]
	public partial struct LayoutOptions
	{
		public LayoutOptions(LayoutAlignment alignment, bool expands)
		{
			Alignment = alignment;
			Expands = expands;
		}

		public LayoutAlignment Alignment { get; set; }
		public bool Expands { get; set; }

		public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
		public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
		public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
		public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
		public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
		public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
		public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
		public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
	}

	public enum GridUnitType { Absolute, Star, Auto }

	[TypeConverter(typeof(GridLengthTypeConverter))]
	public partial struct GridLength
	{
		public GridLength(double value) : this(value, GridUnitType.Absolute) { }

		public GridLength(double value, GridUnitType type)
		{
			Value = value;
			GridUnitType = type;
		}

		public double Value { get; }
		public GridUnitType GridUnitType { get; }
		public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
		public bool IsAuto => GridUnitType == GridUnitType.Auto;
		public bool IsStar => GridUnitType == GridUnitType.Star;

		public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
		public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);

		public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);
		public override string ToString() => IsAuto ? "Auto" : IsStar ? Value + "*" : Value.ToString(CultureInfo.InvariantCulture);
	}

	[TypeConverter(typeof(PointTypeConverter))]
	public partial struct Point
	{
		public Point(double x, double y)
		{
			X = x;
			Y = y;
		}

		public double X { get; set; }
		public double Y { get; set; }
		public static Point Zero = new Point();
	}

	public partial struct Size
	{
		public Size(double width, double height)
		{
			Width = width;
			Height = height;
		}

		public double Width { get; set; }
		public double Height { get; set; }
	}

	public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }

	[Flags]
	public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

	public enum TextAlignment { Start, Center, End }
	public enum StackOrientation { Vertical, Horizontal }
	public enum ScrollBarVisibility { Default, Always, Never }
	public enum Aspect { AspectFit, AspectFill, Fill }
	public enum ReturnType { Default, Done, Go, Next, Search, Send }
	public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }

	[TypeConverter(typeof(KeyboardTypeConverter))]
	public partial class Keyboard
	{
		readonly string name;

		Keyboard(string name) { this.name = name; }

		public static Keyboard Default { get; } = new Keyboard("Default");
		public static Keyboard Plain { get; } = new Keyboard("Plain");
		public static Keyboard Text { get; } = new Keyboard("Text");
		public static Keyboard Chat { get; } = new Keyboard("Chat");
		public static Keyboard Email { get; } = new Keyboard("Email");
		public static Keyboard Numeric { get; } = new Keyboard("Numeric");
		public static Keyboard Telephone { get; } = new Keyboard("Telephone");
		public static Keyboard Url { get; } = new Keyboard("Url");

		public override string ToString() => name;
	}

	[TypeConverter(typeof(EasingTypeConverter))]
	public partial class Easing
	{
		readonly Func<double, double> easingFunc;

		public Easing(Func<double, double> easingFunc) { this.easingFunc = easingFunc; }

		public double Ease(double v) => easingFunc(v);

		public static readonly Easing Linear = new Easing(x => x);
		public static readonly Easing SinOut = new Easing(x => Math.Sin(x * Math.PI * 0.5));
		public static readonly Easing SinIn = new Easing(x => 1.0 - Math.Cos(x * Math.PI * 0.5));
		public static readonly Easing SinInOut = new Easing(x => -Math.Cos(Math.PI * x) / 2.0 + 0.5);
		public static readonly Easing CubicIn = new Easing(x => x * x * x);
		public static readonly Easing CubicOut = new Easing(x => Math.Pow(x - 1.0, 3.0) + 1.0);
		public static readonly Easing CubicInOut = new Easing(x => x < 0.5 ? Math.Pow(x * 2.0, 3.0) / 2.0 : (Math.Pow((x - 1) * 2.0, 3.0) + 2.0) / 2.0);
		public static readonly Easing BounceOut = new Easing(x => x);
		public static readonly Easing BounceIn = new Easing(x => x);
		public static readonly Easing SpringIn = new Easing(x => x * x * ((1.70158 + 1) * x - 1.70158));
		public static readonly Easing SpringOut = new Easing(x => (x - 1) * (x - 1) * ((1.70158 + 1) * (x - 1) + 1.70158) + 1);

		public static implicit operator Easing(Func<double, double> func) => new Easing(func);
	}

	[TypeConverter(typeof(BrushTypeConverter))]
	public abstract partial class Brush : BindableObject
	{
		public static Brush Default => new SolidColorBrush(Color.Default);
		public abstract bool IsEmpty { get; }
		public static implicit operator Brush(Color color) => new SolidColorBrush(color);
	}

	public partial class SolidColorBrush : Brush
	{
		public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(SolidColorBrush), Color.Default);

		public SolidColorBrush() { }
		public SolidColorBrush(Color color) { Color = color; }

		public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
		public override bool IsEmpty => Color.IsDefault;
		public override string ToString() => Color.ToHex();
	}
}
