#pragma warning disable 1591

namespace BrisaTec
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues()
		{
			global::BrisaTec.FilePicker.Resource.Color.bright_blue = global::BrisaTec.Resource.Color.bright_blue;
			global::BrisaTec.FilePicker.Resource.Color.custom_black = global::BrisaTec.Resource.Color.custom_black;
			global::BrisaTec.FilePicker.Resource.Color.dark_red = global::BrisaTec.Resource.Color.dark_red;
			global::BrisaTec.FilePicker.Resource.Color.dark_red_pressed = global::BrisaTec.Resource.Color.dark_red_pressed;
			global::BrisaTec.FilePicker.Resource.Color.lightgraybackground = global::BrisaTec.Resource.Color.lightgraybackground;
			global::BrisaTec.FilePicker.Resource.Color.selection_background_color = global::BrisaTec.Resource.Color.selection_background_color;
			global::BrisaTec.FilePicker.Resource.Color.solid_blue = global::BrisaTec.Resource.Color.solid_blue;
			global::BrisaTec.FilePicker.Resource.Color.solid_green = global::BrisaTec.Resource.Color.solid_green;
			global::BrisaTec.FilePicker.Resource.Color.solid_red = global::BrisaTec.Resource.Color.solid_red;
			global::BrisaTec.FilePicker.Resource.Color.solid_yellow = global::BrisaTec.Resource.Color.solid_yellow;
			global::BrisaTec.FilePicker.Resource.Color.whitesmoke = global::BrisaTec.Resource.Color.whitesmoke;

			global::BrisaTec.FilePicker.Resource.Drawable.blue = global::BrisaTec.Resource.Drawable.blue;
			global::BrisaTec.FilePicker.Resource.Drawable.borderless_button = global::BrisaTec.Resource.Drawable.borderless_button;
			global::BrisaTec.FilePicker.Resource.Drawable.filepicker_file = global::BrisaTec.Resource.Drawable.filepicker_file;
			global::BrisaTec.FilePicker.Resource.Drawable.filepicker_folder = global::BrisaTec.Resource.Drawable.filepicker_folder;
			global::BrisaTec.FilePicker.Resource.Drawable.filepicker_new_folder = global::BrisaTec.Resource.Drawable.filepicker_new_folder;
			global::BrisaTec.FilePicker.Resource.Drawable.filepicker_previous = global::BrisaTec.Resource.Drawable.filepicker_previous;
			global::BrisaTec.FilePicker.Resource.Drawable.green = global::BrisaTec.Resource.Drawable.green;
			global::BrisaTec.FilePicker.Resource.Drawable.red = global::BrisaTec.Resource.Drawable.red;
			global::BrisaTec.FilePicker.Resource.Drawable.screen_background_black = global::BrisaTec.Resource.Drawable.screen_background_black;
			global::BrisaTec.FilePicker.Resource.Drawable.translucent_background = global::BrisaTec.Resource.Drawable.translucent_background;
			global::BrisaTec.FilePicker.Resource.Drawable.transparent_background = global::BrisaTec.Resource.Drawable.transparent_background;
			global::BrisaTec.FilePicker.Resource.Drawable.white = global::BrisaTec.Resource.Drawable.white;
			global::BrisaTec.FilePicker.Resource.Drawable.yellow = global::BrisaTec.Resource.Drawable.yellow;

			global::BrisaTec.FilePicker.Resource.Id.btnCancel = global::BrisaTec.Resource.Id.btnCancel;
			global::BrisaTec.FilePicker.Resource.Id.btnConfirm = global::BrisaTec.Resource.Id.btnConfirm;
			global::BrisaTec.FilePicker.Resource.Id.btnCreateFolder2 = global::BrisaTec.Resource.Id.btnCreateFolder2;
			global::BrisaTec.FilePicker.Resource.Id.btnNavUp = global::BrisaTec.Resource.Id.btnNavUp;
			global::BrisaTec.FilePicker.Resource.Id.directoryInfo = global::BrisaTec.Resource.Id.directoryInfo;
			global::BrisaTec.FilePicker.Resource.Id.directoryList = global::BrisaTec.Resource.Id.directoryList;
			global::BrisaTec.FilePicker.Resource.Id.divider = global::BrisaTec.Resource.Id.divider;
			global::BrisaTec.FilePicker.Resource.Id.file_picker_image = global::BrisaTec.Resource.Id.file_picker_image;
			global::BrisaTec.FilePicker.Resource.Id.file_picker_text = global::BrisaTec.Resource.Id.file_picker_text;
			global::BrisaTec.FilePicker.Resource.Id.filepicker_main = global::BrisaTec.Resource.Id.filepicker_main;
			global::BrisaTec.FilePicker.Resource.Id.filepicker_new_folder_item = global::BrisaTec.Resource.Id.filepicker_new_folder_item;
			global::BrisaTec.FilePicker.Resource.Id.folderName = global::BrisaTec.Resource.Id.folderName;
			global::BrisaTec.FilePicker.Resource.Id.footer = global::BrisaTec.Resource.Id.footer;
			global::BrisaTec.FilePicker.Resource.Id.horizontalDivider = global::BrisaTec.Resource.Id.horizontalDivider;
			global::BrisaTec.FilePicker.Resource.Id.txtvSelectedFolder = global::BrisaTec.Resource.Id.txtvSelectedFolder;
			global::BrisaTec.FilePicker.Resource.Id.txtvSelectedFolderLabel = global::BrisaTec.Resource.Id.txtvSelectedFolderLabel;

			global::BrisaTec.FilePicker.Resource.Layout.filepicker_createfolder = global::BrisaTec.Resource.Layout.filepicker_createfolder;
			global::BrisaTec.FilePicker.Resource.Layout.filepicker_fragment = global::BrisaTec.Resource.Layout.filepicker_fragment;
			global::BrisaTec.FilePicker.Resource.Layout.filepicker_listitem = global::BrisaTec.Resource.Layout.filepicker_listitem;
			global::BrisaTec.FilePicker.Resource.Layout.filepicker_mainactivity = global::BrisaTec.Resource.Layout.filepicker_mainactivity;

			global::BrisaTec.FilePicker.Resource.Menu.filepicker_menu = global::BrisaTec.Resource.Menu.filepicker_menu;

			global::BrisaTec.FilePicker.Resource.String.ApplicationName = global::BrisaTec.Resource.String.ApplicationName;
			global::BrisaTec.FilePicker.Resource.String.Hello = global::BrisaTec.Resource.String.Hello;
			global::BrisaTec.FilePicker.Resource.String.filepicker_ApplicationName = global::BrisaTec.Resource.String.filepicker_ApplicationName;
			global::BrisaTec.FilePicker.Resource.String.filepicker_cancel_label = global::BrisaTec.Resource.String.filepicker_cancel_label;
			global::BrisaTec.FilePicker.Resource.String.filepicker_confirm_label = global::BrisaTec.Resource.String.filepicker_confirm_label;
			global::BrisaTec.FilePicker.Resource.String.filepicker_create_folder_error = global::BrisaTec.Resource.String.filepicker_create_folder_error;
			global::BrisaTec.FilePicker.Resource.String.filepicker_create_folder_error_already_exists = global::BrisaTec.Resource.String.filepicker_create_folder_error_already_exists;
			global::BrisaTec.FilePicker.Resource.String.filepicker_create_folder_error_no_write_access = global::BrisaTec.Resource.String.filepicker_create_folder_error_no_write_access;
			global::BrisaTec.FilePicker.Resource.String.filepicker_create_folder_label = global::BrisaTec.Resource.String.filepicker_create_folder_label;
			global::BrisaTec.FilePicker.Resource.String.filepicker_create_folder_msg = global::BrisaTec.Resource.String.filepicker_create_folder_msg;
			global::BrisaTec.FilePicker.Resource.String.filepicker_create_folder_success = global::BrisaTec.Resource.String.filepicker_create_folder_success;
			global::BrisaTec.FilePicker.Resource.String.filepicker_enter_folder_msg = global::BrisaTec.Resource.String.filepicker_enter_folder_msg;
			global::BrisaTec.FilePicker.Resource.String.filepicker_ok = global::BrisaTec.Resource.String.filepicker_ok;
			global::BrisaTec.FilePicker.Resource.String.filepicker_selected_file_label = global::BrisaTec.Resource.String.filepicker_selected_file_label;
			global::BrisaTec.FilePicker.Resource.String.filepicker_selected_folder_label = global::BrisaTec.Resource.String.filepicker_selected_folder_label;
			global::BrisaTec.FilePicker.Resource.String.filepicker_up_label = global::BrisaTec.Resource.String.filepicker_up_label;

			global::BrisaTec.Library.Resource.String.ApplicationName = global::BrisaTec.Resource.String.ApplicationName;
			global::BrisaTec.Library.Resource.String.Hello = global::BrisaTec.Resource.String.Hello;
		}
		
		public partial class Attribute
		{
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public partial class Color
		{
			
			public const int bright_blue = 2131034121;
			
			public const int custom_black = 2131034117;
			
			public const int dark_red = 2131034118;
			
			public const int dark_red_pressed = 2131034119;
			
			public const int lightgraybackground = 2131034116;
			
			public const int selection_background_color = 2131034122;
			
			public const int solid_blue = 2131034113;
			
			public const int solid_green = 2131034114;
			
			public const int solid_red = 2131034112;
			
			public const int solid_yellow = 2131034115;
			
			public const int whitesmoke = 2131034120;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color()
			{
			}
		}

		public partial class Drawable
		{
			public const int About = 2130837504;

			public const int Blank = 2130837505;

			public const int blue = 2130837523;
			
			public const int borderless_button = 2130837506;

			public const int checkbox_selected = 2130837507;
			
			public const int checkbox_up = 2130837508;
			
			public const int filepicker_file = 2130837509;
			
			public const int filepicker_folder = 2130837510;
			
			public const int filepicker_new_folder = 2130837511;
			
			public const int filepicker_previous = 2130837512;
			
			public const int green = 2130837524;
			
			public const int Huawei = 2130837513;
			
			public const int icon = 2130837514;

			public const int on_focus_checkbox = 2130837515;
			
			public const int OPPO = 2130837516;
			
			public const int red = 2130837522;
			
			public const int screen_background_black = 2130837527;
			
			public const int Setting = 2130837517;

			public const int tab_bg = 2130837518;
			
			public const int translucent_background = 2130837528;
			
			public const int Transparent = 2130837519;
			
			public const int transparent_background = 2130837529;
			
			public const int VIVO = 2130837520;
			
			public const int white = 2130837526;
			
			public const int Xiaomi = 2130837521;
			
			public const int yellow = 2130837525;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public partial class Id
		{
			public const int btnAppSys = 2131165267;
			public const int btnAppUser = 2131165268;
			public const int btnBatteryInput = 2131165219;
			public const int btnBlendImage = 2131165246;
			public const int btnCancel = 2131165196;
			public const int btnClearAll = 2131165259;
			public const int btnConfirm = 2131165197;
			public const int btnCreateFolder2 = 2131165202;
			public const int btnGalleryOk = 2131165261;
			public const int btnHelp = 2131165230;
			public const int btnIconInput = 2131165216;
			public const int btnImagePickMul = 2131165263;
			public const int btnMainAbout = 2131165242;
			public const int btnMainHwtDesktop = 2131165239;
			public const int btnMainHwtSystemUI = 2131165235;
			public const int btnMainItzTheme = 2131165237;
			public const int btnMainItzTheme3 = 2131165238;
			public const int btnMainMtzDesktop = 2131165233;
			public const int btnMainMtzFont = 2131165232;
			public const int btnMainMtzSystemUI = 2131165234;
			public const int btnMainOppTheme = 2131165240;
			public const int btnMainSetting = 2131165241;
			public const int btnMainTxjFont = 2131165236;
			public const int btnNavUp = 2131165199;
			public const int btnPicture1 = 2131165210;
			public const int btnPicture2 = 2131165211;
			public const int btnSavePath = 2131165265;
			public const int btnSelectAll = 2131165260;
			public const int btnSignalInput = 2131165218;
			public const int btnStabusInput = 2131165221;
			public const int btnSystemIcon = 2131165228;
			public const int btnThemeBlank = 2131165209;
			public const int btnThemeCreate = 2131165217;
			public const int btnThemeInput = 2131165208;
			public const int btnToggleInput = 2131165220;
			public const int btnUserAppIcon = 2131165227;
			public const int btnWiFiSignal = 2131165229;
			public const int chkPhotoEdit = 2131165225;
			public const int chkPhotoSame = 2131165269;
			public const int directoryInfo = 2131165198;
			public const int directoryList = 2131165204;
			public const int divider = 2131165203;
			public const int edtAuthor = 2131165215;
			public const int edtTitle = 2131165214;
			public const int file_picker_image = 2131165205;
			public const int file_picker_text = 2131165206;
			public const int filepicker_main = 2131165207;
			public const int filepicker_new_folder_item = 2131165277;
			public const int folderName = 2131165193;
			public const int footer = 2131165194;
			public const int frmQueue = 2131165222;
			public const int gridGallery = 2131165257;
			public const int gvImageList = 2131165226;
			public const int horizontalDivider = 2131165195;
			public const int imgMtzBattery0 = 2131165253;
			public const int imgMtzBattery1 = 2131165254;
			public const int imgMtzBattery2 = 2131165255;
			public const int imgMtzBattery3 = 2131165256;
			public const int imgPhoto = 2131165191;
			public const int imgQueue = 2131165223;
			public const int imgQueueMultiSelected = 2131165262;
			public const int imgQueueSelected = 2131165224;
			public const int llBottomContainer = 2131165258;
			public const int rabtMIUI7 = 2131165244;
			public const int rabtMIUI8 = 2131165245;
			public const int radMIUIVersion = 2131165243;
			public const int space1 = 2131165189;
			public const int tabContent = 2131165270;
			public const int tabPage0 = 2131165271;
			public const int tabPage1 = 2131165273;
			public const int tabPage2 = 2131165275;
			public const int tabText0 = 2131165272;
			public const int tabText1 = 2131165274;
			public const int tabText2 = 2131165276;
			public const int tbMainForm = 2131165231;
			public const int tvAboutAuthor = 2131165184;
			public const int tvAboutEmail = 2131165188;
			public const int tvAboutVersion = 2131165185;
			public const int tvAboutWebsite = 2131165186;
			public const int tvAboutWeibo = 2131165187;
			public const int tvAoutAppData = 2131165266;
			public const int tvAuthor = 2131165213;
			public const int tvBattery0 = 2131165249;
			public const int tvBattery1 = 2131165250;
			public const int tvBattery2 = 2131165251;
			public const int tvBattery3 = 2131165252;
			public const int tvInfo = 2131165248;
			public const int tvPreviewHelp = 2131165247;
			public const int tvSavePath = 2131165264;
			public const int tvTitle = 2131165212;
			public const int txtTitle = 2131165192;
			public const int txtvSelectedFolder = 2131165201;
			public const int txtvSelectedFolderLabel = 2131165200;
			public const int myGridViewItemImg = 2131165278;
			
			public const int myGridViewItemLable = 2131165279;
			
			public const int webDonate = 2131165190;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public partial class Layout
		{
			public const int About = 2130903040;

			public const int AppIconGridViewItem = 2130903041;
			
			public const int desktop_systemapp = 2130903067;
			
			public const int filepicker_createfolder = 2130903042;
			
			public const int filepicker_fragment = 2130903043;
			
			public const int filepicker_listitem = 2130903044;
			
			public const int filepicker_mainactivity = 2130903045;
			
			public const int fragment_gridview = 2130903068;
			
			public const int HwtDesktop = 2130903046;
			
			public const int HwtSystemUI = 2130903047;

			public const int IconList = 2130903069;
			
			public const int IconMultiGridViewItem = 2130903048;
			
			public const int ImageGridView = 2130903049;
			
			public const int ItzTheme = 2130903050;

			public const int ItzTheme3 = 2130903051;
			
			public const int Main = 2130903052;
			
			public const int MtzDesktop = 2130903053;
			
			public const int MtzFont = 2130903054;
			
			public const int MtzSystemUI = 2130903055;
			
			public const int MtzSystemUIBattery = 2130903056;
			
			public const int MultiGridView = 2130903057;
			
			public const int MultiGridViewItem = 2130903058;
			
			public const int MultiGridViewSelect = 2130903059;
			
			public const int OppTheme = 2130903060;
			
			public const int Setting = 2130903061;
			
			public const int StatusbarGridView = 2130903062;
			
			public const int StatusbarGridViewItem = 2130903063;
			
			public const int SystemUI = 2130903070;
			
			public const int TabPage2 = 2130903064;
			
			public const int TabPage3 = 2130903065;
			
			public const int TxjFont = 2130903066;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}

		public partial class Menu
		{
			public const int filepicker_menu = 2131099648;
			
			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu()
			{
			}
		}

		public partial class String
		{
			public const int ApplicationName = 2130968577;
			public const int Hello = 2130968576;
			public const int author = 2130968592;
			public const int btnBatteryInput = 2130968606;
			public const int btnFontCreate = 2130968609;
			public const int btnFontInput = 2130968608;
			public const int btnIconInput = 2130968607;
			public const int btnLockscreen = 2130968622;
			public const int btnPreview1 = 2130968617;
			public const int btnPreview2 = 2130968618;
			public const int btnPreviewLarge = 2130968619;
			public const int btnPreviewSmall = 2130968620;
			public const int btnSigleInput = 2130968600;
			public const int btnSignalInput = 2130968602;
			public const int btnStatusInput = 2130968604;
			public const int btnSystemIcon = 2130968615;
			public const int btnThemeBlank = 2130968611;
			public const int btnThemeCreate = 2130968612;
			public const int btnThemeInput = 2130968610;
			public const int btnToggleInput = 2130968605;
			public const int btnUserAppIcon = 2130968614;
			public const int btnWallpaper = 2130968621;
			public const int btnWiFiSignal = 2130968603;
			public const int btnWifiInput = 2130968601;
			public const int chkPhotoEdit = 2130968616;
			public const int darkBg = 2130968599;
			public const int email = 2130968597;
			public const int filepicker_ApplicationName = 2130968578;
			public const int filepicker_cancel_label = 2130968580;
			public const int filepicker_confirm_label = 2130968581;
			public const int filepicker_create_folder_error = 2130968590;
			public const int filepicker_create_folder_error_already_exists = 2130968589;
			public const int filepicker_create_folder_error_no_write_access = 2130968588;
			public const int filepicker_create_folder_label = 2130968584;
			public const int filepicker_create_folder_msg = 2130968586;
			public const int filepicker_create_folder_success = 2130968587;
			public const int filepicker_enter_folder_msg = 2130968585;
			public const int filepicker_ok = 2130968579;
			public const int filepicker_selected_file_label = 2130968583;
			public const int filepicker_selected_folder_label = 2130968582;
			public const int filepicker_up_label = 2130968591;
			public const int help = 2130968594;
			public const int lightBg = 2130968598;
			public const int title = 2130968593;
			public const int tvPreviewHelp = 2130968613;
			public const int website = 2130968596;
			public const int weibo = 2130968595;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
	}

}
#pragma warning restore 1591
