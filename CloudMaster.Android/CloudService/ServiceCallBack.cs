/*
 * Listener contract that Helper and the progress stream wrappers report to; progress arrives as
 * {bytes done, total bytes}.
 */
using Android.OS;
using Com.Cloudrail.SI.Types;
using System;
using Xamarin.Forms;
using Java.IO;
namespace CloudMaster.Droid.CloudService
{
    public interface ServiceCallBack
    {
        void OnServiceActionCompletion(EventArgs args, object data);
        void UploadFileResponse(EventArgs empty, bool v);
        void OnProgressChanged(EventArgs empty, long[] progress);
        void OnCloudRailServiceInitializer(object[] AllocOb);
        void OnLogOut(bool IsSuccessed);
    }
}
