/*
 * Builds a static About screen in code: a colored header with a back button and title sits above a
 * gray panel holding a rounded card of scrollable formatted text. On iOS, a spacer in the header
 * color and App.IOsStatusBarHeight tall sits above the header so that it clears the status bar.
 * The hardware back button and the header's back button both leave the page the same way, by
 * putting a new HomePage into MasterDetailpage.Instance.Detail rather than popping a navigation
 * stack.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using FFImageLoading.Forms;
namespace CloudMaster
{
    public class About : ContentPage
    {
        #region Overriding

        /// <summary>
        /// Returning true tells Xamarin.Forms the press is handled, so the platform's default back
        /// action does not run. The page is instead replaced by assigning a HomePage as the
        /// master-detail Detail, and a new instance is built on every press rather than returning
        /// to an earlier one.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            MasterDetailpage.Instance.Detail = new HomePage();
            return true;

        }
        #endregion
        public About()
        {
            // The outer stack has zero spacing, so the header block and the gray content panel
            // touch with no gap between them.
            StackLayout LayoutContent = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    new StackLayout
                    {
                        // Zero spacing keeps the status-bar spacer flush against the header bar,
                        // so the two read as one colored band.
                        Spacing=0,
                        Children =
                        {
                            new BoxView
                            {

                                // This is the same hex as the header bar. On other platforms the
                                // height request is 0, so the spacer collapses.
                                Color = Color.FromHex("#35438E"),
                                HeightRequest = Device.RuntimePlatform  == Device.iOS ? App.IOsStatusBarHeight : 0

                            },
                            new StackLayout
                            {

                                HeightRequest = 60,
                                Orientation = StackOrientation.Horizontal,
                                BackgroundColor = Color.FromHex("#35438E"),
                                Padding=new Thickness(10,0,10,0),
                                Children =
                                {
                                    new ImageButton
                                    {
                                        // The header's back image does the same as
                                        // OnBackButtonPressed: it replaces Detail with a new
                                        // HomePage.
                                        Command = new Xamarin.Forms.Command(delegate{

                                            MasterDetailpage.Instance.Detail = new HomePage();
                                           
                                        }),BackgroundColor=Color.Transparent,
                                        Source = "back.png",
                                        HorizontalOptions = LayoutOptions.Start,

                                    },
                                    new Label {
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        HorizontalTextAlignment = TextAlignment.Center,
                                        Text = "About",
                                        TextColor = Color.White,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Label))
                                    }

                                }
                            },
                        }
                    },


                    new StackLayout
                    {
                        Padding=10,
                        BackgroundColor=Color.LightGray,
                        VerticalOptions=LayoutOptions.FillAndExpand,

                        Children =
                        {
                            new Frame
                            {
                                // The Frame wraps a ScrollView so text longer than the screen
                                // scrolls inside the rounded card while the header stays put. The
                                // gray panel's FillAndExpand lets the card area take the remaining
                                // height.
                                CornerRadius=10,
                                Content=new ScrollView
                                {
                                    Content=new Label
                                    {
                                        FormattedText=new FormattedString
                                        {
                                            Spans=
                                            {
                                                new Span
                                                {
                                                     // The label holds two spans. This one is the
                                                     // heading, and the next begins with two newline
                                                     // characters so the body starts a blank line below
                                                     // it. The body is a single string joined with + and
                                                     // a pair of newlines between paragraphs.
                                                     Text="Cloud Storage App",
                                                    TextColor=Color.Black,
                                                   
                                                },
                                                new Span
                                                {
                                                    Text="\n\nGet up to 34TB cloud storage right now. Simply hassle free No Ads, No in app purchases. "+ "\n\n" +
                                                        "Are you run out of your mobile storage ? You Don't have more space to save photos, videos, music or apps. Then you "+
                                                        "don't need to worry about this, we have a solution for you. "+ "\n\n" +
                                                        "Upload or create a backup of your photos, videos, music on cloud storage drive and free up some space for new stuff. "+
                                                        "Protects your life's photos so you never have to worry about losing them."+"\n\n"+

                                                        "Cloud storage drive free, fast and secure. All of your data is encrypted and safely uploaded on cloud storage drive."+"\n\n"+

                                                        "Cloud storage drive is basically all in one solution for free online storage. We have combined top 4 free cloud storage services together like Google Drive, OneDrive, Dropbox and Box. "+
                                                        "You can get 32GB free cloud storage of all these cloud storage drives at one place free of cost."+"\n\n"+
                                                        "By combining all these drives you will get up to 32 GB cloud storage. However if you have purchased data plane of all drives, you can upload upto 34 TaraBytes. "+"\n\n"+
                                                        "You can access all of your documents from anywhere cloud storage drive app, your relevant drive desktop app or web browser."+"\n\n"+
                                                        "Get to and share your documents, photos, and other files from your iOS device, computer and any other devices you use. "+"\n\n"+
                                                        "You can also easily download and share documents, photos, videos etc from cloud storage drive app."+"\n\n"+
                                                        " If you face any use in app and need help feel free to email us: support@mail.example"
                                                        }
                                                        }
                                        }
                                    }
                                }
                               
                            }
                        }
                    }

                }

                };
            // Content is assigned only after the whole tree is built, making it the page's visible
            // root.
            Content = LayoutContent;

        }

    }
}
