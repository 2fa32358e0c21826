namespace MyDrugs {
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
    public partial class Resource {
        
        static Resource() {
			Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public partial class Color {
            
            // aapt resource value: 0x7F05001F
            public const int colorPrimary = 2131034143;
            
            private Color() {
            }
        }
        
        public partial class Drawable {
            
            // aapt resource value: 0x7F070000
            public const int Checkbox_checked_large = 2131165184;
            
            // aapt resource value: 0x7F070001
            public const int Checkbox_large = 2131165185;
            
            // aapt resource value: 0x7F070002
            public const int clear = 2131165186;
            
            // aapt resource value: 0x7F070003
            public const int ic_action_back = 2131165187;
            
            // aapt resource value: 0x7F070004
            public const int ic_search_blue = 2131165188;
            
            // aapt resource value: 0x7F070005
            public const int keltainen = 2131165189;
            
            // aapt resource value: 0x7F070006
            public const int launcher_icon = 2131165190;
            
            // aapt resource value: 0x7F070007
            public const int punainen_vihjeella = 2131165191;
            
            // aapt resource value: 0x7F070008
            public const int vihjeellinen = 2131165192;
            
            // aapt resource value: 0x7F070009
            public const int vihrea = 2131165193;
            
            private Drawable() {
            }
        }
        
        public partial class Id {
            
            // aapt resource value: 0x7F080000
            public const int actionbar_action_menu_view = 2131230720;
            
            // aapt resource value: 0x7F080001
            public const int activeIngredients = 2131230721;
            
            // aapt resource value: 0x7F080002
            public const int add_action_button = 2131230722;
            
            // aapt resource value: 0x7F080003
            public const int appbarlayout = 2131230723;
            
            // aapt resource value: 0x7F080004
            public const int applicationLabel = 2131230724;
            
            // aapt resource value: 0x7F080005
            public const int btn_search = 2131230725;
            
            // aapt resource value: 0x7F080006
            public const int button_text = 2131230726;
            
            // aapt resource value: 0x7F080007
            public const int checkbox_image = 2131230727;
            
            // aapt resource value: 0x7F080008
            public const int content_frame = 2131230728;
            
            // aapt resource value: 0x7F080009
            public const int dev = 2131230729;
            
            // aapt resource value: 0x7F08000A
            public const int divider = 2131230730;
            
            // aapt resource value: 0x7F08000B
            public const int drug_details_content = 2131230731;
            
            // aapt resource value: 0x7F08000C
            public const int drug_list = 2131230732;
            
            // aapt resource value: 0x7F08000D
            public const int edit_drugs = 2131230733;
            
            // aapt resource value: 0x7F08000E
            public const int edit_search_term = 2131230734;
            
            // aapt resource value: 0x7F08000F
            public const int email_field = 2131230735;
            
            // aapt resource value: 0x7F080010
            public const int feedback_button = 2131230736;
            
            // aapt resource value: 0x7F080011
            public const int info = 2131230737;
            
            // aapt resource value: 0x7F080012
            public const int information_button = 2131230738;
            
            // aapt resource value: 0x7F080013
            public const int information_image = 2131230739;
            
            // aapt resource value: 0x7F080014
            public const int information_text = 2131230740;
            
            // aapt resource value: 0x7F080015
            public const int label = 2131230741;
            
            // aapt resource value: 0x7F080016
            public const int mah = 2131230742;
            
            // aapt resource value: 0x7F080017
            public const int main_content = 2131230743;
            
            // aapt resource value: 0x7F080018
            public const int menu_add_to_favourites = 2131230744;
            
            // aapt resource value: 0x7F080019
            public const int menu_add_to_favourites_text = 2131230745;
            
            // aapt resource value: 0x7F08001A
            public const int menu_send_spc = 2131230746;
            
            // aapt resource value: 0x7F08001B
            public const int menu_send_spc_text = 2131230747;
            
            // aapt resource value: 0x7F08001C
            public const int menu_settings = 2131230748;
            
            // aapt resource value: 0x7F08001D
            public const int menu_show_spc = 2131230749;
            
            // aapt resource value: 0x7F08001E
            public const int menu_show_spc_text = 2131230750;
            
            // aapt resource value: 0x7F08001F
            public const int namelabel = 2131230751;
            
            // aapt resource value: 0x7F080020
            public const int no_internet_message = 2131230752;
            
            // aapt resource value: 0x7F080021
            public const int progress_bar = 2131230753;
            
            // aapt resource value: 0x7F080022
            public const int progress_indicator = 2131230754;
            
            // aapt resource value: 0x7F080023
            public const int recommendation_content = 2131230755;
            
            // aapt resource value: 0x7F080024
            public const int remove = 2131230756;
            
            // aapt resource value: 0x7F080025
            public const int search_bar = 2131230757;
            
            // aapt resource value: 0x7F080026
            public const int search_by_name_button = 2131230758;
            
            // aapt resource value: 0x7F080027
            public const int search_by_vnr_button = 2131230759;
            
            // aapt resource value: 0x7F080028
            public const int search_toggle_indicator = 2131230760;
            
            // aapt resource value: 0x7F080029
            public const int selected_count = 2131230761;
            
            // aapt resource value: 0x7F08002A
            public const int tabs = 2131230762;
            
            // aapt resource value: 0x7F08002B
            public const int text_view_additional_info = 2131230763;
            
            // aapt resource value: 0x7F08002C
            public const int text_view_drug_info = 2131230764;
            
            // aapt resource value: 0x7F08002D
            public const int text_view_drug_name = 2131230765;
            
            // aapt resource value: 0x7F08002E
            public const int text_view_market_author = 2131230766;
            
            // aapt resource value: 0x7F08002F
            public const int text_view_no_results = 2131230767;
            
            // aapt resource value: 0x7F080030
            public const int text_view_title = 2131230768;
            
            // aapt resource value: 0x7F080031
            public const int toolbar = 2131230769;
            
            // aapt resource value: 0x7F080032
            public const int toolbar_actionbar = 2131230770;
            
            // aapt resource value: 0x7F080033
            public const int version = 2131230771;
            
            // aapt resource value: 0x7F080034
            public const int web_view_topics = 2131230772;
            
            private Id() {
            }
        }
        
        public partial class Layout {
            
            // aapt resource value: 0x7F0B0000
            public const int activity_drug_details = 2131427328;
            
            // aapt resource value: 0x7F0B0001
            public const int activity_main = 2131427329;
            
            // aapt resource value: 0x7F0B0002
            public const int DrugSpecialInformation = 2131427330;
            
            // aapt resource value: 0x7F0B0003
            public const int EditList = 2131427331;
            
            // aapt resource value: 0x7F0B0004
            public const int fragment_new_drug_details = 2131427332;
            
            // aapt resource value: 0x7F0B0005
            public const int fragment_new_drug_details_bottom_sheet_dialog = 2131427333;
            
            // aapt resource value: 0x7F0B0006
            public const int fragment_new_drug_details_recommendation = 2131427334;
            
            // aapt resource value: 0x7F0B0007
            public const int fragment_search = 2131427335;
            
            // aapt resource value: 0x7F0B0008
            public const int fragment_search_vnr = 2131427336;
            
            // aapt resource value: 0x7F0B0009
            public const int fragment_topics = 2131427337;
            
            // aapt resource value: 0x7F0B000A
            public const int Information = 2131427338;
            
            // aapt resource value: 0x7F0B000B
            public const int item_drug = 2131427339;
            
            // aapt resource value: 0x7F0B000C
            public const int item_drugs_header = 2131427340;
            
            // aapt resource value: 0x7F0B000D
            public const int MyPackageListItemLarger = 2131427341;
            
            // aapt resource value: 0x7F0B000E
            public const int search_bar = 2131427342;
            
            // aapt resource value: 0x7F0B000F
            public const int search_results = 2131427343;
            
            // aapt resource value: 0x7F0B0010
            public const int SelectableMyPackageListItemLarger = 2131427344;
            
            // aapt resource value: 0x7F0B0011
            public const int Settings = 2131427345;
            
            private Layout() {
            }
        }
        
        public partial class Menu {
            
            // aapt resource value: 0x7F0C0000
            public const int mydrugsmenu = 2131492864;
            
            private Menu() {
            }
        }
        
        public partial class String {
            
            // aapt resource value: 0x7F0E00C7
            public const int added_to_favourites = 2131624135;
            
            // aapt resource value: 0x7F0E00C8
            public const int ButtonOK = 2131624136;
            
            // aapt resource value: 0x7F0E00C9
            public const int check_network_connection = 2131624137;
            
            // aapt resource value: 0x7F0E00CA
            public const int close = 2131624138;
            
            // aapt resource value: 0x7F0E00CB
            public const int connection_error_heading = 2131624139;
            
            // aapt resource value: 0x7F0E00CD
            public const int fenviza_interaction_checker = 2131624141;
            
            // aapt resource value: 0x7F0E00CE
            public const int informationActionbarTitle = 2131624142;
            
            // aapt resource value: 0x7F0E00CF
            public const int msg_no_active_internet_connection = 2131624143;
            
            // aapt resource value: 0x7F0E00D0
            public const int no_internet_connection_could_show_spc = 2131624144;
            
            // aapt resource value: 0x7F0E00D1
            public const int no_network_connectivity = 2131624145;
            
            // aapt resource value: 0x7F0E00D2
            public const int oneDrugSelected = 2131624146;
            
            // aapt resource value: 0x7F0E00D3
            public const int selectDrugsToRemove = 2131624147;
            
            // aapt resource value: 0x7F0E00D4
            public const int settings = 2131624148;
            
            // aapt resource value: 0x7F0E00D5
            public const int spc_email_text = 2131624149;
            
            // aapt resource value: 0x7F0E00D6
            public const int spc_email_title = 2131624150;
            
            // aapt resource value: 0x7F0E00D7
            public const int specificationDownloadNotPossibleMessage = 2131624151;
            
            // aapt resource value: 0x7F0E00D8
            public const int specificationDownloadNotPossibleTitle = 2131624152;
            
            // aapt resource value: 0x7F0E00D9
            public const int topics_url = 2131624153;
            
            // aapt resource value: 0x7F0E00DA
            public const int txt_action_search = 2131624154;
            
            // aapt resource value: 0x7F0E00DB
            public const int txt_empty_favourite_list = 2131624155;
            
            // aapt resource value: 0x7F0E00DC
            public const int txt_favourites = 2131624156;
            
            // aapt resource value: 0x7F0E00DD
            public const int txt_no_active_internet_connection = 2131624157;
            
            // aapt resource value: 0x7F0E00DE
            public const int txt_results = 2131624158;
            
            // aapt resource value: 0x7F0E00DF
            public const int txt_search_no_matches = 2131624159;
            
            // aapt resource value: 0x7F0E00E0
            public const int txt_search_results = 2131624160;
            
            // aapt resource value: 0x7F0E00E1
            public const int txt_search_term_too_short = 2131624161;
            
            // aapt resource value: 0x7F0E00E2
            public const int txt_wrong_vnr_length = 2131624162;
            
            // aapt resource value: 0x7F0E00E3
            public const int version = 2131624163;
            
            // aapt resource value: 0x7F0E00E5
            public const int xDrugsSelected = 2131624165;
        }
    }
}
