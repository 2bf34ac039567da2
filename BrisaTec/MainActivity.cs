/*
 * Serves as the launcher screen. OnCreate wires eleven buttons to one click handler that opens the
 * matching activity, and starts a background update check. OnStart checks that external storage is
 * mounted, that at least 100 MB is usable and that the iMeihua working folder under it can be
 * deleted; any failure shows a toast and disables every feature button except About. OnStart then
 * awaits the update task and offers a download dialog if a newer version was reported. OnDestroy
 * deletes the working folder again, and the back key needs two presses within two seconds to
 * leave.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using System;
using Android.Content;
using Android.Views;
using Android.Graphics;
using BrisaTec.Library;
using System.Threading.Tasks;
using System.IO;

namespace BrisaTec
{
    [Activity(Label = "爱美化", MainLauncher = true, Icon = "@drawable/icon",ScreenOrientation =Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : Activity
    {
        /// <summary>
        /// Set only by the background task in UpdateCheck and read in OnStart after that task is
        /// awaited; choosing 否 in the dialog clears it, so a later OnStart shows no dialog.
        /// </summary>
        protected bool isUpdate;
        /// <summary>
        /// Assigned in OnCreate, which Android runs before OnStart, so the await in OnStart always
        /// has a task to wait on.
        /// </summary>
        protected Task updateCheck;
        protected Button btnMainMtzFont, btnMainMtzSystemUI, btnMainHwtSystemUI, btnMainTxjFont, btnMainItzTheme, btnMainItzTheme3, btnMainOppTheme, btnMainAbout,
            btnMainSetting, btnMainHwtDesktop, btnMainMtzDesktop;

        /// <summary>
        /// Null until the first back press; afterwards it holds the time of the press that showed
        /// the exit hint.
        /// </summary>
        protected DateTime? lastBackKeyDownTime;//退出程序标志     
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.Main);
            btnMainMtzFont = FindViewById<Button>(Resource.Id.btnMainMtzFont);
            btnMainMtzSystemUI = FindViewById<Button>(Resource.Id.btnMainMtzSystemUI);
            btnMainHwtSystemUI = FindViewById<Button>(Resource.Id.btnMainHwtSystemUI);
            btnMainTxjFont = FindViewById<Button>(Resource.Id.btnMainTxjFont);
            btnMainItzTheme = FindViewById<Button>(Resource.Id.btnMainItzTheme);
            btnMainItzTheme3 = FindViewById<Button>(Resource.Id.btnMainItzTheme3);
            btnMainOppTheme =FindViewById<Button>(Resource.Id.btnMainOppTheme);
            btnMainAbout = FindViewById<Button>(Resource.Id.btnMainAbout);
            btnMainSetting = FindViewById<Button>(Resource.Id.btnMainSetting);
            btnMainHwtDesktop = FindViewById<Button>(Resource.Id.btnMainHwtDesktop);
            btnMainMtzDesktop = FindViewById<Button>(Resource.Id.btnMainMtzDesktop);
            btnMainMtzFont.Click += onButtonClick;
            btnMainMtzSystemUI.Click += onButtonClick;
            btnMainHwtSystemUI.Click += onButtonClick;
            btnMainTxjFont.Click += onButtonClick;
            btnMainItzTheme.Click += onButtonClick;
            btnMainItzTheme3.Click += onButtonClick;
            btnMainOppTheme.Click += onButtonClick;
            btnMainAbout.Click += onButtonClick;
            btnMainSetting.Click += onButtonClick;
            btnMainHwtDesktop.Click += onButtonClick;
            btnMainMtzDesktop.Click += onButtonClick;
            // Runs here so that updateCheck exists before OnStart awaits it.
            UpdateCheck();
        }

        /// <summary>
        /// Shared by all eleven buttons; the sender's view Id picks the activity to start, and an
        /// Id that matches no case does nothing.
        /// </summary>
        void onButtonClick(object sender, EventArgs e)
        {
            Button btnClick = (Button)sender;
            switch (btnClick.Id)
            {
                case Resource.Id.btnMainMtzSystemUI:
                    StartActivity(typeof(MyActivity.MtzSystemUI));
                    break;
                case Resource.Id.btnMainHwtSystemUI:
                    StartActivity(typeof(MyActivity.HwtSystemUI));
                    break;
                case Resource.Id.btnMainMtzFont:
                    StartActivity(typeof(MyActivity.MtzFont));
                    break;
                case Resource.Id.btnMainTxjFont:
                    StartActivity(typeof(MyActivity.TxjFont));
                    break;
                case Resource.Id.btnMainAbout:
                    StartActivity(typeof(MyActivity.About));
                    break;
                case Resource.Id.btnMainItzTheme:
                    StartActivity(typeof(MyActivity.ItzTheme));
                    break;
                case Resource.Id.btnMainItzTheme3:
                    StartActivity(typeof(MyActivity.ItzTheme3));
                    break;
                case Resource.Id.btnMainOppTheme:
                    StartActivity(typeof(MyActivity.OppTheme));
                    break;
                case Resource.Id.btnMainSetting:
                    StartActivity(typeof(MyActivity.Setting));
                    break;
                case Resource.Id.btnMainHwtDesktop:
                    StartActivity(typeof(MyActivity.HwtDesktop));
                    break;
                case Resource.Id.btnMainMtzDesktop:
                    StartActivity(typeof(MyActivity.MtzDesktop));
                    break;
            }
        }

        /// <summary>
        /// 分享下载地址
        /// </summary>
        void ShareUrl()
        {
            // Builds a plain-text send intent and wraps it in a chooser, so the user picks the app
            // to share with.
            Intent intent = new Intent();
            intent.SetAction(Intent.ActionSend);
            intent.PutExtra(Intent.ExtraText, "一个很好的美化网站, http://www.beautify.example");
            intent.SetType("text/plain");
            StartActivity(Intent.CreateChooser(intent, "分享給.."));
        }

        /// <summary>
        /// Stays empty when storage is not mounted; otherwise OnStart sets it to the iMeihua folder
        /// at the storage root, and OnDestroy deletes that folder.
        /// </summary>
        protected string imeihuaPath = string.Empty;
        protected override async void OnStart()
        {
            base.OnStart();
            // Any failed check clears this flag, and the finally block then disables the feature
            // buttons, even if a check throws.
            bool isAllOK = true;
            try
            {
                /*判断是否可以读写文件*/
                string sdcardPath = Android.OS.Environment.ExternalStorageDirectory.Path;//sdcard路径
                if (Android.OS.Environment.ExternalStorageState == Android.OS.Environment.MediaMounted)
                {
                    imeihuaPath = sdcardPath + "/iMeihua";
                }
                else
                {
                    isAllOK = false;
                    Toast.MakeText(this, "无内部存储空间，不能使用本软件。", ToastLength.Long).Show();
                }

                // UsableSpace is in bytes, so the limit is 100*1024*1024 = 104,857,600 bytes; for
                // example, 80 MB free fails the check.
                long size= new Java.IO.File(sdcardPath).UsableSpace;
                if(size<100*1024*1024)
                {
                    isAllOK = false;
                    Toast.MakeText(this, "内部存储空间小于100M，不能使用本软件。", ToastLength.Long).Show();
                }

                // Deletes the working folder on each start; an empty result or "OK" counts as
                // success, and any other string is shown to the user as the error.
                string resultDeleteDir = FileHelper.Directory_Delete(imeihuaPath);
                if (!string.IsNullOrEmpty(resultDeleteDir) && resultDeleteDir != "OK")
                {
                    /*不能删除文件夹,提示 */
                    isAllOK = false;
                    Toast.MakeText(this, resultDeleteDir, ToastLength.Long).Show();
                }
            }
            finally
            {
                // About is left enabled, so ten of the eleven buttons are turned off.
                if (!isAllOK)
                {
                    btnMainMtzFont.Enabled = false;
                    btnMainTxjFont.Enabled = false;
                    btnMainItzTheme.Enabled = false;
                    btnMainItzTheme3.Enabled = false;
                    btnMainSetting.Enabled = false;
                    btnMainHwtDesktop.Enabled = false;
                    btnMainMtzDesktop.Enabled = false;
                    btnMainHwtSystemUI.Enabled = false;
                    btnMainMtzSystemUI.Enabled = false;
                    btnMainOppTheme.Enabled = false;
                }
            }

            /*是否检查升级了，等检查完再看（那时本界面可能已退出）*/
            await updateCheck;
            // The await may finish after the user has left this screen, so IsFinishing keeps the
            // dialog off a closing activity; if the task has already finished, as on a second
            // OnStart, the await completes at once.
            if (isUpdate && !IsFinishing)
            {
                //升级
                new AlertDialog.Builder(this).SetTitle("升级提示").SetMessage("发现新版本，到官网下载吗？").
                    SetNegativeButton("是", (object sender, DialogClickEventArgs args) => { Utility.OpenUrl(this, "http://www.beautify.example/brisatec/index.aspx"); }).
                    SetPositiveButton("否", (object sender, DialogClickEventArgs args) => { isUpdate = false; }).Create().Show();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Deletes the working folder again when the activity is destroyed; the returned status
            // is ignored here.
            FileHelper.Directory_Delete(imeihuaPath);
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)/*Android重写返回键*/
        {
            if (keyCode == Keycode.Back && e.Action == KeyEventActions.Down)
            {
                // Example: a press at 0 s shows the hint; a second press at 1.5 s exits; a second
                // press at 3 s is more than two seconds later, so it shows the hint again and
                // restarts the window.
                if (lastBackKeyDownTime == null || (DateTime.Now - lastBackKeyDownTime.Value) > new TimeSpan(0, 0, 2))
                {
                    Toast.MakeText(this, "双击退出程序", ToastLength.Short).Show();
                    lastBackKeyDownTime = DateTime.Now;
                }
                else
                {
                    // Finishes this activity and every activity below it in the task that shares
                    // its affinity.
                    this.FinishAffinity();  // 强制退出
                }
                // Returning true consumes the back press, so the default back handling never runs
                // for it.
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// 检查升级
        /// </summary>
        private void UpdateCheck()
        {
            // Read on the UI thread before Task.Run, so the background task receives only the
            // version string.
            var versionName = this.PackageManager.GetPackageInfo(this.PackageName, 0).VersionName;
            updateCheck = Task.Run(() =>
            {
                CheckUpdate checkUpdate = new CheckUpdate()
                {
                    nowVersion = versionName
                };
                checkUpdate.checkUpdate();
                // Only state 1 sets isUpdate; any other state leaves it unchanged.
                if (checkUpdate.state == 1)
                {
                    isUpdate = true;
                }
            });
        }
    }
}
