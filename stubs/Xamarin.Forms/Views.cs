// Stand-in for Xamarin.Forms' views: Label, Button, ImageButton, Image, BoxView, ActivityIndicator,
// image sources and formatted text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Label : View
    {
        public string Text { get; set; }
        public FormattedString FormattedText { get; set; }
        public double FontSize { get; set; } = 14;
        public string FontFamily { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public Color TextColor { get; set; } = Color.Default;
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }

        internal override Size Measure()
        {
            string text = Text ?? FormattedText?.ToString() ?? "";
            return new Size(WidthRequest >= 0 ? WidthRequest : text.Length * FontSize * 0.5, HeightRequest >= 0 ? HeightRequest : FontSize * 1.5);
        }
    }

    public class FormattedString
    {
        public IList<Span> Spans { get; } = new List<Span>();

        public override string ToString() => string.Concat(Spans.Select(s => s.Text));
    }

    public class Span
    {
        public string Text { get; set; }
        public Color TextColor { get; set; } = Color.Default;
    }

    public class Button : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; } = 14;
        public FileImageSource Image { get; set; }
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public event EventHandler Clicked;

        public void SendClicked()
        {
            // This stub raises Clicked and runs the command even when IsEnabled is false;
            // Xamarin.Forms does neither for a disabled button.
            Clicked?.Invoke(this, EventArgs.Empty);
            Command?.Execute(CommandParameter);
        }

        internal override Size Measure() => new Size(WidthRequest >= 0 ? WidthRequest : (Text ?? "").Length * 9 + 32, HeightRequest >= 0 ? HeightRequest : 48);
    }

    public class ImageButton : View
    {
        public ImageSource Source { get; set; }
        public Thickness Padding { get; set; }
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public event EventHandler Clicked;

        public void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            Command?.Execute(CommandParameter);
        }
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
        public Aspect Aspect { get; set; }
    }

    public class BoxView : View
    {
        public Color Color { get; set; } = Color.Default;
        public double CornerRadius { get; set; }

        internal override Size Measure() => new Size(WidthRequest >= 0 ? WidthRequest : 40, HeightRequest >= 0 ? HeightRequest : 40);
    }

    public class ActivityIndicator : View
    {
        public bool IsRunning { get; set; }
        public Color Color { get; set; } = Color.Default;
    }

    public abstract class ImageSource
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };

        /// <summary>
        /// Every string becomes a file source here, while Xamarin.Forms turns an absolute non-file
        /// URI into a UriImageSource.
        /// </summary>
        public static implicit operator ImageSource(string file) => FromFile(file);
    }

    public class FileImageSource : ImageSource
    {
        public string File { get; set; }

        public static implicit operator FileImageSource(string file) => new FileImageSource { File = file };

        public override string ToString() => File;
    }
}
