namespace CloudMaster.Droid
{
    public partial class Resource
    {
        public partial class Styleable
        {
            // The styleable arrays that the generated Resource.designer.cs assigns.
            public static int[] ActionBar, ActionBarLayout, ActionMenuItemView, ActionMenuView, ActionMode, ActivityChooserView,
                AdsAttrs, AlertDialog, AppBarLayout, AppBarLayoutStates, AppBarLayout_Layout, AppCompatImageView,
                AppCompatSeekBar, AppCompatTextHelper, AppCompatTextView, AppCompatTheme, BottomNavigationView,
                BottomSheetBehavior_Layout, ButtonBarLayout, CardView, CirclePageIndicator,
                CollapsingToolbarLayout, CollapsingToolbarLayout_Layout, ColorStateListItem, CompoundButton,
                CoordinatorLayout, CoordinatorLayout_Layout, DesignTheme, DrawerArrowToggle, FloatingActionButton,
                FloatingActionButton_Behavior_Layout, FontFamily, FontFamilyFont, ForegroundLinearLayout,
                LinearLayoutCompat, LinearLayoutCompat_Layout, ListPopupWindow, MenuGroup, MenuItem, MenuView,
                NavigationView, PopupWindow, PopupWindowBackgroundState, RecycleListView, RecyclerView,
                ScrimInsetsFrameLayout, ScrollingViewBehavior_Layout, SearchView, SnackbarLayout, Spinner,
                SwitchCompat, TabItem, TabLayout, TextAppearance, TextInputLayout, Toolbar, View,
                ViewBackgroundHelper, ViewPagerIndicator, ViewStubCompat;
        }
    }
}
