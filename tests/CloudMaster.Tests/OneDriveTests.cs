/*
 * Checks the OneDrive features end to end against the Graph server that Phone starts on the
 * OneDrive folder. The features are sign-in through the browser redirect, a refused code, an
 * expired token, browsing, upload, download, share, delete, cancel and logout. Tests seed files
 * with Put, act on the screen and check the result both in the screen text and on disk under
 * Drive(1). Token state is read from the app properties OneDriveToken and OneDriveTokenExp.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xunit;

namespace CloudMaster.Tests
{
    // The jobs on OneDrive, through CloudMaster.OneDrive.Service and the Graph stand-in.
    public class OneDriveTests
    {
        [Fact]
        public void Signing_in_goes_through_the_browser_and_back_to_home_with_the_space()
        {
            using (var phone = new Phone())
            {
                phone.Put(1, "a.bin", 3072);
                phone.SignIn(1);
                phone.Shows("3kB");
                // A successful sign-in must store a token and one account entry.
                Assert.NotNull(phone.Property("OneDriveToken"));
                Assert.Equal(Environment.UserName + "@onedrive", phone.Logined().Single().UserEmail);
                // The app is reopened by an intent whose data carries the code query parameter of
                // the redirect.
                Assert.NotNull(phone.Device.Run(() => phone.Device.TopActivity.Intent.Data.GetQueryParameter("code")));
            }
        }

        [Fact]
        public void A_refused_code_is_alerted()
        {
            using (var phone = new Phone())
            {
                // Sends the redirect straight to the app with a code the server refuses.
                phone.Device.OpenUriAction(new Uri("cloudmaster://auth?code=refused"));
                phone.Shows("Configuration You SignedIn");
                // A refused code must not leave a token behind.
                Assert.Null(phone.Property("OneDriveToken"));
            }
        }

        [Fact]
        public void An_expired_token_opens_the_sign_in_again()
        {
            using (var phone = new Phone())
            {
                phone.Put(1, "a.txt");
                phone.SignIn(1);
                object token = phone.Property("OneDriveToken");
                // Sets the expiry one minute in the past in round-trip format, so the next use
                // treats the token as expired.
                phone.Device.Run(() => Application.Current.Properties["OneDriveTokenExp"] = DateTime.UtcNow.AddMinutes(-1).ToString("o"));
                phone.Device.Tap("_1");
                // Tapping the card must end with a different token than before, which proves a new
                // sign-in took place.
                phone.Device.WaitUntil(() => phone.Property("OneDriveToken") != null && !phone.Property("OneDriveToken").Equals(token));
                phone.Shows("== HomePage");
            }
        }

        [Fact]
        public void Browsing_opens_folders_by_id_and_goes_up()
        {
            using (var phone = new Phone())
            {
                phone.Put(1, "Docs/note.txt");
                phone.Put(1, "pic.png");
                // Open waits for pic.png, so the root listing has loaded.
                phone.Open(1, "pic.png");
                // Each row appears as the icon in parentheses, then the name on the next line
                // indented by two spaces.
                Assert.Contains("(folder.png)\n  Docs", phone.Device.Screen());
                Assert.Contains("(image.png)\n  pic.png", phone.Device.Screen());
                // Tapping a folder name lists only its children, so the root file must disappear.
                phone.Device.Tap("Docs");
                phone.Shows("(text.png)\n  note.txt");
                phone.Gone("pic.png");
                phone.Device.Back();
                phone.Shows("pic.png");
                // The new file is added while the listing is shown and appears only after the page
                // reloads.
                phone.Put(1, "new.txt");
                phone.Device.Run(() =>
                {
                    Page page = ((MasterDetailPage)phone.Device.ShownPage).Detail;
                    // A disappear and appear cycle is what makes the page fetch its list again.
                    page.SendDisappearing();
                    page.SendAppearing();
                });
                phone.Shows("new.txt");
                phone.Device.Back();
                phone.Shows("== HomePage");
            }
        }

        [Fact]
        public void Upload_sends_the_file_in_chunks()
        {
            using (var phone = new Phone())
            {
                // With an empty drive, "One Drive" is the text waited for after opening the root.
                phone.Open(1, "One Drive");
                phone.Device.Tap("add.png");
                // Pick hands the local file to the file picker that add.png opens.
                phone.Device.Pick(phone.Local("small.txt", 10));
                phone.Shows("small.txt");
                phone.Device.Tap("add.png");
                phone.Device.Pick(phone.Local("big.bin", 4000000));
                phone.Shows("big.bin");
                // The whole 4,000,000 bytes must arrive on disk on the server side.
                Assert.Equal(4000000, new FileInfo(Path.Combine(phone.Drive(1), "big.bin")).Length);
            }
        }

        [Fact]
        public void Download_saves_into_the_personal_folder()
        {
            using (var phone = new Phone())
            {
                phone.Put(1, "doc.pdf", 321);
                phone.Open(1, "doc.pdf");
                phone.Menu("doc.pdf");
                phone.Device.Tap("Download");
                // Downloads go to Documents under the emulated storage folder.
                string saved = Path.Combine(phone.Root, "android", "data", "Documents", "doc.pdf");
                // The exact length of 321 must be written before the progress dialog is checked.
                phone.Device.WaitUntil(() => File.Exists(saved) && new FileInfo(saved).Length == 321);
                phone.Gone("Downloading File");
            }
        }

        [Fact]
        public void A_failed_download_shows_the_failure()
        {
            using (var phone = new Phone())
            {
                phone.Put(1, "doc.pdf");
                phone.Open(1, "doc.pdf");
                // The file is removed on the server after listing, so the download request fails.
                File.Delete(Path.Combine(phone.Drive(1), "doc.pdf"));
                phone.Menu("doc.pdf");
                phone.Device.Tap("Download");
                phone.Shows("Unfortunatly Opertion failed, Please try again!");
            }
        }

        [Fact]
        public void Share_creates_a_link_that_opens_in_the_browser()
        {
            using (var phone = new Phone())
            {
                phone.Put(1, "doc.pdf");
                phone.Open(1, "doc.pdf");
                phone.Menu("doc.pdf");
                phone.Device.Tap("Share");
                phone.Shows("[Open]");
                // The link is the first trimmed screen line that starts with the loopback address
                // of the local server.
                string link = phone.Device.Screen().Split('\n').Select(l => l.Trim()).First(l => l.StartsWith("http://127.0.0.1"));
                phone.Device.Tap("Open");
                // Open must pass that same link to the browser.
                phone.Device.WaitUntil(() => phone.Device.Browsed.Contains(link));
            }
        }

        [Fact]
        public void Delete_removes_the_item()
        {
            using (var phone = new Phone())
            {
                phone.Put(1, "a.txt");
                phone.Put(1, "b.txt");
                phone.Open(1, "b.txt");
                // Opens the menu of a.txt, then confirms Delete with Yes.
                phone.Menu("a.txt");
                phone.Device.Tap("Delete");
                phone.Device.Tap("Yes");
                phone.Gone("a.txt");
                // Only b.txt may remain on the server folder.
                Assert.Equal(new[] { "b.txt" }, Directory.GetFiles(phone.Drive(1)).Select(Path.GetFileName));
            }
        }

        [Fact]
        public void Cancel_stops_an_upload_and_closes_the_progress()
        {
            using (var phone = new Phone())
            {
                phone.Put(1, "a.txt");
                phone.Open(1, "a.txt");
                phone.Device.Tap("add.png");
                // 64 << 20 = 67,108,864 bytes keeps the upload running long enough to be
                // cancelled.
                phone.Device.Pick(phone.Local("huge.bin", 64 << 20));
                phone.Shows("Uploading File");
                phone.Device.Tap("Cancel");
                phone.Gone("Uploading File");
                // Gives any late write time to reach disk before checking that no file was stored.
                Thread.Sleep(1000);
                Assert.False(File.Exists(Path.Combine(phone.Drive(1), "huge.bin")));
                // A cancel must not be reported as a failed operation.
                Assert.DoesNotContain("Unfortunatly", phone.Device.Screen());
            }
        }

        [Fact]
        public void Logging_out_drops_the_token()
        {
            using (var phone = new Phone())
            {
                phone.SignIn(1);
                phone.Device.Tap("setting.png");
                phone.Device.Tap("Logout");
                phone.Device.Answer("Yes");
                phone.Shows("You are not logined to any service yet!");
                // Logout must remove both the token and its expiry.
                Assert.Null(phone.Property("OneDriveToken"));
                Assert.Null(phone.Property("OneDriveTokenExp"));
            }
        }
    }
}
