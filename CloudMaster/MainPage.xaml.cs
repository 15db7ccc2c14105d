/*
 * Browses one cloud storage account as a folder list and runs load, upload, download, delete and
 * share-link actions on its items. The chosen service index decides the route: index 1 calls the
 * OneDrive service class directly and passes this page as the callback, while every other index
 * runs IService.LoadAction on a background task and answers through events. Both routes marshal
 * results to the main thread into PupolateAction for data or PupolateActionSuccessResult for
 * success flags. CurrentAction must be set before each call because those two methods branch on
 * it. Multi-item actions are chained: each success pops the next item from a stack until it is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CloudMaster.Customs;
using CloudMaster.Interfaces;
using CloudMaster.Models;
using CloudMaster.OneDrive;
using CloudMaster.OneDrive.ViewControllers;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Xamarin.Forms;

namespace CloudMaster
{
	#region [ Main Page]
	public partial class MainPage : ContentPage, ICallBackService
	{
        #region [ Declaration ]

        /// <summary>
        /// Shared IService used for every service except index 1; its events are attached in
        /// OnAppearing and detached in OnDisappearing.
        /// </summary>
        private IService s;
        /// <summary>
        /// Doubles as the batch flag: it is set for multi-select and also for uploads of more than
        /// one picked file, and result handling uses it to decide whether to continue with the next
        /// stacked item.
        /// </summary>
        bool SelectionEnabled;
        List<Directory> SelectedItems;
        /// <summary>
        /// Item the pop-up menu and single-item actions work on; batch steps overwrite it with each
        /// popped item.
        /// </summary>
        Directory CurrentItem;
        /// <summary>
        /// While true, OnBackButtonPressed swallows the back press so navigation cannot happen
        /// mid-action.
        /// </summary>
        bool OnAction;
        Task task;
        ObservableCollection<Directory> Mlist = new ObservableCollection<Directory>();
        /// <summary>
        /// Remaining items of a batch download or delete, built from SelectedItems and popped one
        /// per successful step.
        /// </summary>
        Stack<Directory> PostActionList;
        Stack<string> UploadActionList;
        /// <summary>
        /// CurrentAction codes are 0 load, 1 upload, 2 download, 3 delete and 4 share link; they
        /// select the branch taken in the two result handlers.
        /// </summary>
        int CurrentAction = -1, CurrentService = -1, TotalSelectedItems;
        /// <summary>
        /// Navigation stack whose top is the folder being shown: OneDrive item ids for service 1,
        /// folder paths for the other services.
        /// </summary>
        Stack<string> CurrentDir = new Stack<string>();
        /// <summary>
        /// IsFileUploading makes the next OnAppearing skip its reload once; IsRootIdExisted stays
        /// true until the first non-empty OneDrive listing replaces the root alias.
        /// </summary>
        bool IsFileUploading,IsRootIdExisted = true;
        /// <summary>
        /// One token shared by every upload and download task.
        /// </summary>
        CancellationTokenSource tokenSource = new CancellationTokenSource();
        #endregion

        public MainPage(int service)
        {
            CurrentService = service;
            string[] Titles = { "Google Drive", "One Drive", "DropBox", "Box" };
            // OneDrive starts from its "root" alias and the other services from the "/" path.
            CurrentDir.Push(service == 1 ? "root" : "/");
            s = DependencyService.Get<IService>();
            InitializeComponent();
            // On iOS the header is grown by the status bar height so the content is not drawn
            // under it.
            if (Device.RuntimePlatform == "iOS")
                header.HeightRequest = 62 + App.IOsStatusBarHeight;
            title.Text = Titles[service];
            MBackButton.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => OnBackButtonPressed()) });
            MainList.ItemsSource = Mlist;
            Pmenu.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => Pmenu.IsVisible = false) });

        }

        #region [ List View Events ]
        private void Handle_Refreshing(object sender, EventArgs e)
        {
            // The refresh gesture is ignored in selection mode, and IsRefreshing is reset so the
            // spinner does not stay on.
            if (SelectionEnabled) MainList.IsRefreshing = false;
            else LoadData();
        }
        private void MainList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Directory item = e.SelectedItem as Directory;
            // Outside selection mode, a folder is opened by pushing its id (OneDrive) or path and
            // reloading; a file opens the action menu instead.
            if (!SelectionEnabled)
                if (!item.IsFile)
                {
                    CurrentDir.Push(CurrentService == 1 ? item.id : item.path);
                    LoadData();
                }
                else
                {
                    CurrentItem = item;
                    Pmenu.IsVisible = true;
                    if (!CurrentItem.IsFile)
                        DownloadButton.IsEnabled = false;
                    else
                        DownloadButton.IsEnabled = true;
                }
        }

        private void MainList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (SelectionEnabled)
            {
                // Locates the tapped row's cell by the item's index in Mlist, which assumes
                // CellList is in the same order as Mlist; the third child of the cell layout is
                // the selection marker.
                var o = MainList.CellList[Mlist.IndexOf((e.Item as Directory))] as ViewCell;
                StackLayout l = o.View as StackLayout;
                var im = l.Children[2] as ImageButton;
                SelectedItem(im);
            }
        }

        private void MainList_ItemLongClick(object sender, int e)
        {
            // The first long press enters selection mode and turns every row marker into the empty
            // "unselect" image.
            if (!SelectionEnabled)
            {
                foreach (var item in MainList.CellList.OfType<ViewCell>())
                {
                    var im = (item.View as StackLayout).Children[2] as ImageButton;
                    im.Source = "unselect.png";
                }
                SelectedItems = new List<Directory>();
                SelectionEnabled = true;
                HeaderButton.Source = "w_unselect.png";
                HeaderDownload.IsVisible = HeaderDelete.IsVisible = true;
                title.IsVisible = false;
            }
            // On iOS the long-pressed row is not toggled; elsewhere e is one-based, so row 1 maps
            // to CellList[0].
            if (Device.RuntimePlatform == "iOS")
                return;
            var o = MainList.CellList[e - 1] as ViewCell;
            StackLayout l = o.View as StackLayout;
            var im2 = l.Children[2] as ImageButton;
            SelectedItem(im2);
        }

        /// <summary>
        /// Uses the marker image as the selection state: "select.png" means selected, so a click on
        /// it removes the item, and any other image adds it.
        /// </summary>
        void SelectedItem(ImageButton im)
        {
            var b = im.BindingContext as Directory;
            if ((im.Source as FileImageSource).File == "select.png")
            {
                SelectedItems.Remove(b);
                im.Source = "unselect.png";
            }
            else
            {
                SelectedItems.Add(b);
                im.Source = "select.png";
            }
            // Example: with 3 rows, selecting the third one makes both counts 3, so the header
            // shows the all-selected icon.
            if (Mlist.Count == SelectedItems.Count)
                HeaderButton.Source = "w_select.png";
            // Download is offered only while no selected item is a folder.
            HeaderDownload.IsVisible = !SelectedItems.Exists(x => !x.IsFile);
            // Deselecting the last item leaves selection mode entirely.
            if (SelectedItems.Count == 0)
                UnSelectItems();

        }

        /// <summary>
        /// Restores the normal row markers and header, clears the selection and turns
        /// SelectionEnabled off, which also ends any batch that checks it.
        /// </summary>
        private void UnSelectItems()
        {
            foreach (var item in MainList.CellList.OfType<ViewCell>())
            {
                var im = (item.View as StackLayout).Children[2] as ImageButton;
                im.Source = "dots.png";
            }
            SelectedItems.Clear();
            HeaderDelete.IsVisible = HeaderDownload.IsVisible = SelectionEnabled = false;
            HeaderButton.Source = "add.png";
            title.IsVisible = true;
        }

        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            // In selection mode the row's button toggles selection; otherwise it opens the action
            // menu for that item, with download enabled only for files.
            if (SelectionEnabled)
            {
                SelectedItem(sender as ImageButton);
                return;
            }
            CurrentItem = (sender as ImageButton).BindingContext as Directory;
            Pmenu.IsVisible = true;
            if (!CurrentItem.IsFile)
                DownloadButton.IsEnabled = false;
            else
                DownloadButton.IsEnabled = true;
        }

        #endregion

        #region [ Header Button Events ]
        private async void HeaderButton_Clicked(object sender, EventArgs e)
        {
            // When ShowAd returns true, the click ends after the ad and does nothing else.
            if (!DependencyService.Get<IAdInterstitial>().ShowAd())
            {

                if (SelectionEnabled)
                {
                    // If every row is already selected the button clears the selection; otherwise
                    // it selects each row that is still unselected.
                    if (SelectedItems.Count == Mlist.Count)
                        UnSelectItems();
                    else
                    {
                        (sender as ImageButton).Source = "w_select.png";
                        foreach (var item in MainList.CellList.OfType<ViewCell>())
                        {
                            var im = (item.View as StackLayout).Children[2] as ImageButton;
                            if ((im.Source as FileImageSource).File == "unselect.png")
                            {
                                SelectedItems.Add((im.BindingContext as Directory));
                                im.Source = "select.png";
                            }
                        }
                        HeaderDownload.IsVisible = !SelectedItems.Exists(x => !x.IsFile);
                    }
                }
                else
                {
                    List<string> lp = await s.GetFileAsync();
                    if (lp == null) return;  // User Open Dialogue & Pressed Back/Save Button.
                    if (lp != null && lp.Count > 0)
                    {
                        // A Stack built from a list pops the list's last element first, so for
                        // picked files [a, b, c] the upload order is c, b, a.
                        UploadActionList = new Stack<string>(lp);
                        TotalSelectedItems = UploadActionList.Count;
                        // A single picked file is uploaded without batch mode, so its success
                        // reloads the list directly.
                        SelectionEnabled = TotalSelectedItems > 1;
                        string CurrentPath = UploadActionList.Pop();
                        UploadFile(CurrentPath);
                    }
                }
            }
        }

        private void HeaderDownload_Clicked(object sender, EventArgs e)
        {
            // Pops the last selected item first; the rest are downloaded one by one as each
            // success comes back in PupolateActionSuccessResult.
            PostActionList = new Stack<Directory>(SelectedItems);
            ProgressText.Text = "Downloading File (1/" + SelectedItems.Count + ")";
            CurrentItem = PostActionList.Pop();
            DownloadFile();
        }

        private void HeaderDelete_Clicked(object sender, EventArgs e)
        {
            // Button1 confirms; DialgueBox_Button1_Clicked treats any text other than "Share" as
            // confirmation of delete.
            DialgueBox.IsVisible = true;
            DialgueMessage.Text = "Are You Sure to Delete File?";
            DialgueBox_Button1.IsVisible = true;
            DialgueBox_Button1.Text = "Delete";
            DialgueBox_Button2.Text = "Cancel";
        }

        #endregion

        #region [ Pmenu Events ]
        private void File_down_Clicked(object sender, EventArgs e)
        {
            DownloadFile();
        }

        private void File_Share_Clicked(object sender, EventArgs e)
        {
            ShareLink();
        }

        private void File_Delete_Clicked(object sender, EventArgs e)
        {
            DialgueBox.IsVisible = true;
            DialgueMessage.Text = "Are You Sure to Delete File?";
            DialgueBox_Button1.IsVisible = true;
            DialgueBox_Button1.Text = "Yes";
            DialgueBox_Button2.Text = "No";
        }
        #endregion
        /// <summary>
        /// Sets CurrentAction to 0 before the request so the returned data is routed into
        /// rebuilding Mlist.
        /// </summary>
        private async void LoadData()
        {
            Loader.IsVisible = true;
            LoaderText.Text = "Loading Data";
            CurrentAction = 0;
            if (CurrentService == 1)
            {
                Service s =await OneDrive.Service.GetService();
                // Requests the children of the folder id on top of CurrentDir; the result arrives
                // through OnServiceActionCompletion because this page is passed as the callback.
                s.GetDirectory("v1.0/me/drive/items/" + CurrentDir.Peek() + "/children",this);
                return;
            }
            // For the other services LoadAction runs on a worker task, and its result comes back
            // through OnActionCompletionResult.
            await Task.Factory.StartNew(() => s.LoadAction(CurrentDir.Peek(), 0, CurrentService, 0));
        }

        /// <summary>
        /// Uploads one local file into the folder on top of CurrentDir, unless an item with the
        /// same file name is already listed.
        /// </summary>
        private async void UploadFile(string Cp)
        {
            IsFileUploading = true;
            bool ifexist = false;
            CurrentAction = 1;
            foreach (var i in Mlist)
            {
                // Compares only the file name part of the local path with the displayed names, so
                // a match in the current folder listing blocks the upload.
                if (i.Name == System.IO.Path.GetFileName(Cp))
                {
                    ifexist = true;
                    break;
                }
            }
            if (ifexist)
            {
                await this.DisplayAlert("File Exis", "File Already Exist on Cloud OR Rename File to Upload.", "Ok");
                // A skipped duplicate is reported as a success with CurrentAction 1, so a batch
                // moves on to the next file, or the list reloads.
                PupolateActionSuccessResult(true);
            }
            else
            {
                OnAction = true;
                if (CurrentService == 1)
                {
                    Service s = await Service.GetService();
                    s.UploadLargeFile(Cp, CurrentDir.Peek(), this, tokenSource.Token);
                }
                else
                    task = Task.Factory.StartNew(
                    () =>
                    {
                        // For non-OneDrive services the upload arguments are the local path
                        // followed by the target folder.
                        s.LoadAction(new string[] { Cp, CurrentDir.Peek() }, CurrentAction, CurrentService, 0);
                    }, tokenSource.Token);
                // iOS shows a generic "In Progress..." label with an empty size text instead of a
                // percentage.
                if (Device.RuntimePlatform == "iOS")
                {
                    Progressbar.IsVisible = true;
                    ProgressText.Text = "Uploading File";
                    PercentProgress.Text = "In Progress...";
                    ProgressSize.Text = "";

                }
                else
                {
                    Progressbar.IsVisible = true;
                    ProgressText.Text = "Uploading File";
                    PercentProgress.Text = "0%";
                }
            }
        }

        private async void DownloadFile()
        {
            Pmenu.IsVisible = false;
            CurrentAction = 2;
            Progressbar.IsVisible = OnAction = true;
            ProgressText.Text = "Downloading File";
            if (CurrentService == 1)
            {
                Service s = await Service.GetService();
                // For OneDrive, path holds the item's download URL (set in PupolateAction), and
                // size is passed along with it for the progress display.
                s.DownLoadFileAsync(CurrentItem.path,CurrentItem.size,this,CurrentItem.Name,tokenSource.Token);
                return;
            }
            task = Task.Factory.StartNew(
            () =>
            {
                s.LoadAction(CurrentItem.path, 2, CurrentService, CurrentItem.size);
            }, tokenSource.Token);
        }

        private async void ShareLink()
        {
            Pmenu.IsVisible = false;
            CurrentAction = 4;
            Loader.IsVisible = OnAction = true;
            LoaderText.Text = "Creating Link";
            if (CurrentService == 1)
            {
                Service s = await Service.GetService();
                // The generated link comes back as data with CurrentAction 4 and is shown in the
                // dialogue.
                await s.CreateShareLink("v1.0/me/drive/items/"+CurrentItem.id+"/createLink", this);
                return;
            }
            await Task.Factory.StartNew(() => s.LoadAction(CurrentItem.path, 4,CurrentService, 0));
        }

        private async void DeleteFile()
        {
            Pmenu.IsVisible = false;
            CurrentAction = 3;
            Loader.IsVisible = OnAction = true;
            LoaderText.Text = "Deleting File";
            if (CurrentService == 1)
            {
                Service s = await Service.GetService();
                // OneDrive deletes by item id; the other services delete by path.
                await s.DeleteFileAsync("v1.0/me/drive/items//"+CurrentItem.id, this);
                return;
            }
            await Task.Factory.StartNew(() => s.LoadAction(CurrentItem.path, 3, CurrentService, 0));
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Events are attached on every appearance and detached on every disappearance, so
            // handlers are never added twice.
            CloudRailEventsInit();
            // An upload in progress suppresses the reload once; the flag is cleared so the next
            // appearance reloads again.
            if (IsFileUploading)
                IsFileUploading = false;
            else
            {
                CurrentAction = 0;
                OnAction = true;
                if (CurrentService == 1)
                {
                    Service s =await Service.GetService();
                    s.GetDirectory("v1.0/me/drive/items/" + CurrentDir.Peek() + "/children", this);
                    return;
                }
                await Task.Factory.StartNew(() => s.LoadAction(CurrentDir.Peek(), 0, CurrentService, 0));
            }
            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            CloudRailEventsDel();
        }

        /// <summary>
        /// Always returns true so the platform never handles back itself; the steps are checked in
        /// priority order.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (OnAction)
                return true;

            // Leaving a subfolder is allowed only when no menu is open and no selection is active;
            // popping CurrentDir makes the parent the top of the stack before reloading.
            if (CurrentDir.Count > 1 && !Pmenu.IsVisible && !SelectionEnabled)
            {
                CurrentDir.Pop();
                Loader.IsVisible = OnAction = true;
                LoaderText.Text = "Loading Data";
                CurrentAction = 0;
                LoadData();
            }
            else if (Pmenu.IsVisible)
                Pmenu.IsVisible = false;
            else if (SelectionEnabled)
                UnSelectItems();
            else
                MasterDetailpage.Instance.Detail = new HomePage(null);
            return true;
        }

        /// <summary>
        /// Consumes data results: the loader is hidden and the back button is unlocked first, and
        /// then the action code decides how ob is read.
        /// </summary>
        private void PupolateAction(object ob)
        {
            Loader.IsVisible = OnAction = false;
            switch (CurrentAction)
            {
                case 0:
                    Mlist.Clear();
                    if (CurrentService == 1)
                    {
                        Models.OneDrive.Mdirectory md = ob as Models.OneDrive.Mdirectory;
                        // An item with no file facet is a folder: it gets the folder icon, an
                        // empty path and IsFile false; files keep their download URL as path.
                        foreach (var item in md.value)
                        {
                            string icontype = item.file == null ? "folder.png" : MainPage.GetItemType(item.file.mimeType);
                            Mlist.Add(
                            new Directory()
                            {
                                Name = item.name,
                                IsFile = item.file == null ? false : true,
                                path = item.file == null ? "" : item.downloadUrl,
                                id = item.id,
                                Icon = icontype,
                                size = item.size
                            });
                        }
                        // The first non-empty OneDrive listing replaces the "root" alias with the
                        // real id taken from the first item's parent reference. Clearing the stack
                        // leaves that id as the only entry, so back from the root goes home. An
                        // empty root keeps the alias until a later listing has items.
                        if (IsRootIdExisted && md.value.Length > 0)
                        {
                            CurrentDir.Clear();
                            CurrentDir.Push(md.value[0].parentReference.id);
                            IsRootIdExisted = false;
                        }
                    }
                    else
                        foreach (var item in (ob as ObservableCollection<Directory>))
                            Mlist.Add(item);
                    MainList.IsRefreshing = false;
                    break;
                // Share link result: Button1 shares it, Button2 ("Open") opens it in the browser,
                // and the link text is read back from the message.
                case 4:
                    DialgueBox_Button1.IsVisible = DialgueBox.IsVisible = true;
                    DialgueBox_Button1.Text = "Share";
                    DialgueBox_Button2.Text = "Open";
                    DialgueMessage.Text = ob.ToString();
                    break;
            }
        }

        /// <summary>
        /// Advances or finishes the action named by CurrentAction when result is true; on false it
        /// stops the chain and shows an error.
        /// </summary>
        private void PupolateActionSuccessResult(bool result)
        {
            if (result)
                switch (CurrentAction)
                {
                    case 1:
                        ResetProgressBar();
                        if (SelectionEnabled)
                        {
                            // Example: 3 picked files; after the first finishes and the next is
                            // popped, one remains, so the text reads "Uploading File (2/3)".
                            if (UploadActionList.Count > 0)
                            {
                                UploadFile(UploadActionList.Pop());
                                ProgressText.Text = "Uploading File (" + ((TotalSelectedItems - UploadActionList.Count)) + "/" + TotalSelectedItems + ")";
                            }
                            else
                            {
                                // The last upload of a batch ends batch mode and reloads the
                                // folder once.
                                SelectionEnabled = false;
                                LoadData();
                            }

                        }
                        else
                            LoadData();
                        break;
                    case 3:
                        if (SelectionEnabled)
                        {
                            // Delete batches run until PostActionList is empty, then clear the
                            // selection and reload. The counter follows the same pattern as
                            // uploads: 4 selected and 2 left shows 2/4.
                            if (PostActionList.Count > 0)
                            {
                                CurrentItem = PostActionList.Pop();
                                DeleteFile();
                                LoaderText.Text = "Deleting File (" + (SelectedItems.Count - PostActionList.Count) + "/" + SelectedItems.Count + ")";
                            }
                            else
                            {
                                UnSelectItems();
                                LoadData();
                            }
                        }
                        else
                        {
                            ResetProgressBar();
                            LoadData();
                        }
                        break;
                    case 2:
                        // Downloads do not change the folder, so no reload follows; a finished
                        // batch only leaves selection mode.
                        ResetProgressBar();
                        if (SelectionEnabled)
                            if (PostActionList.Count > 0)
                            {
                                CurrentItem = PostActionList.Pop();
                                DownloadFile();
                                ProgressText.Text = "Downloading File (" + (SelectedItems.Count - PostActionList.Count) + "/" + SelectedItems.Count + ")";
                            }
                            else
                                UnSelectItems();
                        break;

                }
            else
            {
                OnAction = false;
                if (Loader.IsVisible)
                    Loader.IsVisible = false;
                // The failure dialogue is shown only outside selection mode; in a batch, no
                // further item is popped, so the remaining items are not processed.
                DialgueBox.IsVisible = !SelectionEnabled;
                DialgueMessage.Text = "Unfortunatly Opertion failed, Please try again!";
                ResetProgressBar();
            }
        }

        /// <summary>
        /// Returns the progress panel to its idle text and zero width, and clears OnAction so back
        /// navigation works again.
        /// </summary>
        private void ResetProgressBar()
        {
            ProgressText.Text = "File Prossessing";
            PercentProgress.Text = "0%";
            ProgressSize.Text = "Connecting..";
            ColorProgress.WidthRequest = 0;
            Progressbar.IsVisible = OnAction = false;
        }

        #region [ CloaudRail Service Events ]

        void CloudRailEventsDel()
        {
            s.OnActionCompletionResult -= S_OnActionCompletionResult;
            s.OnActionResponse -= S_OnActionResponse;
            s.OnTransferProgress -= S_OnTransferProgress;
        }

        void CloudRailEventsInit()
        {
            s.OnActionCompletionResult += S_OnActionCompletionResult;
            s.OnActionResponse += S_OnActionResponse;
            s.OnTransferProgress += S_OnTransferProgress;
        }
        void S_OnTransferProgress(object sender, long[] e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // e[0] is bytes transferred and e[1] the total. Example: 512 of 2048 gives 25,
                // shown as "25%" and a bar a quarter of the parent grid's width, with sizes
                // "512Bytes/2kB".
                double pro = (double)e[0] / e[1] * 100;
                PercentProgress.Text = ((int)pro).ToString() + "%";
                ColorProgress.WidthRequest = ((ColorProgress.Parent as Grid).Width * pro) / 100;
                ProgressSize.Text = getSizeString(e[0]) + "/" + getSizeString(e[1]);
            });
        }

        void S_OnActionResponse(object sender, bool e)
        {
            Device.BeginInvokeOnMainThread(() => PupolateActionSuccessResult(e));
        }

        void S_OnActionCompletionResult(object sender, object e)
        {
            Device.BeginInvokeOnMainThread(() => PupolateAction(e));
        }

        /// <summary>
        /// ICallBackService members called by the OneDrive service; like the IService event
        /// handlers, they hop to the main thread before touching the UI.
        /// </summary>
        public void IsActionCompletedSuccessfully(bool v)
        {
            Device.BeginInvokeOnMainThread(() => PupolateActionSuccessResult(v));
        }

        public void OnServiceActionCompletion(object ob)
        {
            Device.BeginInvokeOnMainThread(() => PupolateAction(ob));
        }

        public void OnProgressChanged(long[] e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                double pro = (double)e[0] / e[1] * 100;
                PercentProgress.Text = ((int)pro).ToString() + "%";
                ColorProgress.WidthRequest = ((ColorProgress.Parent as Grid).Width * pro) / 100;
                ProgressSize.Text = getSizeString(e[0]) + "/" + getSizeString(e[1]);
            });
        }
        #endregion

        #region [ Supporting Methods ]
        /// <summary>
        /// Maps a MIME type's top-level part to an icon; for example "image/png" gives "image",
        /// which maps to "image.png". When CloaudRail is true, the value is first looked up with
        /// GetTypeFromFile, and that result's top-level part is used instead.
        /// </summary>
        public static string GetItemType(string mimeType, bool CloaudRail = false)
        {
            string type = mimeType.Split('/')[0];

            if (CloaudRail)
                type = GetTypeFromFile(mimeType).Split('/')[0];
            // Any unmatched part falls to the default icon, including the empty string returned by
            // a failed lookup.
            switch (type)
            {
                case "folder":
                    return "folder.png";
                case "image":
                    return "image.png";
                case "audio":
                    return "audio.png";
                case "video":
                    return "video.png";
                case "text":
                    return "text.png";
                default:
                    return "unknown.png";
            }
        }
        /// <summary>
        /// Scans the assembly's first manifest resource line by line as comma-separated text. The
        /// first line whose first column equals the argument exactly supplies the second column. It
        /// returns an empty string when no line matches, and it reopens the resource on every call.
        /// </summary>
        public static string GetTypeFromFile(string mimeType)
        {
            string type = "";
            var assembly = typeof(MainPage).GetTypeInfo().Assembly;
            System.IO.StreamReader sr = new System.IO.StreamReader(assembly.GetManifestResourceStream(assembly.GetManifestResourceNames()[0]));
            string s = "";
            while ((s = sr.ReadLine()) != null)
            {
                string[] el = s.Split(',');
                if (el[0] == mimeType)
                {
                    type = el[1];
                    break;
                }
            }
            sr.Close();
            return type;
        }
        /// <summary>
        /// Divides by 1024 while the value is strictly above 1024 and stops at TB, rounding to one
        /// decimal with no space before the unit. For example, 1536 gives "1.5kB", while exactly
        /// 1024 stays "1024Bytes".
        /// </summary>
        public static string getSizeString(long size)
        {
            string[] sizes = { "Bytes", "kB", "MB", "GB", "TB" };
            int order = 0;
            string suff = sizes[0];
            decimal len = size;
            while (len > 1024 && order < sizes.Length - 1)
            {
                order++;
                len = len / 1024;
                suff = sizes[order];
            }
            len = Math.Round(len, 1);
            return len.ToString() + suff;
        }

        /// <summary>
        /// Fades the dialogue out over 200 ms, then hides it and restores full opacity so the next
        /// showing is visible. Button1 is hidden and Button2 is reset to "Ok" for plain messages.
        /// Callers do not await it, so they continue before the fade ends.
        /// </summary>
        private async void ClossDialogueBox()
        {
            await DialgueBox.FadeTo(0, 200, Easing.Linear);
            DialgueBox.IsVisible = false;
            DialgueBox_Button1.IsVisible = false;
            DialgueBox.Opacity = 1;
            DialgueBox_Button2.Text = "Ok";
        }
        #endregion

        #region [ Dialogue Events ]

        private async void DialgueBox_Button_Clicked(object sender, EventArgs e)
        {
            ClossDialogueBox();
            // Button2 reads "Open" only after a share link is shown, and the message text then
            // holds the link.
            if ((sender as Button).Text == "Open")
                await CrossShare.Current.OpenBrowser(DialgueMessage.Text);
        }

        private async void DialgueBox_Button1_Clicked(object sender, EventArgs e)
        {
            ClossDialogueBox();
            // Button1 is either "Share" for a link or a delete confirmation ("Delete" or "Yes").
            if ((sender as Button).Text == "Share")
            {
                var message = new ShareMessage();
                message.Title = "Share Link";
                message.Text = "Share Link With Your Sweet friends.";
                message.Url = DialgueMessage.Text;
                await CrossShare.Current.Share(message);
            }
            else
            {
                // With a selection, a delete batch is built and its first popped item deleted;
                // later items follow through PupolateActionSuccessResult case 3.
                if (SelectionEnabled)
                {
                    LoaderText.Text = "Deleting File (1/" + SelectedItems.Count + ")";
                    PostActionList = new Stack<Directory>(SelectedItems);
                    CurrentItem = PostActionList.Pop();
                }
                else
                    ClossDialogueBox();
                DeleteFile();
            }
        }

        private void DialgueBoxClose_Clicked(object sender, EventArgs e)
        {
            ClossDialogueBox();
        }
        #endregion

        /// <summary>
        /// Cancels through the OneDrive singleton or IService.StopAction, then empties any pending
        /// batch stacks so no further item is started after the reset.
        /// </summary>
        private void ProgressCancel_Clicked(object sender, EventArgs e)
        {
            if (CurrentService == 1)
                OneDrive.Service.Instance.CancelRequest();
            else
                s.StopAction(CurrentService);
            if (SelectionEnabled)
            {
                SelectionEnabled = false;
                UploadActionList?.Clear();
                PostActionList?.Clear();
            }
            ResetProgressBar();
        }
    }
    #endregion
}
