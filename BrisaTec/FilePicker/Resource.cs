/*
 * Holds the integer resource ids the file picker looks up, grouped by kind in nested classes.
 * Warning 1591, about public members without XML documentation comments, is silenced here and
 * restored at the end. The fields are public, static and writable. Each nested class has a static
 * constructor that calls ResourceIdManager.UpdateIdValues before any of its fields are read.
 */
#pragma warning disable 1591

namespace BrisaTec.FilePicker
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		public partial class Color
		{
			public static int bright_blue = 2131034121;
			public static int custom_black = 2131034117;
			public static int dark_red = 2131034118;
			public static int dark_red_pressed = 2131034119;
			public static int lightgraybackground = 2131034116;
			public static int selection_background_color = 2131034122;
			public static int solid_blue = 2131034113;
			public static int solid_green = 2131034114;
			public static int solid_red = 2131034112;
			public static int solid_yellow = 2131034115;
			public static int whitesmoke = 2131034120;

			/// <summary>
			/// Runs once, after the field initializers and before the class is first used, so
			/// anything UpdateIdValues writes into these fields is what readers see.
			/// </summary>
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}

		public partial class Drawable
		{
			/// <summary>
			/// FileListAdapter.GetView picks filepicker_folder or filepicker_file for each row,
			/// depending on whether the row's path is a folder.
			/// </summary>
			public static int blue = 2130837523;
			public static int borderless_button = 2130837506;
			public static int filepicker_file = 2130837509;
			public static int filepicker_folder = 2130837510;
			public static int filepicker_new_folder = 2130837511;
			public static int filepicker_previous = 2130837512;
			public static int green = 2130837524;
			public static int red = 2130837522;
			public static int screen_background_black = 2130837527;
			public static int translucent_background = 2130837528;
			public static int transparent_background = 2130837529;
			public static int white = 2130837526;
			public static int yellow = 2130837525;

			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}

		public partial class Id
		{
			/// <summary>
			/// FilePickerActivity finds directoryInfo, directoryList, btnNavUp, btnConfirm and
			/// btnCancel in its main layout, and file_picker_image and file_picker_text in each
			/// list row.
			/// </summary>
			public static int btnCancel = 2131165196;
			public static int btnConfirm = 2131165197;
			public static int btnCreateFolder2 = 2131165202;
			public static int btnNavUp = 2131165199;
			public static int directoryInfo = 2131165198;
			public static int directoryList = 2131165204;
			public static int divider = 2131165203;
			public static int file_picker_image = 2131165205;
			public static int file_picker_text = 2131165206;
			public static int filepicker_main = 2131165207;
			public static int filepicker_new_folder_item = 2131165277;
			public static int folderName = 2131165193;
			public static int footer = 2131165194;
			public static int horizontalDivider = 2131165195;
			public static int txtvSelectedFolder = 2131165201;
			public static int txtvSelectedFolderLabel = 2131165200;

			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}

		public partial class Layout
		{
			/// <summary>
			/// filepicker_mainactivity is the activity's content view, and filepicker_listitem is
			/// inflated for each list row.
			/// </summary>
			public static int filepicker_createfolder = 2130903042;
			public static int filepicker_fragment = 2130903043;
			public static int filepicker_listitem = 2130903044;
			public static int filepicker_mainactivity = 2130903045;

			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}

		public partial class Menu
		{
			public static int filepicker_menu = 2131099648;

			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}

		public partial class String
		{
			/// <summary>
			/// ApplicationName and Hello carry the same values as the matching fields of
			/// BrisaTec.Library.Resource.String.
			/// </summary>
			public static int ApplicationName = 2130968577;
			public static int Hello = 2130968576;
			public static int filepicker_ApplicationName = 2130968578;
			public static int filepicker_cancel_label = 2130968580;
			public static int filepicker_confirm_label = 2130968581;
			public static int filepicker_create_folder_error = 2130968590;
			public static int filepicker_create_folder_error_already_exists = 2130968589;
			public static int filepicker_create_folder_error_no_write_access = 2130968588;
			public static int filepicker_create_folder_label = 2130968584;
			public static int filepicker_create_folder_msg = 2130968586;
			public static int filepicker_create_folder_success = 2130968587;
			public static int filepicker_enter_folder_msg = 2130968585;
			public static int filepicker_ok = 2130968579;
			public static int filepicker_selected_file_label = 2130968583;
			public static int filepicker_selected_folder_label = 2130968582;
			public static int filepicker_up_label = 2130968591;

			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
	}
}
#pragma warning restore 1591
