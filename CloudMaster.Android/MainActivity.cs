using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace CloudMaster.Droid
{
    [Activity(Label = "CloudStorageDrive")]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "cloudmaster", DataHost = "auth")]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public static MainActivity Instance;
        public const int PickFileRequest = 1;
        public TaskCompletionSource<List<string>> PickedFiles;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Set before LoadApplication, because App's pages and dependency services may reach
            // the activity while it is being built.
            Instance = this;
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            App.RedVal = Intent?.Data?.GetQueryParameter("code"); // the OneDrive sign-in redirect
            LoadApplication(new App());
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode != PickFileRequest)
                return;
            if (resultCode != Result.Ok)
            {
                // A cancelled or failed pick completes the task with null, not with an empty list.
                PickedFiles?.TrySetResult(null);
                return;
            }
            var files = new List<string>();
            if (data.ClipData != null)
                for (int i = 0; i < data.ClipData.ItemCount; i++)
                    files.Add(data.ClipData.GetItemAt(i).Uri.Path);
            else
                files.Add(data.Data.Path);
            PickedFiles?.TrySetResult(files);
        }
    }
}
