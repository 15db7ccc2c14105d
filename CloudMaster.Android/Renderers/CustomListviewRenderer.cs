/*
 * Android renderer for CustomListview. Whenever a new element is attached, the native list's long
 * presses are passed with their row position to the element's OnItemLongClick, which raises
 * ItemLongClick.
 */
using Android.Content;
using CloudMaster.Customs;
using CloudMaster.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomListview), typeof(CustomListviewRenderer))]
namespace CloudMaster.Droid
{
    public class CustomListviewRenderer : ListViewRenderer
    {
        public CustomListviewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Control.ItemLongClick += (s, args) => (Element as CustomListview).OnItemLongClick(args.Position);
        }
    }
}
