/*
 * Shows a help screen with a fixed header and back button above a horizontal carousel that pages
 * through nine bundled images. The carousel's ItemsSource is MPlist, and each generated item view
 * binds its CachedImage Source to the item string itself, so each page shows the file named by its
 * array entry. The hardware back button and the header's back button both replace
 * MasterDetailpage.Instance.Detail with a new HomePage.
 */
using Xamarin.Forms;
using CarouselView.FormsPlugin.Abstractions;
using FFImageLoading.Forms;

namespace CloudMaster
{
    public class Help : ContentPage
    {
        /// <summary>
        /// Image file names in carousel order, which the template counter also indexes.
        /// </summary>
        private string[] MPlist;

        #region Overriding

        protected override bool OnBackButtonPressed()
        {
            MasterDetailpage.Instance.Detail = new HomePage();
            return true;

        }
        #endregion
        public Help()
        {



            //content page
            MPlist = new string[] { "a.png", "b.png", "c.png", "d.png", "e.png", "f.png", "g.png", "h.png", "i.png" };

            // Every template call shares this counter through the closure; it gives each new view
            // an initial Source index and cycles from 0 to 8.
            int i = 0;

            CarouselViewControl PicsCarouselview = new CarouselViewControl
            {
                Position = 0,
                BackgroundColor=Color.White,
                AnimateTransition = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = CarouselViewOrientation.Horizontal,
                ItemsSource = MPlist,
                ItemTemplate = new DataTemplate(() =>
                {
                    // The index-based Source is set first, then SetBinding with path "." ties
                    // Source to the view's binding context, which is the MPlist string this page
                    // represents.
                    ContentView frame = new ContentView

                    {

                        Content =
                                new CachedImage
                                {

                                    Source=MPlist[i],
                                        
                                    Aspect= Aspect.Fill

                                }
                    };
                    (frame.Content as CachedImage).SetBinding(CachedImage.SourceProperty, ".");

                    // Wraps after the last name: with nine entries, the call that sees i == 8
                    // resets i to 0 instead of incrementing it. The next call then reads
                    // MPlist[0], so the index never runs past the array's end.
                    if (i == MPlist.Length - 1)
                    {
                        i = 0;
                        return frame;

                    }

                    i++;
                    return frame;



                })

            };
            StackLayout LayoutContent = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                  
                     new StackLayout
                    {

                        // A top margin equal to the iOS status bar height pushes the header below
                        // it. Unlike About, there is no spacer, so that strip does not get the
                        // header color.
                        Margin=new Thickness(0,Device.RuntimePlatform  == Device.iOS ? App.IOsStatusBarHeight : 0,0,0),
                        HeightRequest = 60,
                        Orientation = StackOrientation.Horizontal,
                        BackgroundColor = Color.FromHex("#35438E"),
                         Padding=new Thickness(10,0,10,0),
                        Children =
                        {
                            new ImageButton
                            {
                                Command = new Xamarin.Forms.Command(delegate{
                                    MasterDetailpage.Instance.Detail = new HomePage();

                                }),
                                BackgroundColor=Color.Transparent,
                                Source = "back.png",
                                HorizontalOptions = LayoutOptions.Start,

                            },
                            new Label {
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalTextAlignment = TextAlignment.Center,
                                Text = "Help",
                                TextColor = Color.White,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Label))
                            }

                        }
                    },
                     PicsCarouselview
                   

                }

            };
            Content = LayoutContent;

        }

    }
}
