/*
 * Runs a drive's file browser through a Phone, one scenario per test: browsing, upload, download,
 * share, delete, deleting a selection, and a cancelled upload. Each test puts files in drive 0's
 * folder on disk and opens its listing with Open. It then acts through Device and checks both the
 * screen text and the files left on disk. Failure paths delete a file or folder on disk after it
 * is listed, so the next action on it must show the failure alert and leave no progress text
 * behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using CloudMaster.Interfaces;
using Xamarin.Forms;
using Xunit;

namespace CloudMaster.Tests
{
    // The jobs on a CloudRail drive (Google Drive), through Dep and Helper.
    public class DriveTests
    {
        [Fact]
        public void Browsing_opens_folders_goes_up_reloads_and_returns_home()
        {
            using (var phone = new Phone())
            {
                phone.Put(0, "Docs/note.txt");
                phone.Put(0, "Old/x.txt");
                phone.Put(0, "pic.png");
                phone.Open(0, "pic.png");
                string screen = phone.Device.Screen();
                Assert.Contains("Google Drive", screen);
                // Each row shows as its image name in parentheses, with the file name indented on
                // the next line, so these checks pair folder.png with Docs and image.png with
                // pic.png.
                Assert.Contains("(folder.png)\n  Docs", screen);
                Assert.Contains("(image.png)\n  pic.png", screen);
                phone.Device.Tap("Docs");
                phone.Shows("(text.png)\n  note.txt");
                phone.Gone("pic.png");
                phone.Device.LongPress("note.txt");
                phone.Shows("[select.png]");
                // The first Back only ends the selection: add.png returns and note.txt from Docs
                // is still listed.
                phone.Device.Back();
                phone.Shows("[add.png]");
                Assert.Contains("note.txt", phone.Device.Screen());
                phone.Device.Back();
                phone.Shows("pic.png");
                // new.txt is written after the top folder was listed and is expected only after
                // Pull.
                phone.Put(0, "new.txt");
                phone.Device.Pull();
                phone.Shows("new.txt");
                // Old is removed on disk while it is still listed, so tapping it must give the
                // failure alert, and after Ok and Back no Loading Data may remain.
                Directory.Delete(Path.Combine(phone.Drive(0), "Old"), true);
                phone.Device.Tap("Old");
                phone.Shows("Unfortunatly Opertion failed, Please try again!");
                phone.Device.Tap("Ok");
                phone.Device.Back();
                phone.Gone("Loading Data");
                phone.Device.Back();
                phone.Shows("== HomePage");
            }
        }

        [Fact]
        public void Upload_sends_each_picked_file_and_reloads()
        {
            using (var phone = new Phone())
            {
                phone.Put(0, "a.txt");
                phone.Open(0, "a.txt");
                phone.Device.Tap("add.png");
                // The 300- and 500-byte local files must arrive on drive 0 at the same lengths, so
                // each picked file is sent whole.
                phone.Device.Pick(phone.Local("one.txt", 300), phone.Local("two.txt", 500));
                phone.Shows("one.txt");
                phone.Shows("two.txt");
                Assert.Equal(300, new FileInfo(Path.Combine(phone.Drive(0), "one.txt")).Length);
                Assert.Equal(500, new FileInfo(Path.Combine(phone.Drive(0), "two.txt")).Length);
            }
        }

        [Fact]
        public void Upload_does_nothing_when_the_picker_is_left_and_refuses_a_name_in_the_folder()
        {
            using (var phone = new Phone())
            {
                phone.Put(0, "a.txt", 10);
                phone.Open(0, "a.txt");
                phone.Device.Tap("add.png");
                // Pick with no files leaves the picker, and no upload may start.
                phone.Device.Pick();
                Assert.DoesNotContain("Uploading", phone.Device.Screen());
                phone.Device.Tap("add.png");
                // a.txt already holds 10 bytes on the drive, so the 99-byte a.txt is refused with
                // the File Exis prompt while b.txt and c.txt still upload.
                phone.Device.Pick(phone.Local("b.txt", 20), phone.Local("c.txt", 30), phone.Local("a.txt", 99));
                phone.Shows("File Exis");
                phone.Device.Answer("Ok");
                phone.Shows("b.txt");
                phone.Shows("c.txt");
                phone.Shows("[add.png]");
                Assert.Equal(10, new FileInfo(Path.Combine(phone.Drive(0), "a.txt")).Length);
                Assert.Equal(30, new FileInfo(Path.Combine(phone.Drive(0), "c.txt")).Length);
                // The local file is deleted before it is picked, so the upload must fail and leave
                // no progress text.
                string gone = phone.Local("gone.txt", 5);
                File.Delete(gone);
                phone.Device.Tap("add.png");
                phone.Device.Pick(gone);
                phone.Shows("Unfortunatly Opertion failed, Please try again!");
                phone.Gone("Uploading File");
            }
        }

        [Fact]
        public void Download_saves_into_Downloads_with_a_notification_that_opens_the_file_by_type()
        {
            using (var phone = new Phone())
            {
                phone.Put(0, "doc.pdf", 1 << 20);
                string gone = phone.Put(0, "gone.txt");
                phone.Open(0, "doc.pdf");
                int steps = 0;
                // Counts progress events of the IService from DependencyService, attached through
                // Device.Run. The 1,048,576-byte (1 << 20) download must raise 1 to 20 of them.
                phone.Device.Run(() => DependencyService.Get<IService>().OnTransferProgress += (o, e) => steps++);
                phone.Menu("doc.pdf");
                phone.Device.Tap("Download");
                phone.Device.WaitUntil(() => phone.Device.Notifications.Count == 1);
                string saved = Path.Combine(phone.Root, "android", "sdcard", "Download", "doc.pdf");
                Assert.Equal(1 << 20, new FileInfo(saved).Length);
                Assert.InRange(steps, 1, 20);
                Assert.Equal("Downloaded File: doc.pdf", phone.Device.Run(() => phone.Device.Notifications[0].ToString()));
                phone.Device.OpenNotification(0);
                // Opening the notification must browse the saved file's URI with application/pdf,
                // matching the .pdf name.
                phone.Device.WaitUntil(() => phone.Device.Browsed.Contains(new Uri(saved).AbsoluteUri + " (application/pdf)"));
                // gone.txt was listed by Open but is deleted now, so its Download must fail with
                // the alert.
                File.Delete(gone);
                phone.Menu("gone.txt");
                phone.Device.Tap("Download");
                phone.Shows("Unfortunatly Opertion failed, Please try again!");
                phone.Gone("Downloading File");
            }
        }

        [Fact]
        public void Share_shows_the_link_and_hands_it_to_the_share_sheet_or_the_browser()
        {
            using (var phone = new Phone())
            {
                // Put returns the file's path on disk; its file URI is the link the share dialog
                // must show.
                string link = new Uri(phone.Put(0, "doc.pdf")).AbsoluteUri;
                phone.Open(0, "doc.pdf");
                phone.Menu("doc.pdf");
                phone.Device.Tap("Share");
                phone.Shows(link);
                // The second Share is the dialog's own button. The share sheet must get text
                // ending in the link, and the dialog then closes.
                phone.Device.Tap("Share");
                phone.Device.WaitUntil(() => phone.Device.Shared.Any(s => s.EndsWith(link)));
                phone.Gone(link);
                phone.Menu("doc.pdf");
                phone.Device.Tap("Share");
                phone.Shows("[Open]");
                phone.Device.Tap("Open");
                phone.Device.WaitUntil(() => phone.Device.Browsed.Contains(link));
                phone.Gone("[Open]");
                // With doc.pdf gone from disk, sharing it must fail with the alert.
                File.Delete(Path.Combine(phone.Drive(0), "doc.pdf"));
                phone.Menu("doc.pdf");
                phone.Device.Tap("Share");
                phone.Shows("Unfortunatly Opertion failed, Please try again!");
            }
        }

        [Fact]
        public void Delete_removes_the_file_from_the_drive()
        {
            using (var phone = new Phone())
            {
                phone.Put(0, "a.txt");
                phone.Put(0, "b.txt");
                phone.Open(0, "b.txt");
                phone.Menu("a.txt");
                phone.Device.Tap("Delete");
                phone.Shows("Are You Sure to Delete File?");
                phone.Device.Tap("Yes");
                phone.Gone("a.txt");
                Assert.Equal(new[] { "b.txt" }, Directory.GetFiles(phone.Drive(0)).Select(Path.GetFileName));
                // b.txt is removed on disk first; deleting it in the app must still leave no
                // Deleting File text.
                File.Delete(Path.Combine(phone.Drive(0), "b.txt"));
                phone.Menu("b.txt");
                phone.Device.Tap("Delete");
                phone.Device.Tap("Yes");
                phone.Gone("Deleting File");
            }
        }

        [Fact]
        public void Long_press_starts_selection_the_header_selects_all_and_delete_takes_each_selected_file()
        {
            using (var phone = new Phone())
            {
                foreach (var name in new[] { "a.txt", "b.txt", "c.txt" })
                    phone.Put(0, name);
                phone.Open(0, "c.txt");
                phone.Device.LongPress("b.txt");
                phone.Shows("[w_delete.png]");
                // Counts select.png markers by splitting the screen text: n markers give n + 1
                // pieces, so one marker means only b.txt is selected.
                Assert.Equal(1, phone.Device.Screen().Split("[select.png]").Length - 1);
                // The w_unselect.png header selects all three files; tapping c.txt then unselects
                // it, leaving two marked.
                phone.Device.Tap("w_unselect.png");
                Assert.Equal(3, phone.Device.Screen().Split("[select.png]").Length - 1);
                phone.Device.Tap("c.txt");
                Assert.Equal(2, phone.Device.Screen().Split("[select.png]").Length - 1);
                // Deleting the selection after confirming must remove a.txt and b.txt, end
                // selection mode and leave only c.txt on disk.
                phone.Device.Tap("w_delete.png");
                phone.Device.Tap("Delete");
                phone.Gone("b.txt");
                phone.Gone("a.txt");
                phone.Shows("[add.png]");
                Assert.Equal(new[] { "c.txt" }, Directory.GetFiles(phone.Drive(0)).Select(Path.GetFileName));
            }
        }

        [Fact]
        public void Cancel_stops_an_upload_and_closes_the_progress()
        {
            using (var phone = new Phone())
            {
                phone.Put(0, "a.txt");
                phone.Open(0, "a.txt");
                // The file from Local is grown by SetLength to 512L << 20 = 536,870,912 bytes,
                // which the progress text shows as 512MB.
                string huge = phone.Local("huge.bin", 0);
                using (var file = File.OpenWrite(huge))
                    file.SetLength(512L << 20);
                phone.Device.Tap("add.png");
                phone.Device.Pick(huge);
                phone.Shows("/512MB");
                phone.Device.Tap("Cancel");
                phone.Gone("Uploading File");
                // The pause gives an upload that kept running after Cancel time to reach the drive
                // before the check that only a.txt is there.
                Thread.Sleep(1000);
                Assert.Equal(new[] { "a.txt" }, Directory.GetFiles(phone.Drive(0)).Select(Path.GetFileName));
            }
        }
    }
}
