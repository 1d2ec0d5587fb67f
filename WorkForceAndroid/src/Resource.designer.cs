#pragma warning disable 1591

namespace WorkForce.Android
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public Resource()
		{
		}
		
		public static void UpdateIdValues()
		{
			global::Gcm.Client.Resource.String.library_name = 2131099648;
			global::AndroidHUD.Resource.Attribute.ahBarColor = 2130771971;
			global::AndroidHUD.Resource.Attribute.ahBarLength = 2130771979;
			global::AndroidHUD.Resource.Attribute.ahBarWidth = 2130771978;
			global::AndroidHUD.Resource.Attribute.ahCircleColor = 2130771976;
			global::AndroidHUD.Resource.Attribute.ahDelayMillis = 2130771975;
			global::AndroidHUD.Resource.Attribute.ahRadius = 2130771977;
			global::AndroidHUD.Resource.Attribute.ahRimColor = 2130771972;
			global::AndroidHUD.Resource.Attribute.ahRimWidth = 2130771973;
			global::AndroidHUD.Resource.Attribute.ahSpinSpeed = 2130771974;
			global::AndroidHUD.Resource.Attribute.ahText = 2130771968;
			global::AndroidHUD.Resource.Attribute.ahTextColor = 2130771969;
			global::AndroidHUD.Resource.Attribute.ahTextSize = 2130771970;
			global::AndroidHUD.Resource.Drawable.ic_errorstatus = 2130837507;
			global::AndroidHUD.Resource.Drawable.ic_successstatus = 2130837513;
			global::AndroidHUD.Resource.Drawable.roundedbg = 2130837522;
			global::AndroidHUD.Resource.Drawable.roundedbgdark = 2130837523;
			global::AndroidHUD.Resource.Id.loadingImage = 2131427369;
			global::AndroidHUD.Resource.Id.loadingProgressBar = 2131427367;
			global::AndroidHUD.Resource.Id.loadingProgressWheel = 2131427370;
			global::AndroidHUD.Resource.Id.textViewStatus = 2131427368;
			global::AndroidHUD.Resource.Layout.loading = 2130903049;
			global::AndroidHUD.Resource.Layout.loadingimage = 2130903050;
			global::AndroidHUD.Resource.Layout.loadingprogress = 2130903051;
			global::AndroidHUD.Resource.String.library_name = 2131099648;
			global::AndroidHUD.Resource.Styleable.ProgressWheel = global::WorkForce.Android.Resource.Styleable.ProgressWheel;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarColor = 3;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarLength = 11;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarWidth = 10;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahCircleColor = 8;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahDelayMillis = 7;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRadius = 9;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimColor = 4;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimWidth = 5;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahSpinSpeed = 6;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahText = 0;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextColor = 1;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextSize = 2;
			global::WorkForce.Resource.String.library_name = 2131099648;
			global::Mivoza.Runtime.Android.Resource.String.library_name = 2131099648;
		}
		
		/// <summary>Struktura wspierająca zasoby Animation.</summary>
		public class Animation
		{
			
			public const int slide_in_left = 2131492864;
			
			public const int slide_in_right = 2131492865;
			
			public const int slide_out_left = 2131492866;
			
			public const int slide_out_right = 2131492867;
			
			static Animation()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation()
			{
			}
		}
		
		/// <summary>Struktura wspierająca zasoby Animator.</summary>
		public class Animator
		{
			
			public const int enter_from_left = 2130968576;
			
			public const int enter_from_right = 2130968577;
			
			public const int exit_to_left = 2130968578;
			
			public const int exit_to_right = 2130968579;
			
			static Animator()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animator()
			{
			}
		}
		
		/// <summary>Struktura wspierająca zasoby Attribute.</summary>
		public class Attribute
		{
			
			public const int ahBarColor = 2130771971;
			
			public const int ahBarLength = 2130771979;
			
			public const int ahBarWidth = 2130771978;
			
			public const int ahCircleColor = 2130771976;
			
			public const int ahDelayMillis = 2130771975;
			
			public const int ahRadius = 2130771977;
			
			public const int ahRimColor = 2130771972;
			
			public const int ahRimWidth = 2130771973;
			
			public const int ahSpinSpeed = 2130771974;
			
			public const int ahText = 2130771968;
			
			public const int ahTextColor = 2130771969;
			
			public const int ahTextSize = 2130771970;
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		/// <summary>Struktura wspierająca zasoby Color.</summary>
		public class Color
		{
			
			public const int action_item_pressed_background = 2131165207;
			
			public const int action_item_text = 2131165208;
			
			public const int alice_blue = 2131165188;
			
			public const int alien_green = 2131165189;
			
			public const int bleu_de_france = 2131165223;
			
			public const int bronze = 2131165186;
			
			public const int compartment_transfer_destination = 2131165217;
			
			public const int compartment_transfer_source = 2131165216;
			
			public const int dark_BP_green = 2131165214;
			
			public const int dark_blue = 2131165190;
			
			public const int dark_gray = 2131165191;
			
			public const int deliver_view_icon = 2131165195;
			
			public const int drop_invalid = 2131165219;
			
			public const int drop_receivable = 2131165218;
			
			public const int duke_blue = 2131165220;
			
			public const int grey = 2131165185;
			
			public const int light_BP_green = 2131165192;
			
			public const int light_gray = 2131165224;
			
			public const int light_steel_blue = 2131165184;
			
			public const int list_pressed_background = 2131165193;
			
			public const int list_selected_background = 2131165194;
			
			public const int location_arrived = 2131165211;
			
			public const int location_departed = 2131165212;
			
			public const int location_not_arrived = 2131165210;
			
			public const int manatee = 2131165221;
			
			public const int search_view_text = 2131165215;
			
			public const int signature_background = 2131165206;
			
			public const int spring_wood = 2131165225;
			
			public const int table_cell_background = 2131165213;
			
			public const int tank_capacity = 2131165202;
			
			public const int tank_disabled = 2131165200;
			
			public const int tank_highlight = 2131165204;
			
			public const int tank_pressed = 2131165205;
			
			public const int tank_safe_fill_level = 2131165203;
			
			public const int tank_selected = 2131165198;
			
			public const int tank_text = 2131165201;
			
			public const int tank_unselected = 2131165199;
			
			public const int thunder = 2131165222;
			
			public const int transparent_black_percent_50 = 2131165209;
			
			public const int vehicle_lines = 2131165196;
			
			public const int vehicle_name = 2131165197;
			
			public const int yellow = 2131165187;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color()
			{
			}
		}
		
		/// <summary>Struktura wspierająca zasoby Dimension.</summary>
		public class Dimension
		{
			
			public const int activity_horizontal_margin = 2131230720;
			
			public const int activity_vertical_margin = 2131230721;
			
			public const int dialog_horizontal_margin = 2131230722;
			
			public const int label_textsize = 2131230723;
			
			static Dimension()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension()
			{
			}
		}
		
		/// <summary>Struktura wspierająca zasoby Drawable.</summary>
		public class Drawable
		{
			
			public const int border = 2130837504;
			
			public const int email = 2130837505;
			
			public const int ic_error_outline_black_48dp = 2130837506;
			
			public const int ic_errorstatus = 2130837507;
			
			public const int ic_expand_less_white_18dp = 2130837508;
			
			public const int ic_expand_more_white_18dp = 2130837509;
			
			public const int ic_place_black_24dp = 2130837510;
			
			public const int ic_place_black_48dp = 2130837511;
			
			public const int ic_place_white_48dp = 2130837512;
			
			public const int ic_successstatus = 2130837513;
			
			public const int Icon = 2130837514;
			
			public const int icon_small = 2130837515;
			
			public const int jobs = 2130837516;
			
			public const int jobs_light = 2130837517;
			
			public const int ListSelector = 2130837518;
			
			public const int login_logo = 2130837519;
			
			public const int message = 2130837520;
			
			public const int messages_light = 2130837521;
			
			public const int roundedbg = 2130837522;
			
			public const int roundedbgdark = 2130837523;
			
			public const int scaledSplash = 2130837524;
			
			public const int task = 2130837525;
			
			public const int urgent_icon = 2130837526;
			
			public const int mivoza = 2130837527;
			
			public const int action_sent = 2130837528;
			
			public const int Asterix = 2130837529;
			
			public const int icon_envelopeopen = 2130837530;
			
			public const int list_background = 2130837531;
			
			public const int list_item_state = 2130837532;
			
			public const int list_selector = 2130837533;
			
			public const int WorkForceRedLogo = 2130837534;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		/// <summary>Struktura wspierająca zasoby Id.</summary>
		public class Id
		{
			
			public const int action_arrive_location = 2131427431;
			
			public const int action_cancel = 2131427428;
			
			public const int action_check_item = 2131427426;
			
			public const int action_delete = 2131427442;
			
			public const int action_depart = 2131427424;
			
			public const int action_depart_location = 2131427433;
			
			public const int action_done = 2131427443;
			
			public const int action_logout = 2131427437;
			
			public const int action_message_details = 2131427441;
			
			public const int action_next_job = 2131427429;
			
			public const int action_refresh = 2131427439;
			
			public const int action_refresh_messages = 2131427440;
			
			public const int action_resume_location = 2131427432;
			
			public const int action_save = 2131427425;
			
			public const int action_settings = 2131427436;
			
			public const int action_show_directions = 2131427434;
			
			public const int action_showlog = 2131427438;
			
			public const int action_start_job = 2131427430;
			
			public const int action_unable_item = 2131427427;
			
			public const int action_unable_location = 2131427435;
			
			public const int btnPhoto = 2131427336;
			
			public const int btnSignature = 2131427335;
			
			public const int btnSubmit = 2131427337;
			
			public const int checkBoxDeliveryATL = 2131427334;
			
			public const int checkBoxItemCompleted = 2131427350;
			
			public const int editTextComments = 2131427423;
			
			public const int ivItemDetails = 2131427352;
			
			public const int ivJobDetails = 2131427366;
			
			public const int ivLocationDetails = 2131427332;
			
			public const int ivMessage = 2131427406;
			
			public const int ivMessageDetails = 2131427413;
			
			public const int ivStatus = 2131427353;
			
			public const int linearLayout1 = 2131427420;
			
			public const int llMain = 2131427328;
			
			public const int llSignature = 2131427416;
			
			public const int loadingImage = 2131427369;
			
			public const int loadingProgressBar = 2131427367;
			
			public const int loadingProgressWheel = 2131427370;
			
			public const int location_container = 2131427349;
			
			public const int location_details_container = 2131427329;
			
			public const int log_in_button = 2131427395;
			
			public const int login = 2131427394;
			
			public const int login_form = 2131427387;
			
			public const int login_layout = 2131427388;
			
			public const int login_status = 2131427384;
			
			public const int login_status_message = 2131427386;
			
			public const int logo = 2131427389;
			
			public const int master_container = 2131427398;
			
			public const int message = 2131427390;
			
			public const int myButton = 2131427396;
			
			public const int password = 2131427392;
			
			public const int progress_bar = 2131427385;
			
			public const int spinnerReasons = 2131427419;
			
			public const int tab_container = 2131427418;
			
			public const int tableRow1 = 2131427399;
			
			public const int tableRow2 = 2131427401;
			
			public const int tableRow3 = 2131427404;
			
			public const int tableRow4 = 2131427372;
			
			public const int textView1 = 2131427333;
			
			public const int textView10 = 2131427373;
			
			public const int textView15 = 2131427402;
			
			public const int textView2 = 2131427422;
			
			public const int textViewStatus = 2131427368;
			
			public const int trDelivery = 2131427361;
			
			public const int trDue = 2131427357;
			
			public const int trJobName = 2131427354;
			
			public const int trMessageDate = 2131427410;
			
			public const int trMessageSubject = 2131427407;
			
			public const int trPickup = 2131427359;
			
			public const int trStatus = 2131427363;
			
			public const int tvAddress1 = 2131427375;
			
			public const int tvAddress2 = 2131427377;
			
			public const int tvAddress2Label = 2131427376;
			
			public const int tvContactName = 2131427382;
			
			public const int tvContactNumber = 2131427383;
			
			public const int tvCustomer = 2131427339;
			
			public const int tvDelivery = 2131427362;
			
			public const int tvDue = 2131427358;
			
			public const int tvDueDate = 2131427340;
			
			public const int tvItemName = 2131427351;
			
			public const int tvJobIdentifier = 2131427338;
			
			public const int tvJobName = 2131427356;
			
			public const int tvJobNameLBL = 2131427355;
			
			public const int tvJobType = 2131427344;
			
			public const int tvJobTypeLabel = 2131427343;
			
			public const int tvLocationName = 2131427331;
			
			public const int tvLocationNameLBL = 2131427330;
			
			public const int tvLocationType = 2131427371;
			
			public const int tvMessage = 2131427415;
			
			public const int tvMessageDate = 2131427412;
			
			public const int tvMessageDateLbl = 2131427411;
			
			public const int tvMessageDetailsDate = 2131427405;
			
			public const int tvMessageDetailsMessage = 2131427403;
			
			public const int tvMessageDetailsSubject = 2131427400;
			
			public const int tvMessageSubject = 2131427409;
			
			public const int tvMessageSubjectLbl = 2131427408;
			
			public const int tvMessageTitle = 2131427414;
			
			public const int tvName = 2131427374;
			
			public const int tvNotes = 2131427346;
			
			public const int tvNotesLabel = 2131427345;
			
			public const int tvPickup = 2131427360;
			
			public const int tvPostCode = 2131427381;
			
			public const int tvPriority = 2131427342;
			
			public const int tvPriorityLabel = 2131427341;
			
			public const int tvReceiverName = 2131427417;
			
			public const int tvSpinnerReason = 2131427421;
			
			public const int tvState = 2131427380;
			
			public const int tvStateLabel = 2131427379;
			
			public const int tvStatus = 2131427365;
			
			public const int tvStatusLBL = 2131427364;
			
			public const int tvSuburb = 2131427378;
			
			public const int tvTotalWeightLabel = 2131427347;
			
			public const int tvTotalWeightValue = 2131427348;
			
			public const int username = 2131427391;
			
			public const int vehicle = 2131427393;
			
			public const int wvMapDisplay = 2131427397;
			
			public const int action_view_locations = 2131427444;
			
			public const int arrived_at_location_name_lbl = 2131427445;
			
			public const int auth_login_button = 2131427446;
			
			public const int auth_login_password = 2131427447;
			
			public const int auth_login_username = 2131427448;
			
			public const int auth_login_vehicle = 2131427449;
			
			public const int cell_job_delivery_container = 2131427450;
			
			public const int cell_job_delivery_data = 2131427451;
			
			public const int cell_job_details_image = 2131427452;
			
			public const int cell_job_id = 2131427453;
			
			public const int cell_job_id_label = 2131427454;
			
			public const int cell_job_pickup_container = 2131427455;
			
			public const int cell_job_pickup_data = 2131427456;
			
			public const int cell_job_status = 2131427457;
			
			public const int cell_job_status_label = 2131427458;
			
			public const int cell_job_time = 2131427459;
			
			public const int cell_priority = 2131427460;
			
			public const int container = 2131427461;
			
			public const int details_image = 2131427462;
			
			public const int fragment_container = 2131427463;
			
			public const int item_details = 2131427464;
			
			public const int job_details_location_fragment = 2131427465;
			
			public const int job_item_checkbox = 2131427466;
			
			public const int job_item_description = 2131427467;
			
			public const int label_view_job_priority = 2131427468;
			
			public const int label_view_location_address2 = 2131427469;
			
			public const int label_view_location_state = 2131427470;
			
			public const int location_details = 2131427471;
			
			public const int location_name = 2131427472;
			
			public const int login_progress = 2131427473;
			
			public const int master_content_fragment = 2131427474;
			
			public const int menu_done = 2131427475;
			
			public const int menu_item_add_message = 2131427476;
			
			public const int menu_item_cancel = 2131427477;
			
			public const int menu_item_delete = 2131427478;
			
			public const int menu_item_details = 2131427479;
			
			public const int menu_item_logout = 2131427480;
			
			public const int menu_item_refresh = 2131427481;
			
			public const int menu_next_task = 2131427482;
			
			public const int menu_signature_submit = 2131427483;
			
			public const int menu_start_task = 2131427484;
			
			public const int menuSettings = 2131427485;
			
			public const int message_created_text = 2131427486;
			
			public const int message_icon_image = 2131427487;
			
			public const int message_subject_text = 2131427488;
			
			public const int spinnerValue = 2131427489;
			
			public const int text_view_job_customer = 2131427490;
			
			public const int text_view_job_dueDate = 2131427491;
			
			public const int text_view_job_identifier = 2131427492;
			
			public const int text_view_job_notes = 2131427493;
			
			public const int text_view_job_notes_label = 2131427494;
			
			public const int text_view_job_priority = 2131427495;
			
			public const int text_view_job_total_weight_label = 2131427496;
			
			public const int text_view_job_total_weight_val = 2131427497;
			
			public const int text_view_job_type = 2131427498;
			
			public const int text_view_job_type_label = 2131427499;
			
			public const int text_view_location_address1 = 2131427500;
			
			public const int text_view_location_address2 = 2131427501;
			
			public const int text_view_location_contact_name = 2131427502;
			
			public const int text_view_location_contact_number = 2131427503;
			
			public const int text_view_location_name = 2131427504;
			
			public const int text_view_location_post_code = 2131427505;
			
			public const int text_view_location_state = 2131427506;
			
			public const int text_view_location_suburb = 2131427507;
			
			public const int text_view_location_type = 2131427508;
			
			public const int tvCreatedDate = 2131427509;
			
			public const int tvReceiver = 2131427510;
			
			public const int tvSubject = 2131427511;
			
			public const int webView1 = 2131427512;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		/// <summary>Struktura wspierająca zasoby Layout.</summary>
		public class Layout
		{
			
			public const int ArrivedAtLocation = 2130903040;
			
			public const int DepartLocation = 2130903041;
			
			public const int include_dialog_buttonbar_ok = 2130903042;
			
			public const int ItemDetails = 2130903043;
			
			public const int ItemQuantity = 2130903044;
			
			public const int JobDetails = 2130903045;
			
			public const int JobItemListItem = 2130903046;
			
			public const int JobListItem = 2130903047;
			
			public const int JobLocationListItem = 2130903048;
			
			public const int loading = 2130903049;
			
			public const int loadingimage = 2130903050;
			
			public const int loadingprogress = 2130903051;
			
			public const int LocationDetails = 2130903052;
			
			public const int Login = 2130903053;
			
			public const int Main = 2130903054;
			
			public const int MapDisplay = 2130903055;
			
			public const int Master = 2130903056;
			
			public const int MessageDetails = 2130903057;
			
			public const int MessageListItem = 2130903058;
			
			public const int NewMessageDialog = 2130903059;
			
			public const int Signature = 2130903060;
			
			public const int Splash = 2130903061;
			
			public const int TabContent = 2130903062;
			
			public const int UnableToDeliver = 2130903063;
			
			public const int fragment_arrived_at_location = 2130903064;
			
			public const int fragment_depart_task_details = 2130903065;
			
			public const int fragment_job_item_details = 2130903066;
			
			public const int fragment_map_directions = 2130903067;
			
			public const int fragment_view_job_details = 2130903068;
			
			public const int fragment_view_location_details = 2130903069;
			
			public const int list_item_message = 2130903070;
			
			public const int listitem_job_location = 2130903071;
			
			public const int ListItem_JobItem = 2130903072;
			
			public const int MasterActivity = 2130903073;
			
			public const int message_details = 2130903074;
			
			public const int signature = 2130903075;
			
			public const int tab_content = 2130903076;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		/// <summary>Struktura wspierająca zasoby Menu.</summary>
		public class Menu
		{
			
			public const int ArrivedAtLocation = 2131361792;
			
			public const int DepartLocation = 2131361793;
			
			public const int ItemQuantity = 2131361794;
			
			public const int JobItemListPopupMenu = 2131361795;
			
			public const int JobList = 2131361796;
			
			public const int JobListPopupMenu = 2131361797;
			
			public const int JobLocation = 2131361798;
			
			public const int JobLocationListPopupMenu = 2131361799;
			
			public const int JobStart = 2131361800;
			
			public const int Login = 2131361801;
			
			public const int Master = 2131361802;
			
			public const int MessageList = 2131361803;
			
			public const int MessageListPopupMenu = 2131361804;
			
			public const int Signature = 2131361805;
			
			public const int UnableToDeliver = 2131361806;
			
			public const int job_start = 2131361807;
			
			public const int JobListItemActions = 2131361808;
			
			public const int JobListOptions = 2131361809;
			
			public const int location_details = 2131361810;
			
			public const int main = 2131361811;
			
			public const int master = 2131361812;
			
			public const int menu_arrived_at_location = 2131361813;
			
			public const int menu_dialog_save = 2131361814;
			
			public const int menu_location_popup = 2131361815;
			
			public const int message_details_menu = 2131361816;
			
			public const int messages = 2131361817;
			
			public const int popup_job_items_delivered = 2131361818;
			
			public const int signature_menu = 2131361819;
			
			public const int UnableToDeliverMenu = 2131361820;
			
			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu()
			{
			}
		}
		
		/// <summary>Struktura wspierająca zasoby String.</summary>
		public class String
		{
			
			public const int AddComment = 2131099696;
			
			public const int UnableToDeliverMessage = 2131099695;
			
			public const int action_arrive_location = 2131099659;
			
			public const int action_cancel = 2131099652;
			
			public const int action_delete = 2131099653;
			
			public const int action_deliver_item = 2131099666;
			
			public const int action_depart_location = 2131099664;
			
			public const int action_details = 2131099655;
			
			public const int action_done = 2131099674;
			
			public const int action_log_in = 2131099684;
			
			public const int action_logout = 2131099671;
			
			public const int action_next_job = 2131099656;
			
			public const int action_pickup_item = 2131099665;
			
			public const int action_refresh = 2131099672;
			
			public const int action_refresh_messages = 2131099673;
			
			public const int action_resume_job = 2131099657;
			
			public const int action_resume_location = 2131099660;
			
			public const int action_save = 2131099654;
			
			public const int action_settings = 2131099651;
			
			public const int action_show_directions = 2131099661;
			
			public const int action_showlog = 2131099670;
			
			public const int action_start_job = 2131099658;
			
			public const int action_unable_to_deliver = 2131099663;
			
			public const int action_unable_to_deliver_item = 2131099668;
			
			public const int action_unable_to_pickup = 2131099662;
			
			public const int action_unable_to_pickup_item = 2131099667;
			
			public const int action_uncheck_item = 2131099669;
			
			public const int app_name = 2131099650;
			
			public const int delivery_authority_to_leave = 2131099697;
			
			public const int error_field_required = 2131099679;
			
			public const int error_incorrect_password = 2131099692;
			
			public const int error_incorrect_vehicle = 2131099693;
			
			public const int error_invalid_password = 2131099691;
			
			public const int error_invalid_username = 2131099690;
			
			public const int error_unknown_reason = 2131099694;
			
			public const int hello = 2131099649;
			
			public const int library_name = 2131099648;
			
			public const int login_message = 2131099686;
			
			public const int login_progress_authenticated = 2131099689;
			
			public const int login_progress_signing_in = 2131099688;
			
			public const int login_title = 2131099687;
			
			public const int logo_description = 2131099685;
			
			public const int prompt_password = 2131099682;
			
			public const int prompt_username = 2131099681;
			
			public const int prompt_vehicle = 2131099683;
			
			public const int tabJobs_text = 2131099675;
			
			public const int tabMap_text = 2131099677;
			
			public const int tabMessages_text = 2131099676;
			
			public const int tabSettings_text = 2131099678;
			
			public const int title_activity_login = 2131099680;
			
			public const int action_cant_deliver_item = 2131099698;
			
			public const int action_delivered_item = 2131099699;
			
			public const int action_sign_for_item = 2131099700;
			
			public const int action_unable_to_sign_for_item = 2131099701;
			
			public const int action_undo_item = 2131099702;
			
			public const int continue_title = 2131099703;
			
			public const int label_tab_jobs = 2131099704;
			
			public const int label_tab_map = 2131099705;
			
			public const int label_tab_messages = 2131099706;
			
			public const int label_tab_settings = 2131099707;
			
			public const int login_progress_connecting = 2131099708;
			
			public const int start_task = 2131099709;
			
			public const int tab_messages = 2131099710;
			
			public const int title_job_list = 2131099711;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		/// <summary>Struktura wspierająca zasoby Style.</summary>
		public class Style
		{
			
			public const int ActivityButton = 2131296263;
			
			public const int AppBaseTheme = 2131296256;
			
			public const int AppTheme = 2131296258;
			
			public const int Dialog = 2131296265;
			
			public const int DialogButtonBar = 2131296266;
			
			public const int DialogButtonBar_Button = 2131296267;
			
			public const int DialogButtonBar_Button_Cancel = 2131296269;
			
			public const int DialogButtonBar_Button_Ok = 2131296268;
			
			public const int Label = 2131296262;
			
			public const int ListItemTextViewStyle = 2131296259;
			
			public const int LoginFormContainer = 2131296261;
			
			public const int PoppupMenu = 2131296264;
			
			public const int Theme_Splash = 2131296257;
			
			public const int TwoPaneList = 2131296260;
			
			public const int AppActionBarTheme = 2131296270;
			
			public const int PopupMenu_Dark = 2131296271;
			
			public const int PopupMenuDark = 2131296272;
			
			public const int PopupMenuRed = 2131296273;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
		
		/// <summary>Struktura wspierająca zasoby Xml.</summary>
		public class Xml
		{
			
			public const int Preferences = 2131034112;
			
			public const int preferences = 2131034113;
			
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml()
			{
			}
		}
		
		/// <summary>Struktura wspierająca Styleable możliwą do zastosowania.</summary>
		public class Styleable
		{
			
			public static int[] ProgressWheel = new int[] {
										2130771968,
										2130771969,
										2130771970,
										2130771971,
										2130771972,
										2130771973,
										2130771974,
										2130771975,
										2130771976,
										2130771977,
										2130771978,
										2130771979};
			
			public const int ProgressWheel_ahBarColor = 3;
			
			public const int ProgressWheel_ahBarLength = 11;
			
			public const int ProgressWheel_ahBarWidth = 10;
			
			public const int ProgressWheel_ahCircleColor = 8;
			
			public const int ProgressWheel_ahDelayMillis = 7;
			
			public const int ProgressWheel_ahRadius = 9;
			
			public const int ProgressWheel_ahRimColor = 4;
			
			public const int ProgressWheel_ahRimWidth = 5;
			
			public const int ProgressWheel_ahSpinSpeed = 6;
			
			public const int ProgressWheel_ahText = 0;
			
			public const int ProgressWheel_ahTextColor = 1;
			
			public const int ProgressWheel_ahTextSize = 2;
			
			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable()
			{
			}
		}
	}
}
#pragma warning restore 1591
