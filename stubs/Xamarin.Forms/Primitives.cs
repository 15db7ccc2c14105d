// Stand-in for Xamarin.Forms' value types and enums (Color, Thickness, LayoutOptions, Rectangle, ...).
using System;
using System.Globalization;

namespace Xamarin.Forms
{
    public struct Color
    {
        public double R, G, B, A;
        public bool IsDefault;

        public Color(double r, double g, double b, double a = 1) { R = r; G = g; B = b; A = a; IsDefault = false; }

        public static readonly Color Default = new Color { IsDefault = true, A = -1 };
        public static readonly Color White = new Color(1, 1, 1);
        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color Transparent = new Color(1, 1, 1, 0);
        public static readonly Color Gray = FromHex("#808080");
        public static readonly Color LightGray = FromHex("#D3D3D3");
        public static readonly Color Beige = FromHex("#F5F5DC");
        public static readonly Color Green = FromHex("#008000");

        // #RRGGBB or #RRGGBBAA
        public static Color FromHex(string hex)
        {
            hex = hex.TrimStart('#');
            Func<int, double> part = i => int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255.0;
            // Eight digits are read with alpha last here, while Xamarin.Forms reads them as
            // #AARRGGBB. Three- and four-digit forms are also not handled.
            return new Color(part(0), part(2), part(4), hex.Length == 8 ? part(6) : 1);
        }

        /// <summary>
        /// Gives hex text here, unlike Xamarin.Forms, whose Color.ToString lists the A, R, G, B and
        /// other components by name.
        /// </summary>
        public override string ToString() => IsDefault ? "Default" : $"#{(int)(R * 255):X2}{(int)(G * 255):X2}{(int)(B * 255):X2}{(int)(A * 255):X2}";
    }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;

        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(double horizontal, double vertical) : this(horizontal, vertical, horizontal, vertical) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

        public double HorizontalThickness => Left + Right;
        public double VerticalThickness => Top + Bottom;

        public static implicit operator Thickness(double uniform) => new Thickness(uniform);
    }

    public struct Rectangle
    {
        public double X, Y, Width, Height;

        public Rectangle(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
    }

    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions
    {
        public LayoutAlignment Alignment;
        public bool Expands;

        public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    [Flags]
    public enum AbsoluteLayoutFlags { None = 0, XProportional = 1, YProportional = 2, WidthProportional = 4, HeightProportional = 8, PositionProportional = 3, SizeProportional = 12, All = 15 }
    public enum StackOrientation { Vertical, Horizontal }
    public enum NamedSize { Default, Micro, Small, Medium, Large }
    public enum TextAlignment { Start, Center, End }
    [Flags]
    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    public enum Aspect { AspectFit, AspectFill, Fill }
    public enum FlowDirection { MatchParent, LeftToRight, RightToLeft }

    public class Easing
    {
        public static readonly Easing Linear = new Easing();
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) { SelectedItem = selectedItem; }
        public object SelectedItem { get; }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item) { Group = group; Item = item; }
        public object Group { get; }
        public object Item { get; }
    }
}
