#pragma warning disable 1591

namespace CloudMaster.Droid
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		public class String {
			
			// aapt resource value: 0x7F0C0000
			public const int abc_action_bar_home_description = 2131492864;
			
			// aapt resource value: 0x7F0C0001
			public const int abc_action_bar_up_description = 2131492865;
			
			// aapt resource value: 0x7F0C0002
			public const int abc_action_menu_overflow_description = 2131492866;
			
			// aapt resource value: 0x7F0C0003
			public const int abc_action_mode_done = 2131492867;
			
			// aapt resource value: 0x7F0C0004
			public const int abc_activity_chooser_view_see_all = 2131492868;
			
			// aapt resource value: 0x7F0C0005
			public const int abc_activitychooserview_choose_application = 2131492869;
			
			// aapt resource value: 0x7F0C0006
			public const int abc_capital_off = 2131492870;
			
			// aapt resource value: 0x7F0C0007
			public const int abc_capital_on = 2131492871;
			
			// aapt resource value: 0x7F0C0008
			public const int abc_font_family_body_1_material = 2131492872;
			
			// aapt resource value: 0x7F0C0009
			public const int abc_font_family_body_2_material = 2131492873;
			
			// aapt resource value: 0x7F0C000A
			public const int abc_font_family_button_material = 2131492874;
			
			// aapt resource value: 0x7F0C000B
			public const int abc_font_family_caption_material = 2131492875;
			
			// aapt resource value: 0x7F0C000C
			public const int abc_font_family_display_1_material = 2131492876;
			
			// aapt resource value: 0x7F0C000D
			public const int abc_font_family_display_2_material = 2131492877;
			
			// aapt resource value: 0x7F0C000E
			public const int abc_font_family_display_3_material = 2131492878;
			
			// aapt resource value: 0x7F0C000F
			public const int abc_font_family_display_4_material = 2131492879;
			
			// aapt resource value: 0x7F0C0010
			public const int abc_font_family_headline_material = 2131492880;
			
			// aapt resource value: 0x7F0C0011
			public const int abc_font_family_menu_material = 2131492881;
			
			// aapt resource value: 0x7F0C0012
			public const int abc_font_family_subhead_material = 2131492882;
			
			// aapt resource value: 0x7F0C0013
			public const int abc_font_family_title_material = 2131492883;
			
			// aapt resource value: 0x7F0C0014
			public const int abc_search_hint = 2131492884;
			
			// aapt resource value: 0x7F0C0015
			public const int abc_searchview_description_clear = 2131492885;
			
			// aapt resource value: 0x7F0C0016
			public const int abc_searchview_description_query = 2131492886;
			
			// aapt resource value: 0x7F0C0017
			public const int abc_searchview_description_search = 2131492887;
			
			// aapt resource value: 0x7F0C0018
			public const int abc_searchview_description_submit = 2131492888;
			
			// aapt resource value: 0x7F0C0019
			public const int abc_searchview_description_voice = 2131492889;
			
			// aapt resource value: 0x7F0C001A
			public const int abc_shareactionprovider_share_with = 2131492890;
			
			// aapt resource value: 0x7F0C001B
			public const int abc_shareactionprovider_share_with_application = 2131492891;
			
			// aapt resource value: 0x7F0C001C
			public const int abc_toolbar_collapse_description = 2131492892;
			
			// aapt resource value: 0x7F0C001D
			public const int app_name = 2131492893;
			
			// aapt resource value: 0x7F0C001E
			public const int appbar_scrolling_view_behavior = 2131492894;
			
			// aapt resource value: 0x7F0C001F
			public const int bottom_sheet_behavior = 2131492895;
			
			// aapt resource value: 0x7F0C0020
			public const int character_counter_pattern = 2131492896;
			
			// aapt resource value: 0x7F0C0021
			public const int common_google_play_services_unknown_issue = 2131492897;
			
			// aapt resource value: 0x7F0C0022
			public const int library_name = 2131492898;
			
			// aapt resource value: 0x7F0C0023
			public const int password_toggle_content_description = 2131492899;
			
			// aapt resource value: 0x7F0C0024
			public const int path_password_eye = 2131492900;
			
			// aapt resource value: 0x7F0C0025
			public const int path_password_eye_mask_strike_through = 2131492901;
			
			// aapt resource value: 0x7F0C0026
			public const int path_password_eye_mask_visible = 2131492902;
			
			// aapt resource value: 0x7F0C0027
			public const int path_password_strike_through = 2131492903;
			
			// aapt resource value: 0x7F0C0028
			public const int s1 = 2131492904;
			
			// aapt resource value: 0x7F0C0029
			public const int s2 = 2131492905;
			
			// aapt resource value: 0x7F0C002A
			public const int s3 = 2131492906;
			
			// aapt resource value: 0x7F0C002B
			public const int s4 = 2131492907;
			
			// aapt resource value: 0x7F0C002C
			public const int s5 = 2131492908;
			
			// aapt resource value: 0x7F0C002D
			public const int s6 = 2131492909;
			
			// aapt resource value: 0x7F0C002E
			public const int search_menu_title = 2131492910;
			
			// aapt resource value: 0x7F0C002F
			public const int status_bar_notification_info_overflow = 2131492911;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
