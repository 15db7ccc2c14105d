/*
 * Content page that raises OnOrientationChanged when its size switches between landscape (wider
 * than tall) and portrait.
 */
using System;
using Xamarin.Forms;

namespace CloudMaster.Customs
{
    public class OrientationContentPage : ContentPage
    {
        bool? IsLandscape;

        public event EventHandler<PageOrientationEventArgs> OnOrientationChanged;

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            bool landscape = width > height;
            // The first allocation only records the state; a square size counts as portrait.
            if (IsLandscape.HasValue && IsLandscape != landscape)
                OnOrientationChanged?.Invoke(this, new PageOrientationEventArgs());
            IsLandscape = landscape;
        }
    }
}
