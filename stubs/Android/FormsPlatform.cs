// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, FormsAppCompatActivity, the renderers
// and ExportRenderer; the device stand-in makes a renderer for each exported element it shows.
using System;
using Android.Content;
using Android.Emulator;
using Android.OS;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target) { Handler = handler; Target = target; }
        public Type Handler { get; }
        public Type Target { get; }
    }

    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.RuntimePlatform = Device.Android;
            Device.PlatformServices = AndroidDevice.Current;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        internal Application Application { get; private set; }

        protected void LoadApplication(Application application)
        {
            Application = application;
            // The page gets Appearing at once. No native view is built for it here, unlike
            // Xamarin.Forms.
            application.MainPage?.SendAppearing();
        }

        public override void OnBackPressed()
        {
            if (!(Application?.MainPage?.SendBackButtonPressed() ?? false))
                base.OnBackPressed();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
    }

    public class ViewRenderer<TView, TNativeView> : global::Android.Views.View, IVisualElementRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        public ViewRenderer(Context context) : base(context) { }

        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        public void SetElement(VisualElement element)
        {
            TView old = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }

        protected void SetNativeControl(TNativeView control) => Control = control;
    }

    public class ViewRenderer : ViewRenderer<View, global::Android.Views.View>
    {
        public ViewRenderer(Context context) : base(context) { }
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        public ListViewRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
                SetNativeControl(new global::Android.Widget.ListView(Context));
        }
    }
}
