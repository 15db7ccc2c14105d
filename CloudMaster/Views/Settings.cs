/*
 * Builds a settings page that lists the signed-in cloud services read from stored app properties,
 * each row with a logout button, and carries out logouts. A click asks for confirmation and keeps
 * the clicked button and its service in fields. It then either clears stored tokens locally for
 * service index 1 or asks the platform service to log out on a background task. That service's
 * OnLogout event sends the result back on the main thread. On success the service is dropped, the
 * list is saved back, and its row fades out. The constructor subscribes to the event and
 * OnDisappearing removes the subscription.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using CloudMaster.Models;
using CloudMaster.Interfaces;
using Newtonsoft.Json;
using FFImageLoading.Forms;

namespace CloudMaster
{
    public class Settings : ContentPage
    {
        /// <summary>
        /// Working copy of the signed-in services; logouts remove entries from it and it is
        /// serialized back to properties after each one.
        /// </summary>
        readonly List<ServiceModel> LOGINED_SRVICES;
        /// <summary>
        /// Shared spinner shown while a logout is pending; it sits between the header and the
        /// service list.
        /// </summary>
        ActivityIndicator Ind;
        public Settings()
        {
            // The list is stored as a JSON string, the same form written back in OnlogoutService;
            // if the key is missing the page starts with an empty list and shows the empty-state
            // label.
            LOGINED_SRVICES = Application.Current.Properties.ContainsKey("LOGINED_SRVICES") ? JsonConvert.DeserializeObject<List<ServiceModel>>(Application.Current.Properties["LOGINED_SRVICES"].ToString()) : new List<ServiceModel>();
            ContentView leftMenu = new ContentView
            {
                BackgroundColor = Color.LightGray,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            if (LOGINED_SRVICES.Count>0)
            {
                StackLayout stack = new StackLayout
                {
                    Padding = new Thickness(0, 10, 0, 0)
                };
                Command command = new Command((x) =>
                {
                    
                });
                leftMenu.Content = stack;
                foreach (ServiceModel model in LOGINED_SRVICES)
                {
                    // StyleId carries the service index as text so the shared click handler can
                    // parse it back and look up the matching model.
                    Button btoLogout = new Button
                    {
                        StyleId = model.ServiceIndex.ToString(),
                        Text = "Logout",
                        VerticalOptions=Device.RuntimePlatform == "iOS"?LayoutOptions.Center :LayoutOptions.Center, Image= "logout.png",
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                    };
                    // All logout buttons share one handler, which tells them apart only by
                    // StyleId.
                    btoLogout.Clicked += MimageButton_Clicked;
                    stack.Children.Add(new StackLayout
                    {
                        Padding= 10,
                        Margin = new Thickness(10, 0, 10, 0),
                        BackgroundColor = Color.White,
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = {
                            new StackLayout
                            {
                                VerticalOptions= Device.RuntimePlatform == "iOS"?LayoutOptions.Center : LayoutOptions.CenterAndExpand,
                                HorizontalOptions=LayoutOptions.StartAndExpand,
                                Children={
                                    new Label
                                    {
                                        TextColor= Color.Black,
                                        Text = model.UserName,
                                        VerticalTextAlignment=TextAlignment.End,
                                        VerticalOptions = LayoutOptions.End,
                                        HorizontalOptions =LayoutOptions.Start
                                    },
                                    new Label
                                    {
                                        Text = model.UserEmail,
                                        VerticalTextAlignment = TextAlignment.Start,
                                    VerticalOptions = LayoutOptions.Start,
                                        HorizontalOptions =LayoutOptions.Start
                                    }
                                }
                            },
                            new StackLayout
                            {
                                HorizontalOptions=LayoutOptions.EndAndExpand,
                                VerticalOptions=LayoutOptions.CenterAndExpand,
                                Children={
                                    new Image{Source="_"+model.ServiceIndex, HorizontalOptions= LayoutOptions.CenterAndExpand },
                                    btoLogout
                                }
                            }
                        }
                    });
                }
            }
            else
            {
                leftMenu.Content = new Label 
                {
                    FontSize=Device.GetNamedSize(NamedSize.Default,typeof(Label)),
                    Text = "You are not logined to any service yet!" ,
                    VerticalOptions= LayoutOptions.CenterAndExpand,
                    HorizontalOptions= LayoutOptions.CenterAndExpand,
                };
            }

            // Starts hidden and stopped; the click handler turns it on before any await so it
            // shows during the confirmation-to-result gap.
            Ind = new ActivityIndicator
            {
                Color = Color.FromHex("#35438E"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                IsRunning = false,
            };

            StackLayout stackLayout = new StackLayout
            {
                Children = {
                        new StackLayout {
                        // On iOS the header grows by the status bar height so its content sits
                        // below the bar; with a bar height of 20 the header is 80 tall.
                        HeightRequest=Device.RuntimePlatform=="iOS"?60+App.IOsStatusBarHeight:60,
                        Padding = new Thickness(10, 0, 10, 0),
                        Orientation = StackOrientation.Horizontal,
                        BackgroundColor = Color.FromHex("#35438E"),
                        Children={
                            new ImageButton {
                                // Goes home by replacing the master-detail page's Detail with a
                                // new HomePage, the same action as the hardware back button.
                                Command = new Command(()=> { MasterDetailpage.Instance.Detail = new HomePage(null);}),
                                BackgroundColor = Color.Transparent,
                                Source = "back.png",
                                HorizontalOptions = LayoutOptions.Start
                            },
                            new Label{
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalTextAlignment= TextAlignment.Center,
                                Text = "Settings",
                                TextColor = Color.White,
                                VerticalOptions=LayoutOptions.CenterAndExpand,
                                FontSize=Device.GetNamedSize(NamedSize.Large,typeof(Label)),
                            },
                        }},
                        Ind,
                        leftMenu
                    },
                Spacing = 0
            };
                Content = stackLayout;
            (DependencyService.Get<IService>()).OnLogout += Settings_OnLogout;
        }
        /// <summary>
        /// Raised by the platform service after a LoadAction logout; the work is moved to the main
        /// thread because OnlogoutService changes UI elements.
        /// </summary>
        void Settings_OnLogout(object sender, bool e)
        {
            Device.BeginInvokeOnMainThread(() => { OnlogoutService(e); });
        }
        async void MimageButton_Clicked(object sender, EventArgs e)
        {
            // DisplayAlert returns true only for "Yes"; "No" returns with nothing changed.
            if (!await DisplayAlert("LogOut!", "Are you sure to log out ?\nYou Will be no more accessable to your cloud data.", "Yes", "No"))
            {
                return;
            }
            Ind.IsVisible = Ind.IsRunning = true;
            // Kept in fields because OnlogoutService, often reached later through the event, needs
            // them to remove the model and find the row.
            btoLogout = sender as Button;
            int id = int.Parse(btoLogout.StyleId);
            srv = LOGINED_SRVICES.Find(x => x.ServiceIndex == id);
            // Service index 1 is logged out locally: its token and expiry keys are removed and
            // saved, then the success path runs directly without the platform service.
            if (srv.ServiceIndex == 1)
            {
                Application.Current.Properties.Remove("OneDriveToken");
                Application.Current.Properties.Remove("OneDriveTokenExp");
                await Application.Current.SavePropertiesAsync();
                OnlogoutService(true);
                return;
            }
            // Any other service logs out through LoadAction with arguments null, 8, its index and
            // 0; the outcome arrives through OnLogout, not from this await.
            await Task.Factory.StartNew(() =>
            {
                (DependencyService.Get<IService>()).LoadAction(null, 8, srv.ServiceIndex, 0);
            });
        }    
        /// <summary>
        /// Returning true consumes the back press, so the page is replaced with home instead of
        /// being popped.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            MasterDetailpage.Instance.Detail = new HomePage(null);
            return true;
        }
        /// <summary>
        /// A true result removes the service and its row; false waits one second, hides the spinner
        /// and shows a failure alert.
        /// </summary>
        async void OnlogoutService(bool e)
        {
            if (e)
            {
                Ind.IsVisible = Ind.IsRunning = false;
                // srv is a reference taken from this list, so Remove deletes exactly that entry
                // before the remaining list is saved as JSON.
                LOGINED_SRVICES.Remove(srv);
                Application.Current.Properties["LOGINED_SRVICES"] = JsonConvert.SerializeObject(LOGINED_SRVICES);
                await Application.Current.SavePropertiesAsync();
                // The button sits in the right-hand stack, which sits in the row stack, so two
                // Parent steps reach the white row for this service.
                StackLayout stack = btoLogout.Parent.Parent as StackLayout;
                // The row is faded to opacity 0 first, then hidden so the layout closes the gap it
                // leaves.
                await stack.FadeTo(0);
                stack.IsVisible = false;
                // Three Parent steps reach the outer stack held by the left menu; after the last
                // service goes, the same empty-state label as in the constructor is added there.
                if (LOGINED_SRVICES.Count == 0)
                {
                    (btoLogout.Parent.Parent.Parent as StackLayout).Children.Add(new Label
                    {
                        FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                        Text = "You are not logined to any service yet!",
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                    });
                }
                return;
            }
            await Task.Delay(1000);
            Ind.IsVisible = false;
            await DisplayAlert("LogOut faild", "Please try again!", "Ok");
        }
        /// <summary>
        /// Both are set by the click handler and read by OnlogoutService, linking a pending logout
        /// to its model and row.
        /// </summary>
        ServiceModel srv;
        Button btoLogout;

        /// <summary>
        /// Pairs with the subscription made in the constructor so this page stops receiving logout
        /// results once it leaves the screen.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // With this key gone from the properties dictionary, the next Settings constructor
            // falls back to an empty list unless the key is written again first.
            Application.Current.Properties.Remove("LOGINED_SRVICES");
            (DependencyService.Get<IService>()).OnLogout -= Settings_OnLogout;
        }
    }
}
