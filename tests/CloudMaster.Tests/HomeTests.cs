/*
 * Runs the app on an emulated phone and checks the home screen and the pages reached from it. It
 * covers the cards shown before sign-in, the space shown per account and its refresh, the offline
 * alert and the exit prompt. It also covers logging out from Settings, About, Help, menu choices,
 * ads and how the free-space bars fit after a rotation. Each test builds its own Phone, seeds
 * drive folders with Put and acts through Device taps, backs and answers. It then waits on screen
 * text with Shows and Gone, because the app updates after the action returns. Checks that read
 * Forms objects go through Device.Run, and disposing the Phone fails the test if the device
 * recorded a crash.
 */
using System;
using System.IO;
using System.Linq;
using Android.Gms.Ads;
using CloudMaster.Droid;
using CloudMaster.Interfaces;
using Xamarin.Forms;
using Xunit;

namespace CloudMaster.Tests
{
    public class HomeTests
    {
        [Fact]
        public void Start_shows_home_with_the_four_cards()
        {
            using (var phone = new Phone())
            {
                // The card texts are matched as substrings of the screen text, so their spacing
                // must match exactly, including the double space in the 5 GB card.
                foreach (var card in new[] { "Login to Get 15 GB free Space", "Login to Get 5 GB  free Space", "Login to Get 2 GB free Space", "Login to Get 10 GB free Space" })
                    phone.Shows(card);
                phone.Device.Run(() =>
                {
                    // On start the shown page must be the MasterDetailpage with Menu as master and
                    // HomePage as detail, hosted by MainActivity.
                    var page = Assert.IsType<MasterDetailpage>(phone.Device.ShownPage);
                    Assert.IsType<Menu>(page.Master);
                    Assert.IsType<HomePage>(page.Detail);
                    Assert.IsType<MainActivity>(phone.Device.TopActivity);
                });
            }
        }

        [Fact]
        public void Signing_in_shows_each_account_space_and_refreshes_it_on_home()
        {
            using (var phone = new Phone())
            {
                // The file is seeded before sign-in, so the first space read for Dropbox already
                // counts 2048 bytes, which home shows as "2kB".
                phone.Put(2, "a.bin", 2048);
                phone.SignIn(2);
                phone.Shows("2kB");
                phone.SignIn(0);
                phone.SignIn(3);
                // Keying by ServiceIndex needs one stored entry per service; a duplicate sign-in
                // entry would make ToDictionary throw.
                var accounts = phone.Logined().ToDictionary(m => m.ServiceIndex);
                Assert.Equal(2048, accounts[2].Used);
                // The expected e-mail is the environment user name plus "@" and the service key,
                // for each signed-in drive.
                Assert.Equal(Environment.UserName + "@dropbox", accounts[2].UserEmail);
                Assert.Equal(Environment.UserName + "@googledrive", accounts[0].UserEmail);
                Assert.Equal(Environment.UserName + "@box", accounts[3].UserEmail);
                // These files are added after sign-in, so home shows them only after a refresh:
                // Dropbox grows to 4096 bytes ("4kB") and Box to 200 << 20 = 209,715,200 bytes
                // ("200MB").
                phone.Put(2, "b.bin", 2048);
                phone.Put(3, "c.bin", 200 << 20);
                // Going to Settings and back to home is what makes home read the space again.
                phone.Device.Tap("setting.png");
                phone.Shows("== Settings");
                phone.Device.Back();
                phone.Shows("4kB");
                phone.Shows("200MB");
                // The stored Box entry must show the new usage before Total and Used are read, or
                // the expected AVAILABLE text would be built from old numbers.
                phone.Device.WaitUntil(() => phone.Logined().Single(m => m.ServiceIndex == 3).Used == 200 << 20);
                var box = phone.Logined().Single(m => m.ServiceIndex == 3);
                // The screen text puts each label part on its own line indented by two spaces, so
                // the expected string uses the same "\n  " join.
                phone.Shows("AVAIABLE\n  " + HomePage.GetSizeString(box.Total - box.Used));
            }
        }

        [Fact]
        public void Home_alerts_without_connection_asks_before_exit_and_opens_menu_and_settings()
        {
            using (var phone = new Phone())
            {
                // With the network off, tapping the Google Drive card must raise the alert and
                // store no account.
                phone.Device.NetworkOn = false;
                phone.Device.Tap("_0");
                phone.Shows("No Internet Connection Availabale!");
                phone.Device.Answer("Ok");
                Assert.Empty(phone.Logined());
                phone.Device.NetworkOn = true;
                // The network is back on before Back, so the exit prompt is checked apart from the
                // offline case.
                phone.Device.Back();
                phone.Shows("Are you sure you want to exit ?");
                phone.Device.Tap("No");
                phone.Gone("Are you sure you want to exit ?");
                // Tapping the menu icon presents the Menu over home, which the screen text marks
                // as "HomePage + Menu".
                phone.Device.Tap("menu.png");
                phone.Shows("HomePage + Menu");
                // Back first closes the open menu and does not leave home.
                phone.Device.Back();
                phone.Gone("+ Menu");
                phone.Device.Tap("setting.png");
                phone.Shows("== Settings");
                phone.Device.Back();
                phone.Shows("== HomePage");
                // A second Back on home asks again, and "Quit" must finish the activity.
                phone.Device.Back();
                phone.Device.Tap("Quit");
                phone.Device.WaitUntil(() => phone.Device.IsFinished);
            }
        }

        [Fact]
        public void Settings_logs_out_of_a_drive()
        {
            using (var phone = new Phone())
            {
                // Two drives are signed in so that logging out of one can be checked to keep the
                // other.
                phone.SignIn(0);
                phone.SignIn(2);
                phone.Device.Tap("setting.png");
                phone.Shows(Environment.UserName + "@googledrive");
                phone.Device.Back();
                // Waits until both accounts are stored, so Settings reopens with both listed.
                phone.Device.WaitUntil(() => phone.Logined().Count == 2);
                phone.Device.Tap("setting.png");
                phone.Shows(Environment.UserName + "@googledrive");
                // The first Logout button on Settings is the Google Drive one, as the remaining
                // index 2 shows.
                phone.Device.Tap("Logout");
                phone.Shows("LogOut!");
                // Answers the LogOut! confirmation; only then is the account removed.
                phone.Device.Answer("Yes");
                phone.Gone(Environment.UserName + "@googledrive");
                Assert.Equal(new[] { 2 }, phone.Logined().Select(m => m.ServiceIndex));
                // Logging out of the last account leaves the empty-list message and an empty
                // stored list.
                phone.Device.Tap("Logout");
                phone.Device.Answer("Yes");
                phone.Shows("You are not logined to any service yet!");
                Assert.Empty(phone.Logined());
            }
        }

        [Fact]
        public void About_shows_its_text_and_its_back_button_returns_home()
        {
            using (var phone = new Phone())
            {
                phone.Device.Tap("menu.png");
                phone.Device.Tap("About");
                phone.Shows("Cloud Storage App");
                // Uses the page's own back.png button, not the hardware Back, to return home.
                phone.Device.Tap("back.png");
                phone.Shows("== HomePage");
            }
        }

        [Fact]
        public void Help_shows_the_nine_pictures_in_order_and_back_returns_home()
        {
            using (var phone = new Phone())
            {
                phone.Device.Tap("menu.png");
                phone.Device.Tap("Help");
                // Waiting for the last picture means all nine have reached the screen text before
                // positions are read.
                phone.Shows("(i.png)");
                string screen = phone.Device.Screen();
                // Takes the position of each picture "(a.png)" to "(i.png)" in the screen text, -1
                // where one is missing.
                var places = "abcdefghi".Select(c => screen.IndexOf("(" + c + ".png)")).ToList();
                // The first picture must be present, and a later missing one gives -1, which sorts
                // before it and fails the order check below.
                Assert.True(places[0] > 0);
                Assert.Equal(places.OrderBy(p => p), places);
                phone.Device.Run(() =>
                {
                    // Builds a new item from the carousel's template and binds it to "e.png" to
                    // check that the template takes its image from the binding context.
                    var carousel = phone.Tree(phone.Device.ShownPage).OfType<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>().Single();
                    var again = (ContentView)carousel.ItemTemplate.CreateContent();
                    again.BindingContext = "e.png";
                    Assert.Equal("e.png", ((FFImageLoading.Forms.CachedImage)again.Content).Source.ToString());
                });
                phone.Device.Back();
                phone.Shows("== HomePage");
            }
        }

        [Fact]
        public void Menu_choice_becomes_the_detail_and_closes_the_menu()
        {
            using (var phone = new Phone())
            {
                phone.Device.Tap("menu.png");
                phone.Shows("About");
                phone.Device.Tap("Settings");
                phone.Shows("== Settings");
                // After a menu choice, the menu must no longer be presented.
                phone.Device.Run(() => Assert.False(((MasterDetailPage)phone.Device.ShownPage).IsPresented));
                // Repeats the choice after returning home to check that a second choice also
                // closes the menu.
                phone.Device.Tap("back.png");
                phone.Shows("== HomePage");
                phone.Device.Tap("menu.png");
                phone.Device.Tap("Settings");
                phone.Shows("== Settings");
                phone.Device.Run(() => Assert.False(((MasterDetailPage)phone.Device.ShownPage).IsPresented));
            }
        }

        [Fact]
        public void Interstitial_never_fills_and_banners_render_an_ad_view_of_their_size()
        {
            using (var phone = new Phone())
            {
                // The interstitial's ShowAd must return false in this setup.
                Assert.False(phone.Device.Run(() => DependencyService.Get<IAdInterstitial>().ShowAd()));
                var standard = new AdBanner();
                var smart = new AdBanner { Size = AdBanner.Sizes.SmartBannerPortrait };
                // Placing both banners on a new detail page is what gets their renderers created.
                phone.Device.Run(() => MasterDetailpage.Instance.Detail = new ContentPage { Content = new StackLayout { Children = { standard, smart } } });
                phone.Device.WaitUntil(() => phone.Device.RendererOf(smart) != null);
                var ad = (AdView)((AdBanner_Droid)phone.Device.RendererOf(smart)).Control;
                // SmartBannerPortrait must map to AdSize.SmartBanner and the default size to
                // AdSize.Banner, both with the ad unit id from StaticData.
                Assert.Same(AdSize.SmartBanner, ad.AdSize);
                Assert.Equal(StaticData.AndroidBannerAd, ad.AdUnitId);
                Assert.Same(AdSize.Banner, ((AdView)((AdBanner_Droid)phone.Device.RendererOf(standard)).Control).AdSize);
            }
        }

        [Fact]
        public void Turning_the_screen_resizes_the_free_space_bars()
        {
            using (var phone = new Phone())
            {
                phone.SignIn(0);
                var account = phone.Logined().Single();
                // The fraction of space left, e.g. Total 100 and Used 25 give 0.75, so a 400-wide
                // frame needs a 300-wide bar.
                double free = (double)(account.Total - account.Used) / account.Total;
                Frame bar = null;
                // A tolerance of 1.5 allows for rounding in layout.
                Func<bool> fits = () => Math.Abs(((BoxView)bar.Content).WidthRequest - bar.Width * free) < 1.5;
                // Finds the frame with StyleId "0", the bar of the first service, and waits until
                // it is laid out and fits.
                phone.Device.WaitUntil(() => (bar = phone.Tree(phone.Device.ShownPage).OfType<Frame>().FirstOrDefault(f => f.StyleId == "0")) != null && bar.Width > 0 && fits());
                double portrait = phone.Device.Run(() => bar.Width);
                phone.Device.Rotate();
                // Landscape makes the frame wider, and the inner bar must be resized to the same
                // fraction.
                phone.Device.WaitUntil(() => bar.Width > portrait && fits());
            }
        }
    }
}
