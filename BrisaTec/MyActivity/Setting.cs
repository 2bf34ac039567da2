/*
 * A settings screen that lets the user pick an output folder through FilePickerActivity and opens
 * the user-app icon list. The chosen folder is stored under the "savePath" key of the private
 * "Setting" shared preferences. OnStart reads it back, so the current path is shown each time the
 * screen becomes visible.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Android.Content;
using BrisaTec.FilePicker;

namespace BrisaTec.MyActivity
{
	[Activity (Label = "设置")]			
	public class Setting : Activity
	{
		protected Button btnSavePath;
		protected Button btnAppSys;
		protected Button btnAppUser;

		protected TextView tvSavePath;
		protected TextView tvAoutAppData;
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.Setting);

			tvAoutAppData=FindViewById<TextView>(Resource.Id.tvAoutAppData);
			tvSavePath=FindViewById<TextView>(Resource.Id.tvSavePath);

			btnSavePath=FindViewById<Button>(Resource.Id.btnSavePath);
			btnSavePath.Click+=onSelectFolderClick;

			btnAppSys=FindViewById<Button>(Resource.Id.btnAppSys);
			btnAppSys.Visibility=ViewStates.Gone;

			btnAppUser=FindViewById<Button>(Resource.Id.btnAppUser);
			btnAppUser.Click+=onAppUserClick;
		}

		private void onAppUserClick(object sender,EventArgs e)
		{	
			Intent intent=new Intent(this,typeof(IconAppData));
			intent.PutExtra("AppType","AppUser");
			StartActivity(intent);		
		}

		private void onSelectFolderClick(object sender,EventArgs e)
		{
			Button btn=(Button)sender;
			Intent intent=new Intent(this,typeof(FilePickerActivity));
			intent.PutExtra("file_types",".null");
			intent.PutExtra("initial_directory","/");
			intent.PutExtra("mode",2);
			// The button's Id is the request code. The picker's reply is read from its
			// "selected_dir" extra in OnActivityResult.
			StartActivityForResult(intent,btn.Id);
		}

		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			switch(resultCode){
			case Result.Ok:
				string savePath=data.GetStringExtra("selected_dir");
				using (var prefs = GetSharedPreferences("Setting", FileCreationMode.Private))
				{
					var prefEditor = prefs.Edit();
					// Clear removes every other key in the "Setting" preferences first, so
					// savePath is the only value kept there.
					prefEditor.Clear();
					prefEditor.PutString("savePath",savePath);
					prefEditor.Commit();
					tvSavePath.Text="当前路径："+savePath;
				}
				break;
			case Result.Canceled:
				return;
			}
		}

		protected override void OnStart ()
		{
			base.OnStart ();

			using (var prefs = GetSharedPreferences("Setting", FileCreationMode.Private))
			{
				string savePath=string.Empty;
				// Scans all entries for savePath. If it was never saved, the label shows the
				// prefix followed by an empty path.
				foreach (var kvp in prefs.All) {
					if (kvp.Key=="savePath") {
						savePath=kvp.Value.ToString();
						break;
					}
				}
				tvSavePath.Text="当前路径："+savePath;
			}
		}

	}
}
