// Stand-in for Xamarin.Forms' element tree: Element, VisualElement, View and their parents,
// names, bindings, and a plain layout pass that gives each element its Width and Height.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    public class Element
    {
        object bindingContext;
        internal Dictionary<string, object> Names;
        internal readonly List<KeyValuePair<PropertyInfo, string>> Bindings = new List<KeyValuePair<PropertyInfo, string>>();

        public Element Parent { get; set; }
        public string StyleId { get; set; }

        public object BindingContext
        {
            get => bindingContext ?? Parent?.BindingContext;
            set { bindingContext = value; ApplyBindings(); }
        }

        public virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        /// <summary>
        /// In this stub a binding reads its path once, when BindingContext is set on this element
        /// or an ancestor. It is not updated when the source later raises PropertyChanged, as
        /// Xamarin.Forms bindings are.
        /// </summary>
        void ApplyBindings()
        {
            foreach (var binding in Bindings)
            {
                object source = BindingContext;
                object value = binding.Value == "." ? source : source?.GetType().GetProperty(binding.Value)?.GetValue(source);
                binding.Key.SetValue(this, XamlLoader.ConvertTo(value, binding.Key.PropertyType, GetType()));
            }
            foreach (var child in LogicalChildren)
                child.ApplyBindings();
        }

        public void SetBinding(BindableProperty targetProperty, string path) =>
            Bindings.Add(new KeyValuePair<PropertyInfo, string>(GetType().GetProperty(targetProperty.PropertyName), path));

        public T FindByName<T>(string name)
        {
            for (Element e = this; e != null; e = e.Parent)
                if (e.Names != null && e.Names.TryGetValue(name, out object found))
                    return (T)found;
            return default(T);
        }

        internal T Adopt<T>(T child) where T : Element
        {
            if (child != null)
                child.Parent = this;
            return child;
        }
    }

    public sealed class BindableProperty
    {
        internal BindableProperty(string propertyName) { PropertyName = propertyName; }

        public string PropertyName { get; }
    }

    public class ElementCollection<T> : Collection<T> where T : Element
    {
        readonly Element owner;

        public ElementCollection(Element owner) { this.owner = owner; }

        protected override void InsertItem(int index, T item) => base.InsertItem(index, owner.Adopt(item));
        protected override void SetItem(int index, T item) => base.SetItem(index, owner.Adopt(item));
    }

    public class VisualElement : Element
    {
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public double Opacity { get; set; } = 1;
        public Color BackgroundColor { get; set; } = Color.Default;
        public double WidthRequest { get; set; } = -1;
        public double HeightRequest { get; set; } = -1;
        public FlowDirection FlowDirection { get; set; }
        public Rectangle Bounds { get; private set; }
        public double Width => Bounds.Width;
        public double Height => Bounds.Height;

        public void Layout(Rectangle bounds)
        {
            bool resized = bounds.Width != Width || bounds.Height != Height;
            Bounds = bounds;
            if (resized)
                OnSizeAllocated(bounds.Width, bounds.Height);
            LayoutChildren(bounds.Width, bounds.Height);
        }

        protected virtual void OnSizeAllocated(double width, double height) { }

        internal virtual void LayoutChildren(double width, double height)
        {
            foreach (var child in LogicalChildren.OfType<VisualElement>())
                child.Layout(Inset(new Rectangle(0, 0, width, height), child));
        }

        internal static Rectangle Inset(Rectangle r, VisualElement child, Thickness padding = default(Thickness))
        {
            Thickness m = (child as View)?.Margin ?? default(Thickness);
            return new Rectangle(r.X + padding.Left + m.Left, r.Y + padding.Top + m.Top,
                Math.Max(0, r.Width - padding.HorizontalThickness - m.HorizontalThickness),
                Math.Max(0, r.Height - padding.VerticalThickness - m.VerticalThickness));
        }

        // The size an element asks for when its parent stacks it.
        internal virtual Size Measure()
        {
            return new Size(WidthRequest >= 0 ? WidthRequest : 48, HeightRequest >= 0 ? HeightRequest : 48);
        }

        // Ends at the opacity once the animation's time has passed; false as it was not cancelled.
        public async Task<bool> FadeTo(double opacity, uint length = 250, Easing easing = null)
        {
            // The easing argument is ignored and Opacity changes in one step after the delay,
            // while Xamarin.Forms moves it along the easing curve during the animation.
            await Task.Delay((int)length);
            Opacity = opacity;
            return false;
        }
    }

    public struct Size
    {
        public double Width, Height;

        public Size(double width, double height) { Width = width; Height = height; }
    }

    public class View : VisualElement
    {
        internal Rectangle LayoutBounds = new Rectangle(0, 0, -1, -1);
        internal AbsoluteLayoutFlags LayoutFlags;

        public Thickness Margin { get; set; }
        public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Fill;
        public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;
        public IList<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();
    }

    public class TapGestureRecognizer
    {
        public System.Windows.Input.ICommand Command { get; set; }
        public object CommandParameter { get; set; }
    }
}
