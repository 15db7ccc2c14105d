/*
 * Shows a home screen with one card per cloud storage service (indices 0 to 3). Tapping a card
 * opens MainPage when that service has a logged-in entry; otherwise it starts that service's
 * sign-in and space lookup in the background. Logged-in entries live in LOGINED_SRVICES, which is
 * loaded from and saved back to Application.Current.Properties as JSON. Each entry turns its
 * card's label into an available/used panel with a bar sized to the free fraction. Results come
 * back through the IService event for indices 0, 2 and 3, and through OneDriveInitServiceResult
 * for index 1; both update the list, redraw the card on the main thread and persist the list.
 */
using CloudMaster.Customs;
using CloudMaster.Interfaces;
using CloudMaster.Models;
using CloudMaster.OneDrive;
using ImageButton = Xamarin.Forms.ImageButton;
using Service = CloudMaster.OneDrive.Service;
using TapGestureRecognizer = Xamarin.Forms.TapGestureRecognizer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
namespace CloudMaster {
#pragma warning disable 0219
	/// <summary>
	/// Home page that also serves as the callback receiver for OneDrive space results; the static
	/// Instance is set to the most recently constructed page.
	/// </summary>
	public class HomePage : OrientationContentPage,IInitCallBackService {
		/// <summary>
		/// Code, when given, makes OnAppearing start the OneDrive service with it before drawing
		/// stored entries.
		/// </summary>
		public HomePage(string Code=null) {
			Instance = this;
			code = Code;
			service = DependencyService.Get<IService>();
			// Restores the stored entries, or starts with an empty list when the key has never
			// been saved.
			LOGINED_SRVICES = Application.Current.Properties.ContainsKey("LOGINED_SRVICES") ? JsonConvert.DeserializeObject<List<ServiceModel>>(Application.Current.Properties["LOGINED_SRVICES"].ToString()) : new List<ServiceModel>();
			// One card per service index, so FrameList[i], ServiceColors[i], free[i] and
			// MprogressWidth[i] all refer to the same service.
			FrameList = new Frame[4];
			// Full-screen busy overlay; it is hidden again in UpdateSpacesUIAsync when the drawn
			// service matches IsLoginRequested.
			Mloader = new ContentView(){ VerticalOptions=LayoutOptions.FillAndExpand,
				 HorizontalOptions=LayoutOptions.FillAndExpand,BackgroundColor=Color.FromHex("#69696980"),IsVisible=false, Content= new Frame(){ BackgroundColor=Color.White,
				  Padding=20, Margin=20,VerticalOptions=LayoutOptions.Center,HorizontalOptions=LayoutOptions.Center,
				  CornerRadius=10, Content=new ActivityIndicator(){IsRunning=true,Color=Color.FromHex("#35438E")} }
			};
			// Exit confirmation overlay, toggled by the back button.
			hidel = new ContentView() {
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#69696980"),
				IsVisible = false,
				Content = new Frame() {
					BackgroundColor = Color.White,
					Padding = 20,
					Margin = 20,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					CornerRadius = 10,
					Content =new StackLayout() { HorizontalOptions=LayoutOptions.FillAndExpand,Spacing=10,
					Children= {
						new Label() {HorizontalOptions=LayoutOptions.CenterAndExpand, Text="Are you sure you want to exit ?",FontSize=Device.GetNamedSize(NamedSize.Large,typeof(Label)),TextColor=Color.FromHex("#29ABE2")}, 
						new StackLayout(){ Orientation=StackOrientation.Horizontal,HorizontalOptions=LayoutOptions.Center,Children= {
									new Button() { TextColor=Color.White,BackgroundColor=Color.FromHex("#35438E"),HorizontalOptions=LayoutOptions.Center,Margin=new Thickness(0,0,25,0),Text="Quit",Command=new Command(() => {
										// OnBackButtonPressed toggles hidel, so calling it here
										// hides the dialog that is currently showing.
										IsExsit = true;
										service.ExistApp();
										OnBackButtonPressed();
									})},
									new Button() { TextColor=Color.White,HorizontalOptions=LayoutOptions.Center,Text="No",BackgroundColor=Color.FromHex("#35438E"),Command=new Command(() => { hidel.IsVisible= false;})}
						} }
					} }
				}
				
			};
			// Tap handler shared by all four cards; the parameter is the card's int index.
			Action<object> ButtonCommand = x => {
				// The ad is requested before the connectivity check, so it is shown even when the
				// tap then stops with the offline alert.
				DependencyService.Get<IAdInterstitial>().ShowAd();
				if (!service.IsConnected) {
					DisplayAlert("Internet", "No Internet Connection Availabale!", "Ok");
					return;
				}
				// The CommandParameter is an int, so ToString yields "0" to "3"; any other value
				// falls through without action.
				switch (x.ToString()) {
					case "0":
						if (LOGINED_SRVICES.Exists(z => (z.IsLogin && z.ServiceIndex == 0))) {
							MasterDetailpage.Instance.Detail = new MainPage(0);
							return;
						}
						// Runs the lookup off the UI thread; its result arrives later through
						// Service_OnServiceAllocationCompletionResult.
						Task.Factory.StartNew(() => { service.LoadSpaces(0);});
						// Remembers which service the user asked for, so its first drawn result
						// hides the loader.
						IsLoginRequested = 0;
						break;
					case "1":
						if (LOGINED_SRVICES.Exists(z => (z.IsLogin && z.ServiceIndex == 1))) {
							MasterDetailpage.Instance.Detail = new MainPage(1);
							return;
						}
						// Index 1 goes through the OneDrive Service rather than
						// IService.LoadSpaces.
						Task.Factory.StartNew(() => { return Service.GetService(); });
						IsLoginRequested = 1;
						break;

					case "2":
						if (LOGINED_SRVICES.Exists(z => (z.IsLogin && z.ServiceIndex == 2))) {
							MasterDetailpage.Instance.Detail = new MainPage(2);
							return;
						}
						Task.Factory.StartNew(() => { service.LoadSpaces(2); });
						IsLoginRequested = 2;
						break;
					case "3":
						if (LOGINED_SRVICES.Exists(z => (z.IsLogin && z.ServiceIndex == 3))) {
							MasterDetailpage.Instance.Detail = new MainPage(3);
							return;
						}
						Task.Factory.StartNew(() => { service.LoadSpaces(3); });
						IsLoginRequested = 3;
						break;
					default:
						break;
				}
			};
			var ServiceColors = new string[] { "#FFAA00", "#17D800", "#29ABE2" ,"#094ab2"};
			var free = new string[] { "15 GB", "5 GB ", "2 GB" ,"10 GB"};
			// Card layout: child 0 is the colour strip, 1 a white overlap box, 2 the logo, 3 a
			// divider, and 4 the sign-in label. Child 4 is later replaced by the usage panel.
			for(int i = 0; i < FrameList.Length;i++) {
				FrameList[i] =new Frame() {CornerRadius=15,HasShadow=true,BackgroundColor=Color.White,FlowDirection=FlowDirection.LeftToRight,BorderColor=Color.Transparent ,Margin=Device.RuntimePlatform=="iOS"? new Thickness(2,0,0,0):0,VerticalOptions=LayoutOptions.FillAndExpand,
					Padding=0, GestureRecognizers= { new TapGestureRecognizer() { CommandParameter=i,Command= new Command(ButtonCommand)}  }, Content= new StackLayout() { Orientation=StackOrientation.Horizontal,VerticalOptions=LayoutOptions.Fill, BackgroundColor=Color.Transparent,Spacing=0,Children= {
						new BoxView(){CornerRadius=10,HorizontalOptions=LayoutOptions.Start,WidthRequest=20,BackgroundColor=Color.FromHex(ServiceColors[i])},
						new BoxView(){Margin=new Thickness(Device.RuntimePlatform=="Android"?-6:-10,Device.RuntimePlatform=="Android"?1:0,0,Device.RuntimePlatform=="Android"?1:0),HorizontalOptions=LayoutOptions.Start,WidthRequest=10,BackgroundColor=Color.White}  ,
						new Image(){Margin=new Thickness(Device.RuntimePlatform=="Android"?5:0,0,10,0),Source="_"+i.ToString(),Aspect=Aspect.AspectFit, VerticalOptions=LayoutOptions.Center },
						new BoxView(){WidthRequest=1,Color=Color.Gray,VerticalOptions=LayoutOptions.FillAndExpand},
						new Label(){Margin=new Thickness(5,22,5,22) ,TextColor=Color.FromHex("#4d4d4d"),HorizontalTextAlignment=TextAlignment.Center,  VerticalOptions=LayoutOptions.Center,HorizontalOptions=LayoutOptions.Center,Text = "Login to Get "+free[i] + " free Space",FontSize=Device.GetNamedSize(NamedSize.Medium,typeof(Label)),FontFamily=Device.RuntimePlatform=="Android"? "trebuc.ttf#trebuc":"trebuc" }
					}}};
			}
			// The menu button opens the master pane of the MasterDetailpage.
			NavButton = new ImageButton() { BackgroundColor=Color.FromHex("#35438E"),Source="menu.png",HorizontalOptions=LayoutOptions.Start,VerticalOptions=LayoutOptions.Center };
			NavButton.Clicked += (s, e) => {
				MasterDetailpage.Instance.IsPresented = true;
			};
			// All three layers fill the page through the proportional rectangle (0,0,1,1). Later
			// children draw on top, so the loader covers the exit dialog, which covers the
			// content.
			Content = new AbsoluteLayout() {
				Children = {
					{  new StackLayout() {Spacing=1, BackgroundColor=Color.FromHex("#EBEBEB"), Children= { new StackLayout() { Spacing=0, Children= { new BoxView() { Color=Color.FromHex("#35438E"), HeightRequest=Device.RuntimePlatform=="iOS"? App.IOsStatusBarHeight : 0 },
					new StackLayout() { HeightRequest=60, Orientation=StackOrientation.Horizontal, BackgroundColor=Color.FromHex("#35438E"),Padding=new Thickness(10,0,10,0),Children= { NavButton,new Label() {HorizontalOptions=LayoutOptions.CenterAndExpand,HorizontalTextAlignment=TextAlignment.Center,Text = "Cloud Storage Drive",TextColor=Color.White,VerticalOptions = LayoutOptions.CenterAndExpand,FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)) }, new ImageButton() {BackgroundColor=Color.Transparent,Source="setting.png",HorizontalOptions=LayoutOptions.End,Command=new Command(()=>{ MasterDetailpage.Instance.Detail= new Settings() ;})  } } } } },
					new ScrollView() {VerticalOptions=LayoutOptions.FillAndExpand, Content=new StackLayout() { BackgroundColor=Color.FromHex("#EBEBEB"),Spacing=15,Padding=25,VerticalOptions=LayoutOptions.StartAndExpand, Children= {FrameList[0],FrameList[1],FrameList[2],FrameList[3]} }},
					new BoxView(){ HorizontalOptions=LayoutOptions.FillAndExpand, BackgroundColor=Color.Beige }
					} }, new Rectangle(0,0,1,1), AbsoluteLayoutFlags.All }
					, { hidel, new Rectangle(0,0,1,1), AbsoluteLayoutFlags.All }, { Mloader, new Rectangle(0,0,1,1), AbsoluteLayoutFlags.All }
				}
			};
			// CloudRailEventsInit subscribes to service results for the life of the page.
			OnOrientationChanged += HomePage_OnOrientationChanged;
			CloudRailEventsInit();
			IsAnimateRefresh = !service.IsConnected;
		}

		/// <summary>
		/// Recomputes bar widths after a rotation, because each target width depends on the frame's
		/// measured Width.
		/// </summary>
		private void HomePage_OnOrientationChanged(object sender, PageOrientationEventArgs e) {
			// Ignored until OnAppearing has finished its first pass.
			if (!IsPageLoaded) {
				return;
			}
			// Assumes child 4 of each stored service's card has already been replaced by
			// UpdateSpacesUIAsync, so child 2 is the bar frame.
			foreach(var ar in LOGINED_SRVICES) {
				((((FrameList[ar.ServiceIndex].Content as StackLayout).Children[4] as StackLayout).Children[2] as Frame).Content as BoxView).WidthRequest=0;
			}
			// The bars are collapsed first, then after a 100 ms delay they are rebuilt on the main
			// thread from the frame Width measured at that point.
			Task.Factory.StartNew(async () => {
				await Task.Delay(100);
				Device.BeginInvokeOnMainThread(() => {
					foreach(var ar in LOGINED_SRVICES) {
						var mStack = (((FrameList[ar.ServiceIndex].Content as StackLayout).Children[4] as StackLayout));
						((mStack.Children[2] as Frame).Content as BoxView).WidthRequest = MprogressWidth[ar.ServiceIndex] =  (mStack.Children[2] as Frame).Width / 100 * (((double)ar.Total  - ar.Used) / ar.Total) * 100;
					}
				});
			});
		}

		/// <summary>
		/// Draws stored entries from cached values first, then asks each service for fresh numbers.
		/// </summary>
		protected override async void OnAppearing() {
			base.OnAppearing();
			if (!string.IsNullOrEmpty(code)) {
				// A false result from InitiateService shows an alert instead of requesting the
				// drive's space allocation.
				if (await new Service().InitiateService(code)) {
					var service = await Service.GetService();
					// Passes this page, an IInitCallBackService, as the receiver of the allocation
					// result.
					await Task.Factory.StartNew(() => { return service.GetSpaceAllocation("v1.0/me/drive",this); });
				}else
					await DisplayAlert("Alert", "Configuration You SignedIn", "Ok");
				// Iterates a snapshot, so the callbacks can add entries to the list without
				// breaking the enumeration.
				foreach(var ser in LOGINED_SRVICES.ToArray()) {
					UpdateSpacesUIAsync(new long[] { ser.Used, ser.Total }, ser.ServiceIndex);
				}
			} else {
				foreach (var ser in LOGINED_SRVICES) {
					UpdateSpacesUIAsync(new long[] { ser.Used, ser.Total }, ser.ServiceIndex);
				}
				// Offline: the cached numbers stay on screen and no refresh is attempted.
				if (!service.IsConnected)
					return;
				// StartNew with an async lambda returns a Task<Task>. Awaiting it waits only until
				// the lambda reaches its first await, so the rest of this method can run before
				// the refreshes finish.
				await Task.Factory.StartNew(async () => {
					foreach (var item in LOGINED_SRVICES.ToArray()) {
						if(item.ServiceIndex == 1) {
							var onservice = await Service.GetService();
							await onservice.GetSpaceAllocation("v1.0/me/drive", this);
						} else {
							await Task.Factory.StartNew(() => { 
								service.LoadSpaces(item.ServiceIndex);
							});
						}
						
					}
				});
			}
			
			// From here on, orientation changes recompute the bars.
			IsPageLoaded = true;
		}

		/// <summary>
		/// OnClosing makes any running bar animation jump to its final width.
		/// </summary>
		protected override void OnDisappearing() {
			OnClosing = true;
			base.OnDisappearing();
		}

		/// <summary>
		/// Divides by 1024 while the value is above 1024, up to TB, then rounds to one decimal with
		/// no space before the suffix. For example, 1536 gives "1.5kB" and 5368709120 gives "5GB".
		/// Exactly 1024 stays "1024Bytes", and negative values stay in Bytes.
		/// </summary>
		public static string GetSizeString(long size) {
			string[] suffix = { "Bytes", "kB", "MB", "GB", "TB" };
			string finalSuffix = suffix[0];
			decimal dSize = size;
			for (int i =1; i < 5; i++) {
				if (dSize > 1024) {
					dSize /= 1024;
					finalSuffix = suffix[i];
				}
			}
			dSize = Math.Round(dSize, 1);
			return dSize.ToString() + finalSuffix;
		}

		/// <summary>
		/// ss holds {used, total} and s is the service index. Replaces card child 4 with an
		/// AVAILABLE row, a USED row and a bar frame, then animates the bar.
		/// </summary>
		async void UpdateSpacesUIAsync(long[] ss,int s) {
			if (IsLoginRequested == s) {
				Mloader.IsVisible = false;
			}
			// The green bar shows free space over an orange frame, so the visible orange is the
			// used part.
			var mProgress = new BoxView() { CornerRadius = 8, HeightRequest = 25, WidthRequest = 0, HorizontalOptions = LayoutOptions.Start, Color = Color.FromHex("#17D800"), VerticalOptions = LayoutOptions.Center };
			var mStack = new Frame() { BackgroundColor=Color.FromHex("#f88e6a"), VerticalOptions=LayoutOptions.Center,HorizontalOptions=LayoutOptions.Fill,HasShadow=false,Margin=new Thickness(0,0,0,2),Padding=0,CornerRadius=8, StyleId=s.ToString(), Content=mProgress };
			((FrameList[s].Content as StackLayout).Children)[4] = new StackLayout() { HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 0, 5, 0), VerticalOptions = LayoutOptions.Center, Spacing = 0, Padding = 10, Children = { new StackLayout() { Orientation = StackOrientation.Horizontal,   HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start,Spacing = 0,Children= { new Label() {FontSize=Device.GetNamedSize(NamedSize.Medium,typeof(Label)),FontFamily=Device.RuntimePlatform=="Android"?"tahoma.ttf#tahoma":"tahoma", FontAttributes=FontAttributes.Bold,  TextColor = Color.FromHex("#17D800"), Text = "AVAIABLE", HorizontalOptions = LayoutOptions.StartAndExpand }, new Label() {FontSize=Device.GetNamedSize(NamedSize.Medium,typeof(Label)),FontFamily=Device.RuntimePlatform=="Android"?"tahoma.ttf#tahoma":"tahoma", FontAttributes=FontAttributes.Bold, TextColor = Color.FromHex("#17D800"), Text=GetSizeString(ss[1]-ss[0]), HorizontalOptions = LayoutOptions.End } }},
											new StackLayout() {Spacing=0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center, Children= { new Label() {FontSize=Device.GetNamedSize(NamedSize.Medium,typeof(Label)),FontFamily=Device.RuntimePlatform=="Android"?"tahoma.ttf#tahoma":"tahoma",FontAttributes=FontAttributes.Bold,  TextColor = Color.FromHex("#f88e6a"), Text = "USED", HorizontalOptions = LayoutOptions.StartAndExpand }, new Label() {FontSize=Device.GetNamedSize(NamedSize.Medium,typeof(Label)),FontFamily=Device.RuntimePlatform=="Android"?"tahoma.ttf#tahoma":"tahoma", FontAttributes=FontAttributes.Bold, TextColor = Color.FromHex("#f88e6a"),Text=GetSizeString(ss[0]), HorizontalOptions = LayoutOptions.End } }}, mStack } }; await Task.Factory.StartNew(() => { Device.BeginInvokeOnMainThread(async () => {
				// Runs on the main thread after the new panel has been inserted, so mStack.Width
				// can be read.
				mProgress.WidthRequest=0;
				// Target width is frame width times free/total. For example, width 200, total 100
				// and used 25 give 200/100 × 0.75 × 100 = 150. A total of zero makes the ratio NaN
				// or infinite.
				MprogressWidth[s]= mStack.Width / 100 * (((double)ss[1] - ss[0]) / ss[1]) * 100;
				double i=0;
				// Grows the bar by one unit every 5 ms, so a 150-wide bar takes about 0.75 s.
				while (i++<MprogressWidth[s]) {
					// When OnClosing is set, the bar snaps to its target, ends the loop and clears
					// the flag.
					if (OnClosing) {
						mProgress.WidthRequest = i = MprogressWidth[s];
						OnClosing = false;
					} else {
						mProgress.WidthRequest = i;
						await Task.Delay(5);
					}
				}
			}) ; });
		}

		/// <summary>
		/// Updates an already drawn panel in place without animation; it requires child 4 to be the
		/// panel built by UpdateSpacesUIAsync.
		/// </summary>
		void FreshAllocations(long[] sp,int s) {
			var mStack = (((FrameList[s].Content as StackLayout).Children[4] as StackLayout));
			((mStack.Children[0] as StackLayout).Children[1] as Label).Text = GetSizeString(sp[1] - sp[0]);
			((mStack.Children[1] as StackLayout).Children[1] as Label).Text = GetSizeString(sp[0]);
			((mStack.Children[2] as Frame).Content as BoxView).WidthRequest = MprogressWidth[s] =(mStack.Children[2] as Frame).Width / 100 * (((double)sp[1] - sp[0]) / sp[1]) * 100;
		}
		void CloudRailEventsInit() {
			service.OnCloudRailServiceInitCaller += Service_OnServiceAllocationCompletionResult;
		}

		/// <summary>
		/// Handles IService results. e is expected to be object[] {long[] {used,total}, string[]
		/// {name,email}, service index}.
		/// </summary>
		private void Service_OnServiceAllocationCompletionResult(object s, object e) {
			// Results are dropped while another page is the Detail.
			if (MasterDetailpage.Instance.Detail != this)
				return;
			if(e == null) {
				Device.BeginInvokeOnMainThread(() => {
					DisplayAlert("Error!", "An Internal error occurred. Close application and try again. Or Contact to product retailer ", "Ok");
				});
				return;
			}
			object[] ob = e as object[];
			long[] ar =ob[0] as long[];
			// Looks up an existing entry for the reported index: a match is replaced and refreshed
			// in place, otherwise a new entry is added and its panel is built.
			var indx = LOGINED_SRVICES.FindIndex(x => x.ServiceIndex == int.Parse(ob[2].ToString()));
			if (indx >= 0) {
				LOGINED_SRVICES[indx] = new ServiceModel() {
					UserName = (ob[1] as string[])[0],
					UserEmail = (ob[1] as string[])[1],
					ServiceIndex = int.Parse(ob[2].ToString()),
					IsLogin = true,
					Used = ar[0],
					Total = ar[1]
				};
				Device.BeginInvokeOnMainThread(() => { FreshAllocations(ar, int.Parse(ob[2].ToString())); });
				
			} else {
				LOGINED_SRVICES.Add(new ServiceModel() {
					UserName = (ob[1] as string[])[0],
					UserEmail = (ob[1] as string[])[1],
					ServiceIndex = int.Parse(ob[2].ToString()),
					IsLogin = true,
					Used = ar[0],
					Total = ar[1]
				});
				Device.BeginInvokeOnMainThread(() => { UpdateSpacesUIAsync(ar, int.Parse(ob[2].ToString())); });
			}
			// Persists the whole list after every result; the save is started but not awaited.
			Application.Current.Properties["LOGINED_SRVICES"] = JsonConvert.SerializeObject(LOGINED_SRVICES);
			Application.Current.SavePropertiesAsync();
		}

		/// <summary>
		/// OneDrive counterpart of the handler above, fixed to service index 1. SpaceAllocations
		/// holds {used, total} and userCred holds {name, email}.
		/// </summary>
		public void OneDriveInitServiceResult(long[] SpaceAllocations, string[] userCred) {
			if (MasterDetailpage.Instance.Detail != this)
				return;
			if (SpaceAllocations == null) {
				Device.BeginInvokeOnMainThread(() => {
					DisplayAlert("Error!", "An Internal error occurred. Close application and try again. Or Contact to product retailer ", "Ok");
				});
				return;
			}
			var indx= LOGINED_SRVICES.FindIndex(x=>x.ServiceIndex==1);
			if (indx >= 0) {
				LOGINED_SRVICES[indx] = new ServiceModel() {
					UserName=userCred[0] ,
					UserEmail=userCred[1],
					ServiceIndex=1,
					IsLogin=true,
					Used=SpaceAllocations[0],
					Total=SpaceAllocations[1]
				};
				Device.BeginInvokeOnMainThread(() => { FreshAllocations(SpaceAllocations, 1); });
			}else {
				LOGINED_SRVICES.Add(new ServiceModel() {
					UserName=userCred[0] ,
					UserEmail=userCred[1],
					ServiceIndex=1,
					IsLogin=true,
					Used=SpaceAllocations[0], 
					Total=SpaceAllocations[1]
				}) ;
				Device.BeginInvokeOnMainThread(()=>{  UpdateSpacesUIAsync(SpaceAllocations, 1); });
			}
			Application.Current.Properties["LOGINED_SRVICES"] =  JsonConvert.SerializeObject(LOGINED_SRVICES);
			Application.Current.SavePropertiesAsync();
		}

		/// <summary>
		/// Returning true consumes the back press; each press shows or hides the exit dialog
		/// instead of leaving the page.
		/// </summary>
		protected override bool OnBackButtonPressed() {
			hidel.IsVisible = !hidel.IsVisible;
			return true;
		}

		/// <summary>
		/// MprogressWidth keeps each service's target bar width for orientation recomputation.
		/// OnClosing is set on disappearing and cleared by the animation loop.
		/// </summary>
		CloudMaster.Interfaces.IService service;List<ServiceModel> LOGINED_SRVICES; string code;Frame[] FrameList;ContentView hidel; public ContentView Mloader;bool OnClosing;bool IsAnimateRefresh; double[] MprogressWidth=new double[4]; ImageButton NavButton; public bool IsExsit; bool IsPageLoaded; public int IsLoginRequested=-1;//-1 is no login
		/// <summary>
		/// Set by the constructor to the latest HomePage created.
		/// </summary>
		public static HomePage Instance;
	}
}
