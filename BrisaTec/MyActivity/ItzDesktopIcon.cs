/*
 * Shows three tabs (system apps, user apps and other icons), each backed by its own fragment
 * placed in the tabContent container. Every tab switch goes through setTabSelection. It resets all
 * labels to the inactive color and hides every fragment created so far in one transaction. It then
 * highlights the chosen label and either adds that tab's fragment on first use or shows the
 * existing one. Fragments are built once with "iconPath" and "xmlPath" arguments and stay hidden
 * afterwards, so a tab's state survives switching away.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Util;
using Android.Graphics;
using Android.Content;
using Android.Content.PM;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using System.Collections.Generic;
using BrisaTec.Library;
using BrisaTec.FilePicker;
using System.Runtime;

namespace BrisaTec.MyActivity
{
    [Activity(Label = "VIVO图标主题", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ItzDesktopIcon : Activity
    {
        View tabPage0, tabPage1, tabPage2;
        TextView tabText0, tabText1, tabText2;
        /// <summary>
        /// These stay null until their tab is first selected; hideFragments and setTabSelection
        /// rely on null meaning not yet added.
        /// </summary>
        MyFragment.DesktopAppSys Fragment0;
        MyFragment.DesktopAppUser Fragment1;
        MyFragment.DesktopIconSys Fragment2;
        FragmentManager fragmentManager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Passing null instead of savedInstanceState keeps the FragmentManager from restoring
            // fragments of a previous instance. The fresh null fields would not know about those
            // fragments and would add new ones beside them.
            base.OnCreate(null);
            SetContentView(Resource.Layout.TabPage3);
            // 初始化控件
            initViews();
            // Must be set before setTabSelection(0), which starts its transaction from it.
            fragmentManager = FragmentManager;
            // 第一次启动时选中第0个tab
            setTabSelection(0);
        }

        private void initViews()
        {
            tabPage0 = FindViewById<View>(Resource.Id.tabPage0);
            tabPage0.Click += new System.EventHandler(onButtonClick);
            tabPage1 = FindViewById<View>(Resource.Id.tabPage1);
            tabPage1.Click += new System.EventHandler(onButtonClick);
            tabPage2 = FindViewById<View>(Resource.Id.tabPage2);
            tabPage2.Click += new System.EventHandler(onButtonClick);
            tabText0 = FindViewById<TextView>(Resource.Id.tabText0);
            tabText0.Text = "系统应用";
            tabText1 = FindViewById<TextView>(Resource.Id.tabText1);
            tabText1.Text = "用户应用";
            tabText2 = FindViewById<TextView>(Resource.Id.tabText2);
            tabText2.Text = "其它图标";
        }

        public void onButtonClick(Object sender, System.EventArgs e)
        {
            // All three tab views share this handler, so the clicked view's Id picks the tab; any
            // other id does nothing.
            switch (((View)sender).Id)
            {
                case Resource.Id.tabPage0:
                    setTabSelection(0);
                    break;
                case Resource.Id.tabPage1:
                    setTabSelection(1);
                    break;
                case Resource.Id.tabPage2:
                    setTabSelection(2);
                    break;
            }
        }

        private void setTabSelection(int index)
        {
            clearSelection();
            FragmentTransaction transaction = fragmentManager.BeginTransaction();
            // Hiding everything first leaves only the fragment handled below visible. Going 0, 1,
            // 0 adds Fragment0, then hides Fragment0 and adds Fragment1, then hides both and shows
            // Fragment0.
            hideFragments(transaction);
            // An index outside 0 to 2 hides all fragments and leaves every label in the inactive
            // color.
            switch (index)
            {
                case 0:
                    tabText0.SetTextColor(Android.Graphics.Color.White);
                    if (Fragment0 == null)
                    {
                        Fragment0 = new MyFragment.DesktopAppSys();
                        Bundle bundle1 = new Bundle();
                        bundle1.PutString("iconPath", @"/iMeihua/ItzTheme/icons");
                        // Tabs 0 and 2 get the same xmlPath, while tab 1 gets the absolute
                        // AppUser.xml path that IconAppData writes for user apps.
                        bundle1.PutString("xmlPath", @"VIVO/AppSys.xml");
                        Fragment0.Arguments = bundle1;
                        transaction.Add(Resource.Id.tabContent, Fragment0);
                    }
                    else
                    {
                        transaction.Show(Fragment0);
                    }
                    break;
                case 1:
                    tabText1.SetTextColor(Android.Graphics.Color.White);
                    if (Fragment1 == null)
                    {
                        Fragment1 = new MyFragment.DesktopAppUser();
                        Bundle bundle2 = new Bundle();
                        bundle2.PutString("iconPath", @"/iMeihua/ItzTheme/icons");
                        bundle2.PutString("xmlPath", @"/data/data/net.alletix.BrisaTec/files/AppUser.xml");
                        Fragment1.Arguments = bundle2;
                        transaction.Add(Resource.Id.tabContent, Fragment1);
                    }
                    else
                    {
                        transaction.Show(Fragment1);
                    }
                    break;
                case 2:
                    tabText2.SetTextColor(Android.Graphics.Color.White);
                    if (Fragment2 == null)
                    {
                        Fragment2 = new MyFragment.DesktopIconSys();
                        Bundle bundle3 = new Bundle();
                        // Tabs 0 and 1 share an icons folder, but this tab points at the launcher
                        // folder beside it.
                        bundle3.PutString("iconPath", @"/iMeihua/ItzTheme/launcher");
                        bundle3.PutString("xmlPath", @"VIVO/AppSys.xml");
                        Fragment2.Arguments = bundle3;
                        transaction.Add(Resource.Id.tabContent, Fragment2);
                    }
                    else
                    {
                        transaction.Show(Fragment2);
                    }
                    break;
            }
            // A single commit applies the hides and the add or show together.
            transaction.Commit();
        }

        private void clearSelection()
        {
            tabText0.SetTextColor(Android.Graphics.Color.ParseColor("#82858b"));
            tabText1.SetTextColor(Android.Graphics.Color.ParseColor("#82858b"));
            tabText2.SetTextColor(Android.Graphics.Color.ParseColor("#82858b"));
        }

        private void hideFragments(FragmentTransaction transaction)
        {
            if (Fragment0 != null)
            {
                transaction.Hide(Fragment0);
            }
            if (Fragment1 != null)
            {
                transaction.Hide(Fragment1);
            }
            if (Fragment2 != null)
            {
                transaction.Hide(Fragment2);
            }
        }
    }
}
