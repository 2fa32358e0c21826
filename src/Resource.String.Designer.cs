#pragma warning disable 1591

namespace MyDrugs {
	public partial class Resource {
		public partial class String {
			
			public const int abc_action_bar_home_description = 2131623936;
			
			public const int abc_action_bar_up_description = 2131623937;
			
			public const int abc_action_menu_overflow_description = 2131623938;
			
			public const int abc_action_mode_done = 2131623939;
			
			public const int abc_activitychooserview_choose_application = 2131623941;
			
			public const int abc_activity_chooser_view_see_all = 2131623940;
			
			public const int abc_capital_off = 2131623942;
			
			public const int abc_capital_on = 2131623943;
			
			public const int abc_font_family_body_1_material = 2131623944;
			
			public const int abc_font_family_body_2_material = 2131623945;
			
			public const int abc_font_family_button_material = 2131623946;
			
			public const int abc_font_family_caption_material = 2131623947;
			
			public const int abc_font_family_display_1_material = 2131623948;
			
			public const int abc_font_family_display_2_material = 2131623949;
			
			public const int abc_font_family_display_3_material = 2131623950;
			
			public const int abc_font_family_display_4_material = 2131623951;
			
			public const int abc_font_family_headline_material = 2131623952;
			
			public const int abc_font_family_menu_material = 2131623953;
			
			public const int abc_font_family_subhead_material = 2131623954;
			
			public const int abc_font_family_title_material = 2131623955;
			
			public const int abc_menu_alt_shortcut_label = 2131623956;
			
			public const int abc_menu_ctrl_shortcut_label = 2131623957;
			
			public const int abc_menu_delete_shortcut_label = 2131623958;
			
			public const int abc_menu_enter_shortcut_label = 2131623959;
			
			public const int abc_menu_function_shortcut_label = 2131623960;
			
			public const int abc_menu_meta_shortcut_label = 2131623961;
			
			public const int abc_menu_shift_shortcut_label = 2131623962;
			
			public const int abc_menu_space_shortcut_label = 2131623963;
			
			public const int abc_menu_sym_shortcut_label = 2131623964;
			
			public const int abc_prepend_shortcut_label = 2131623965;
			
			public const int abc_searchview_description_clear = 2131623967;
			
			public const int abc_searchview_description_query = 2131623968;
			
			public const int abc_searchview_description_search = 2131623969;
			
			public const int abc_searchview_description_submit = 2131623970;
			
			public const int abc_searchview_description_voice = 2131623971;
			
			public const int abc_search_hint = 2131623966;
			
			public const int abc_shareactionprovider_share_with = 2131623972;
			
			public const int abc_shareactionprovider_share_with_application = 2131623973;
			
			public const int abc_toolbar_collapse_description = 2131623974;
			
			public const int fenviza_api_url = 2131623975;
			
			public const int fenviza_topics_url = 2131623976;
			
			public const int fenviza_version_url = 2131623977;
			
			public const int action_add = 2131623978;
			
			public const int action_edit = 2131623979;
			
			public const int action_login = 2131623980;
			
			public const int action_send = 2131623981;
			
			public const int action_settings = 2131623982;
			
			public const int action_show_pdf = 2131623983;
			
			public const int active_ingredients = 2131623984;
			
			public const int and = 2131623985;
			
			public const int appbar_scrolling_view_behavior = 2131623987;
			
			public const int app_name = 2131623986;
			
			public const int bottom_sheet_behavior = 2131623988;
			
			public const int camera_permission_rationale = 2131623989;
			
			public const int character_counter_content_description = 2131623990;
			
			public const int character_counter_pattern = 2131623991;
			
			public const int drug_connection_timeout = 2131623992;
			
			public const int drug_details_action_add_to_facourites = 2131623993;
			
			public const int drug_details_action_send_specification = 2131623994;
			
			public const int drug_details_action_shot_specification = 2131623995;
			
			public const int drug_details_cant_open_specification_offline_message = 2131623996;
			
			public const int drug_details_cant_open_specification_offline_title = 2131623997;
			
			public const int drug_details_cant_send_specification_offline = 2131623998;
			
			public const int drug_details_obsolete = 2131623999;
			
			public const int drug_details_recommendation_genetic_storage_description = 2131624000;
			
			public const int drug_details_recommendation_link_to_genetic_storage = 2131624001;
			
			public const int drug_details_recommendation_read_more_about_genetic_storage = 2131624002;
			
			public const int drug_details_tab_general_info = 2131624003;
			
			public const int drug_details_tab_recommendations = 2131624004;
			
			public const int drug_invalid_barcode = 2131624005;
			
			public const int drug_invalid_vnr = 2131624006;
			
			public const int drug_list_section_title = 2131624007;
			
			public const int drug_not_found_error = 2131624008;
			
			public const int drug_not_found_error_title = 2131624009;
			
			public const int drug_save_confirm_text = 2131624010;
			
			public const int drug_search_by_name_title = 2131624011;
			
			public const int drug_search_by_vnr_title = 2131624012;
			
			public const int drug_search_name_placeholder = 2131624013;
			
			public const int drug_search_no_results = 2131624014;
			
			public const int drug_search_no_stored_drugs = 2131624015;
			
			public const int drug_search_no_stored_drugs_title = 2131624016;
			
			public const int drug_search_too_few_chars = 2131624017;
			
			public const int drug_search_vnr_placeholder = 2131624018;
			
			public const int drug_search_vnr_too_few_chars = 2131624019;
			
			public const int edit_selected_count_multiple = 2131624020;
			
			public const int edit_selected_count_none = 2131624021;
			
			public const int edit_selected_count_one = 2131624022;
			
			public const int fab_transformation_scrim_behavior = 2131624023;
			
			public const int fab_transformation_sheet_behavior = 2131624024;
			
			public const int general_close = 2131624025;
			
			public const int general_html_missing = 2131624026;
			
			public const int general_no = 2131624027;
			
			public const int general_ok = 2131624028;
			
			public const int general_yes = 2131624029;
			
			public const int genetic_storage_no_internet_message = 2131624030;
			
			public const int genetic_storage_show_info = 2131624031;
			
			public const int genetic_storage_unlink = 2131624032;
			
			public const int genetic_test_dosage_recommendation = 2131624033;
			
			public const int genetic_test_drug_title = 2131624034;
			
			public const int genetic_test_negative_test = 2131624035;
			
			public const int genetic_test_own_genotype_title = 2131624036;
			
			public const int genetic_test_positive_test = 2131624037;
			
			public const int genetic_test_related_genetest_title = 2131624038;
			
			public const int genetic_test_test_done_title = 2131624039;
			
			public const int genetic_test_text = 2131624040;
			
			public const int genetic_text = 2131624041;
			
			public const int genetic_title = 2131624042;
			
			public const int hide_bottom_view_on_scroll_behavior = 2131624043;
			
			public const int hockey_app_id = 2131624044;
			
			public const int hockeyapp_crash_dialog_app_name_fallback = 2131624045;
			
			public const int hockeyapp_crash_dialog_message = 2131624046;
			
			public const int hockeyapp_crash_dialog_negative_button = 2131624047;
			
			public const int hockeyapp_crash_dialog_neutral_button = 2131624048;
			
			public const int hockeyapp_crash_dialog_positive_button = 2131624049;
			
			public const int hockeyapp_crash_dialog_title = 2131624050;
			
			public const int information_data_provider = 2131624051;
			
			public const int information_design_and_implementation = 2131624052;
			
			public const int information_provider = 2131624053;
			
			public const int information_title = 2131624054;
			
			public const int information_version_number = 2131624055;
			
			public const int main_tab_drugs = 2131624056;
			
			public const int main_tab_genetic_storage = 2131624057;
			
			public const int main_tab_information = 2131624058;
			
			public const int mr_button_content_description = 2131624059;
			
			public const int mr_cast_button_connected = 2131624060;
			
			public const int mr_cast_button_connecting = 2131624061;
			
			public const int mr_cast_button_disconnected = 2131624062;
			
			public const int mr_cast_dialog_title_view_placeholder = 2131624063;
			
			public const int mr_chooser_searching = 2131624064;
			
			public const int mr_chooser_title = 2131624065;
			
			public const int mr_controller_album_art = 2131624066;
			
			public const int mr_controller_casting_screen = 2131624067;
			
			public const int mr_controller_close_description = 2131624068;
			
			public const int mr_controller_collapse_group = 2131624069;
			
			public const int mr_controller_disconnect = 2131624070;
			
			public const int mr_controller_expand_group = 2131624071;
			
			public const int mr_controller_no_info_available = 2131624072;
			
			public const int mr_controller_no_media_selected = 2131624073;
			
			public const int mr_controller_pause = 2131624074;
			
			public const int mr_controller_play = 2131624075;
			
			public const int mr_controller_stop = 2131624076;
			
			public const int mr_controller_stop_casting = 2131624077;
			
			public const int mr_controller_volume_slider = 2131624078;
			
			public const int mr_dialog_device_header = 2131624079;
			
			public const int mr_dialog_route_header = 2131624080;
			
			public const int mr_system_route_name = 2131624081;
			
			public const int mr_user_route_category_name = 2131624082;
			
			public const int mtrl_chip_close_icon_content_description = 2131624083;
			
			public const int my_drugs_no_internet_message = 2131624084;
			
			public const int my_drugs_no_internet_title = 2131624085;
			
			public const int my_drugs_no_own_drugs = 2131624086;
			
			public const int my_drugs_result_title_own = 2131624087;
			
			public const int my_drugs_result_title_search = 2131624088;
			
			public const int my_drugs_search_tip = 2131624089;
			
			public const int my_drugs_search_with_barcode = 2131624090;
			
			public const int no_internet_connection = 2131624091;
			
			public const int no_internet_connection_title = 2131624092;
			
			public const int ok = 2131624093;
			
			public const int old_version_notice = 2131624094;
			
			public const int password_toggle_content_description = 2131624095;
			
			public const int path_password_eye = 2131624096;
			
			public const int path_password_eye_mask_strike_through = 2131624097;
			
			public const int path_password_eye_mask_visible = 2131624098;
			
			public const int path_password_strike_through = 2131624099;
			
			public const int permission_required = 2131624100;
			
			public const int prescription_text = 2131624101;
			
			public const int prescription_title = 2131624102;
			
			public const int search_barcode_help_text = 2131624103;
			
			public const int search_barcode_invalid_vnr = 2131624104;
			
			public const int search_button_title = 2131624105;
			
			public const int search_menu_title = 2131624106;
			
			public const int search_name_title = 2131624107;
			
			public const int search_results_title = 2131624108;
			
			public const int search_section_title = 2131624109;
			
			public const int search_vnr_title = 2131624110;
			
			public const int settings_addLinkToGeneticStorage = 2131624111;
			
			public const int settings_email_placeholder = 2131624112;
			
			public const int settings_email_saved = 2131624113;
			
			public const int settings_genetic_help = 2131624114;
			
			public const int settings_genetic_link_not_active_message = 2131624115;
			
			public const int settings_genetic_link_not_active_title = 2131624116;
			
			public const int settings_genetic_link_remove_message = 2131624117;
			
			public const int settings_genetic_link_remove_title = 2131624118;
			
			public const int settings_information = 2131624119;
			
			public const int settings_removeLinkToGeneticStorage = 2131624120;
			
			public const int settings_save = 2131624121;
			
			public const int settings_save_email = 2131624122;
			
			public const int settings_send_feedback = 2131624123;
			
			public const int settings_title = 2131624124;
			
			public const int settings_title_email = 2131624125;
			
			public const int spc_email_body = 2131624126;
			
			public const int spc_email_subject = 2131624127;
			
			public const int status_bar_notification_info_overflow = 2131624128;
			
			public const int topics_no_internet_message = 2131624129;
			
			public const int traffic_cns_text = 2131624130;
			
			public const int traffic_text = 2131624131;
			
			public const int traffic_title = 2131624132;
			
			public const int usage = 2131624133;
			
			public const int version_check_download_update = 2131624134;
			
			static String()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
	}
}
#pragma warning restore 1591
