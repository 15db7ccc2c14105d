/*
 * Shared-app root; MainActivity fills RedVal before App is created.
 */
using Xamarin.Forms;

namespace CloudMaster
{
    public class App : Application
    {
        public static string RedVal;
        public static double IOsStatusBarHeight = 20;

        public App()
        {
            MainPage = new MasterDetailpage();
        }
    }
}
