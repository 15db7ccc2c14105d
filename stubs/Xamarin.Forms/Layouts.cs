// Stand-in for Xamarin.Forms' layouts: StackLayout, AbsoluteLayout, Grid, ContentView, Frame, ScrollView.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public abstract class Layout : View
    {
        public Thickness Padding { get; set; }

        internal override void LayoutChildren(double width, double height)
        {
            foreach (var child in LogicalChildren.OfType<VisualElement>())
                child.Layout(Inset(new Rectangle(0, 0, width, height), child, Padding));
        }

        internal override Size Measure()
        {
            var sizes = LogicalChildren.OfType<VisualElement>().Where(c => c.IsVisible).Select(c => c.Measure()).ToList();
            return new Size(WidthRequest >= 0 ? WidthRequest : (sizes.Count == 0 ? 0 : sizes.Max(s => s.Width)) + Padding.HorizontalThickness,
                HeightRequest >= 0 ? HeightRequest : (sizes.Count == 0 ? 0 : sizes.Max(s => s.Height)) + Padding.VerticalThickness);
        }
    }

    public abstract class Layout<T> : Layout where T : View
    {
        protected Layout() { Children = new ElementCollection<T>(this); }

        public IList<T> Children { get; protected set; }

        public override IEnumerable<Element> LogicalChildren => Children;
    }

    public class StackLayout : Layout<View>
    {
        public StackOrientation Orientation { get; set; }
        public double Spacing { get; set; } = 6;

        bool Horizontal => Orientation == StackOrientation.Horizontal;

        internal override Size Measure()
        {
            var sizes = Children.Where(c => c.IsVisible).Select(c => c.Measure()).ToList();
            double along = sizes.Sum(s => Horizontal ? s.Width : s.Height) + Spacing * Math.Max(0, sizes.Count - 1);
            double across = sizes.Count == 0 ? 0 : sizes.Max(s => Horizontal ? s.Height : s.Width);
            return new Size(WidthRequest >= 0 ? WidthRequest : (Horizontal ? along : across) + Padding.HorizontalThickness,
                HeightRequest >= 0 ? HeightRequest : (Horizontal ? across : along) + Padding.VerticalThickness);
        }

        // Children take what they ask for; the expanding ones share what is left.
        internal override void LayoutChildren(double width, double height)
        {
            var shown = Children.Where(c => c.IsVisible).ToList();
            double inner = Horizontal ? width - Padding.HorizontalThickness : height - Padding.VerticalThickness;
            Func<View, bool> expands = c => (Horizontal ? c.HorizontalOptions : c.VerticalOptions).Expands;
            var wanted = shown.Select(c => Horizontal ? c.Measure().Width + c.Margin.HorizontalThickness : c.Measure().Height + c.Margin.VerticalThickness).ToList();
            int expanding = shown.Count(expands);
            double extra = Math.Max(0, inner - wanted.Sum() - Spacing * Math.Max(0, shown.Count - 1)) / Math.Max(1, expanding);
            double at = 0;
            for (int i = 0; i < shown.Count; i++)
            {
                double size = wanted[i] + (expands(shown[i]) ? extra : 0);
                var slot = Horizontal ? new Rectangle(at, 0, size, height) : new Rectangle(0, at, width, size);
                shown[i].Layout(Inset(slot, shown[i], Horizontal ? new Thickness(0, Padding.Top, 0, Padding.Bottom) : new Thickness(Padding.Left, 0, Padding.Right, 0)));
                at += size + Spacing;
            }
        }
    }

    public class AbsoluteLayout : Layout<View>
    {
        public AbsoluteLayout() { base.Children = new AbsoluteList(this); }

        public new AbsoluteList Children => (AbsoluteList)base.Children;

        public class AbsoluteList : ElementCollection<View>
        {
            public AbsoluteList(Element owner) : base(owner) { }

            public void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags)
            {
                SetLayoutBounds(view, bounds);
                SetLayoutFlags(view, flags);
                Add(view);
            }
        }

        public static void SetLayoutBounds(View view, Rectangle bounds) => view.LayoutBounds = bounds;
        public static void SetLayoutFlags(View view, AbsoluteLayoutFlags flags) => view.LayoutFlags = flags;

        internal override void LayoutChildren(double width, double height)
        {
            foreach (var child in Children)
            {
                Rectangle b = child.LayoutBounds;
                Size size = child.Measure();
                // Only the All flag makes bounds proportional here, and any other mix of flags is
                // treated as absolute, whereas Xamarin.Forms applies each proportional flag on its
                // own.
                bool all = child.LayoutFlags == AbsoluteLayoutFlags.All;
                double w = all ? b.Width * width : (b.Width < 0 ? size.Width : b.Width);
                double h = all ? b.Height * height : (b.Height < 0 ? size.Height : b.Height);
                child.Layout(Inset(new Rectangle(all ? b.X * (width - w) : b.X, all ? b.Y * (height - h) : b.Y, w, h), child, Padding));
            }
        }
    }

    /// <summary>
    /// This Grid has no rows or columns, so every child is laid over the whole area by the base
    /// layout, whereas Xamarin.Forms places children in their row and column cells.
    /// </summary>
    public class Grid : Layout<View>
    {
    }

    public class ContentView : Layout
    {
        View content;

        public View Content { get => content; set => content = Adopt(value); }

        public override IEnumerable<Element> LogicalChildren => content == null ? base.LogicalChildren : new Element[] { content };
    }

    public class Frame : ContentView
    {
        public Frame() { Padding = 20; }

        public float CornerRadius { get; set; }
        public bool HasShadow { get; set; } = true;
        public Color BorderColor { get; set; } = Color.Default;
    }

    /// <summary>
    /// Content is laid out to the viewport's size and nothing scrolls here, whereas Xamarin.Forms'
    /// ScrollView lets its content be larger than the view and scroll.
    /// </summary>
    public class ScrollView : Layout
    {
        View content;

        public View Content { get => content; set => content = Adopt(value); }

        public override IEnumerable<Element> LogicalChildren => content == null ? base.LogicalChildren : new Element[] { content };
    }
}
