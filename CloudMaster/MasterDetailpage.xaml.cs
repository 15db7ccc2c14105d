/*
 * Shows a side menu and a detail pane: the pane starts as a HomePage built from App.RedVal and is
 * replaced by a new page of the type chosen in the menu.
 */
using CloudMaster.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CloudMaster
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetailpage : MasterDetailPage
    {
        /// <summary>
        /// Holds the most recently constructed page and stays null until a constructor runs.
        /// </summary>
        public static MasterDetailPage Instance;

        public MasterDetailpage()
        {
            InitializeComponent();

            Detail = new HomePage(App.RedVal); //Мы должны инициализировать страницу детали
            Instance = this;
            (Master as Menu).MyMenuList.ItemSelected += MyMenuList_ItemSelected;
        }

        void MyMenuList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MasterdetailPageItems;
            // Clearing the selection below raises this event again with a null item, which this
            // check skips.
            if (item != null)
            {
                // Builds a new page on each selection, so TargetType needs a public parameterless
                // constructor or Activator throws.
                Detail = (Page)Activator.CreateInstance(item.TargetType);

                IsPresented = false;
                (Master as Menu).MyMenuList.SelectedItem = null;
            }
        }
    }
}
