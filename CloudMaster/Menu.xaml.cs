/*
 * Side-menu page that binds MyMenuList to three entries, each pairing a title with the page type
 * it stands for; the entries only carry data, and nothing here opens a page.
 */
using CloudMaster.Models;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CloudMaster
{
    public partial class Menu : ContentPage
    {
        public Menu()
        {
            InitializeComponent();
            MyMenuList.ItemsSource = new List<MasterdetailPageItems>
            {
                new MasterdetailPageItems { Title = "Settings", TargetType = typeof(Settings) },
                new MasterdetailPageItems { Title = "Help", TargetType = typeof(Help) },
                new MasterdetailPageItems { Title = "About", TargetType = typeof(About) }
            };
        }
    }
}
