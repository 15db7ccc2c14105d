/*
 * Android side of IService, registered with Xamarin.Forms' DependencyService. Cloud requests from
 * shared code are handed to a Helper together with this object, as the ServiceCallBack it can
 * report to; each ServiceCallBack method at the bottom re-raises its data as the matching IService
 * event. File picking goes through MainActivity, whose result handler completes the task this
 * class creates.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using CloudMaster.Droid.CloudService;
using CloudMaster.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(Dep))]
namespace CloudMaster.Droid.CloudService
{
    public class Dep : IService, ServiceCallBack
    {
        public static int NotificationID;
        readonly Helper helper = new Helper();

        public event EventHandler<object> OnCloudRailServiceInitCaller;
        public event EventHandler<bool> OnLogout;
        public event EventHandler<object> OnActionCompletionResult;
        public event EventHandler<bool> OnActionResponse;
        public event EventHandler<long[]> OnTransferProgress;

        public bool IsConnected
        {
            get
            {
                var manager = (ConnectivityManager)MainActivity.Instance.GetSystemService(Context.ConnectivityService);
                // No active network (a null ActiveNetworkInfo) counts as offline, and so does one
                // that is still connecting.
                return manager.ActiveNetworkInfo != null && manager.ActiveNetworkInfo.IsConnected;
            }
        }

        public void LoadSpaces(int s)
        {
            helper.GetServiceAllocation(this, s);
        }

        public void ExistApp()
        {
            MainActivity.Instance.FinishAffinity();
        }

        public void LoadAction(object data, int action, int service, long size)
        {
            // Codes without a case, such as 5 to 7, do nothing and raise no event. For every
            // action but upload, data goes through as a string, so a non-string becomes null;
            // upload passes data on unchanged.
            switch (action)
            {
                case 0:
                    helper.GetDirectory(data as string, this, service);
                    break;
                case 1:
                    helper.UploadFile(data, this, service);
                    break;
                case 2:
                    helper.DownLoadFile(data as string, this, service, size);
                    break;
                case 3:
                    helper.DeleteFilr(data as string, this, service);
                    break;
                case 4:
                    helper.Share(data as string, this, service);
                    break;
                case 8:
                    helper.LogoutService(this, service);
                    break;
            }
        }

        public Task<List<string>> GetFileAsync()
        {
            var intent = new Intent(Intent.ActionGetContent);
            intent.SetType("*/*");
            intent.PutExtra(Intent.ExtraAllowMultiple, true);
            // Replaced before the chooser starts so that OnActivityResult completes this call's
            // task, with the picked paths or with null when the picker is cancelled.
            MainActivity.Instance.PickedFiles = new TaskCompletionSource<List<string>>();
            MainActivity.Instance.StartActivityForResult(Intent.CreateChooser(intent, "Select Files"), MainActivity.PickFileRequest);
            return MainActivity.Instance.PickedFiles.Task;
        }

        public void StopAction(int service)
        {
            // Stops work by disposing the one Helper behind every service.
            helper.Dispose();
        }

        /// <summary>
        /// These callbacks re-raise their data with this object as the sender; the EventArgs they
        /// receive is not passed on.
        /// </summary>
        public void OnServiceActionCompletion(EventArgs args, object data)
        {
            OnActionCompletionResult?.Invoke(this, data);
        }

        public void UploadFileResponse(EventArgs empty, bool v)
        {
            OnActionResponse?.Invoke(this, v);
        }

        public void OnProgressChanged(EventArgs empty, long[] progress)
        {
            OnTransferProgress?.Invoke(this, progress);
        }

        public void OnCloudRailServiceInitializer(object[] AllocOb)
        {
            OnCloudRailServiceInitCaller?.Invoke(this, AllocOb);
        }

        public void OnLogOut(bool IsSuccessed)
        {
            OnLogout?.Invoke(this, IsSuccessed);
        }
    }
}
