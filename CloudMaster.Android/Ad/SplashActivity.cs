/*
 * Shows a portrait splash screen as the launcher activity. Each resume starts a background task
 * that waits 1.5 seconds and then opens MainActivity, and NoHistory keeps the splash out of the
 * back stack.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Content.PM;

namespace CloudMaster.Droid
{
	[Activity(Label = "CloudStorageDrive", MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme.Splash")]
	public class SplashActivity : Activity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		protected override void OnResume()
		{
			base.OnResume();

			Task startupWork = new Task(() => { SimulateStartup(); });
			startupWork.Start();
		}

		async void SimulateStartup()
		{
			await Task.Delay(1500); // Simulate a bit of startup work.
			StartActivity(new Android.Content.Intent(Application.Context, typeof(MainActivity)));
		}
	}
}
