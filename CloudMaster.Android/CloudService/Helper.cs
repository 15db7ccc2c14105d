/*
 * Carries out cloud storage actions on CloudManager's service for a given service code and reports
 * each outcome through a ServiceCallBack. Most actions store their listener in the shared callBack
 * field first, and exceptions are caught and turned into a false response. Transfers go through a
 * DownLoadFileProgress wrapper so progress is reported, and Dispose can close the last one's
 * stream. A finished download is saved to the public Downloads folder and announced by a
 * notification that opens an app chooser.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using CloudMaster.Droid.CloudService;
using CloudMaster.Models;
using Com.Cloudrail.SI.Interfaces;
using Com.Cloudrail.SI.Interfaces.Basic;
using Com.Cloudrail.SI.Types;
using Java.Lang;
using Java.Security;
using Java.Util.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using static Android.Renderscripts.ScriptGroup;
using Directory = CloudMaster.Models.Directory;


namespace CloudMaster.Droid.CloudService
{
    public class Helper
    {
        /// <summary>
        /// Reassigned by each action except LogoutService, so one Helper reports to whichever
        /// listener started the latest call.
        /// </summary>
        public  ServiceCallBack callBack;
        DownLoadFileProgress StreamProgress;
        /// <summary>
        /// Reports the used and total space of a service together with the user's credentials.
        /// </summary>
        /// <param name="service">callBack Listener </param>
        /// <param name="s">Service Code</param>
        public void GetServiceAllocation(ServiceCallBack service, int s)
        {
            callBack = service;
            SpaceAllocation space = null;
            string[] credentials = new string[2];
            try
            {
                // The allocation is read before the loader is shown and the credentials are read;
                // if a later step throws, space is already set, so the result is still sent with
                // whatever credentials were filled.
                ICloudStorage c = CloudManager.GetInstance().GetService(s);
                space = c.Allocation;
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    // Shows the loader on the UI thread only when the home page is waiting on a
                    // login for this same service code.
                    if (HomePage.Instance.IsLoginRequested == s)
                        HomePage.Instance.Mloader.IsVisible = true;
                });
                credentials[0] = c.UserName;
                credentials[1] = c.UserLogin;
            }
            catch
            {
               
            }
            
            if (space !=null)
            {
               
                // Layout read by the listener: index 0 is {used, total} space, index 1 is {user
                // name, user login}, index 2 is the service code; null is sent instead when the
                // allocation could not be read.
                object[] dataar = new object[] {
                        new long[]{ (long)space.Used, (long)space.Total},
                        credentials,s };
                callBack.OnCloudRailServiceInitializer(dataar);
            }
            else
            {
                callBack.OnCloudRailServiceInitializer(null);
            }
        }

        internal void DeleteFilr(string p, Dep dep, int servive)
        {
            // Dep is stored as the listener, so the deletion outcome goes through
            // UploadFileResponse like the transfers.
            callBack = dep;
            try
            {
                ICloudStorage cloudStorage = CloudManager.GetInstance().GetService(servive);

                cloudStorage.Delete(p);
                callBack.UploadFileResponse(EventArgs.Empty, true);
            }
            catch (System.Exception)
            {
                callBack?.UploadFileResponse(EventArgs.Empty, false);
            }
     }

        internal void Share(string p, Dep dep,int servive)
        {
            callBack = dep;
            try
            {
                ICloudStorage cloudStorage = CloudManager.GetInstance().GetService(servive);

                string link = cloudStorage.CreateShareLink(p);
                // On success the share link text is the data; a failure is reported through
                // UploadFileResponse with false.
                callBack.OnServiceActionCompletion(EventArgs.Empty,link);
            }
            catch (System.Exception)
            {
                callBack?.UploadFileResponse(EventArgs.Empty, false);
            }
        }

        /// <summary>
        /// Upload File With progressBar.
        /// </summary>
        /// <param name="data">paths(path of local or sender directory,path of receiver directory)</param>
        /// <param name="service">callBack Listener </param>
        /// <param name="s">service code</param>
        public  void UploadFile(object data, ServiceCallBack service, int s)
        {
            try
            {
                callBack = service;
                // data must be a string array of {local file path, remote directory}; another type
                // gives a null array, which throws here and is reported as false.
                FileStream fileStream1 = System.IO.File.Open((data as string[])[0], FileMode.Open);
                StreamProgress = new DownLoadFileProgress(fileStream1,service, fileStream1.Length);
                // The remote target is the directory, the separator and the local file name, so
                // {"/sdcard/a.txt", "/Docs"} uploads to "/Docs/a.txt"; the service reads through
                // the wrapper, so progress fires as it reads.
                CloudManager.GetInstance().GetService(s).Upload((data as string[])[1] + Java.IO.File.Separator+System.IO.Path.GetFileName((data as string[])[0]), StreamProgress, fileStream1.Length, true);
                callBack.UploadFileResponse(EventArgs.Empty, true);
            }
            catch (System.Exception)
            {
                callBack?.UploadFileResponse(EventArgs.Empty, false);
            }
        }
     /// <summary>
     /// Download file With notification
     /// </summary>
     /// <param name="path">path of receiver directory</param>
     /// <param name="service">callBack Listener </param>
     /// <param name="s">service code</param>
     /// <param name="downloadFileSize">file Size</param>
        public void DownLoadFile(string path, ServiceCallBack service, int s, long downloadFileSize)
        {
            callBack = service;
            string filePath = "";
            try
            {
                StreamProgress = new DownLoadFileProgress (CloudManager.GetInstance().GetService(s).Download(path), service, downloadFileSize);
                using (var ms = new MemoryStream())
                {
                    // The whole file is copied into memory in 81920-byte reads before anything is
                    // written to disk.
                    StreamProgress.CopyTo(ms, 81920);
                    // The name is the text after the last '/': for "/Docs/a.txt" the slash is at
                    // index 5, so Substring(6, 11 - 1 - 5) gives "a.txt"; WriteAllBytes replaces
                    // any file of that name in Downloads.
                    System.IO.File.WriteAllBytes(filePath = global::Android.OS.Environment.GetExternalStoragePublicDirectory
                        (global::Android.OS.Environment.DirectoryDownloads)?.ToString() + Java.IO.File.Separator + 
                        path.Substring(path.LastIndexOf('/') + 1, path.Length - 1 - path.LastIndexOf('/')), ms.ToArray());
                }
                callBack.UploadFileResponse(EventArgs.Empty, true);
                SetNotification(filePath);
            }
            catch (System.Exception)
            {
                callBack?.UploadFileResponse(EventArgs.Empty, false);
            }
        }
        /// <summary>
        /// get the Service directory
        /// </summary>
        /// <param name="p">path to directory</param>
        /// <param name="s">servcie code</param>
        public void GetDirectory(string p, ServiceCallBack service, int s)
        {
            callBack = service;
            ObservableCollection<Directory> dir = null;
            IList<CloudMetaData> children;
            try
            {
                // A failed listing is reported only as a false UploadFileResponse; no listing is
                // sent.
                children = CloudManager.GetInstance().GetService(s).GetChildren(p);
            }
            catch (System.Exception)
            {
                callBack?.UploadFileResponse(EventArgs.Empty, false);
                return;
            }
            children.OrderBy(x => x.Folder);
            dir = new ObservableCollection<Directory>();
            foreach (CloudMetaData item in children)
            {
                // Folders get folder.png; a dotted name is typed by the text after its first dot,
                // lowercased, so "Photo.JPG" asks for "jpg" and "a.tar.gz" for "tar"; names
                // without a dot get unknown.png.
                string type = item.Folder ? "folder.png" : item.Name.Contains(".")?
                    MainPage.GetItemType(item.Name.Split(new char[] { '.' })[1].ToLower(),true): "unknown.png";


                dir.Add(new Models.Directory
                {
                    Name = item.Name,
                    size = item.Size,
                    path = item.Path,
                    Icon = type,
                    IsFile = !item.Folder

                });
            }
            
            callBack.OnServiceActionCompletion(null, dir);
        }
        /// <summary>
        /// Logout the service
        /// </summary>
        /// <param name="service">callBack Listener </param>
        /// <param name="s">service code</param>
        public void LogoutService(ServiceCallBack service, int s)
        {
            try
            {
                // Logs out of the provider before clearing the stored credentials for that code;
                // the given listener is used directly and the callBack field is left unchanged.
                CloudManager CMInstance = CloudManager.GetInstance();
                CMInstance.GetService(s).Logout();
                CMInstance.ClearCred(s);
                service.OnLogOut(true);
            }
            catch (System.Exception)
            {
                service.OnLogOut(false);
            }
        }
        /// <summary>
        /// Dispose Any Object;
        /// </summary>
        public void Dispose()
        {
            // Closes only the stream inside the last transfer wrapper; the wrapper stays assigned.
            if (StreamProgress != null && StreamProgress.stream != null)
            {
                StreamProgress.stream.Close();
            }
            if (callBack != null)
            {
                callBack = null;
            }
        }
        public  void SetNotification(string m)
        {
            NotificationManager notificationManager = (NotificationManager)MainActivity.Instance.GetSystemService(Context.NotificationService);
            // Notification channels exist only from Android 8.0 (API 26); the builder below uses
            // the same "default" channel id.
            if(Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
              
                NotificationChannel channel = new NotificationChannel("default", "Download", NotificationImportance.Default);
                channel.Description = m;
                notificationManager.CreateNotificationChannel(channel);
            }
            var builder = new NotificationCompat.Builder(MainActivity.Instance, "default")
                           .SetSmallIcon(2131165307)
                           .SetContentTitle("Downloaded File")
                           .SetContentText(System.IO.Path.GetFileName(m))
                            .SetStyle(new NotificationCompat.BigTextStyle().BigText(System.IO.Path.GetFileName(m)))
                           .SetDefaults((int)NotificationDefaults.Sound)
                           .SetAutoCancel(true);


            var result = openFile(m);
            if (result != null)
            {
          
                // CancelCurrent replaces any matching pending intent left from an earlier download
                // before the chooser becomes the tap action.
                PendingIntent pendingIntent = PendingIntent.GetActivity(MainActivity.Instance, 0, result, PendingIntentFlags.CancelCurrent);
                builder.SetContentIntent(pendingIntent);
            }
            // The shared counter is incremented on each call, so every download gets its own
            // notification instead of replacing the last.
            notificationManager.Notify(Dep.NotificationID++, builder.Build());
             
        }

        public static Intent openFile(string path)
        {
            
            string par = System.IO.Path.GetFileName(path);
            
            
            // The extension is the text after the last dot, e.g. "report.pdf" gives "pdf"; with no
            // dot LastIndexOf returns -1 and the whole name is used.
            string ext = par.Substring(par.LastIndexOf(".") + 1);
            Intent target = new Intent(Intent.ActionView);
            target.SetFlags(ActivityFlags.NewTask);
            
            Intent intent = Intent.CreateChooser(target, "Open With");// Choos App Open file with
            target.SetDataAndType(global::Android.Net.Uri.FromFile(new Java.IO.File(path)), MainPage.GetTypeFromFile(ext));
            return intent;
        }

    }
}
