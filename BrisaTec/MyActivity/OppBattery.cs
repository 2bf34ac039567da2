/*
 * A two-tab screen that hosts the standby and charging battery-icon fragments in a shared tab
 * layout. A tab press goes through onButtonClick to setTabSelection. That method greys both
 * labels, hides whichever fragments already exist, and highlights the chosen label. It then adds
 * the chosen fragment on first use or shows the existing one, all in a single committed
 * transaction. Fragments are created lazily and kept in fields, so switching tabs reuses them
 * instead of recreating them.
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
    [Activity(Label = "OPPO电量图标")]
    public class OppBattery : Activity
    {
        View tabPage0, tabPage1;
        TextView tabText0, tabText1;
        MyFragment.OppBatteryNormal Fragment0;
        MyFragment.OppBatteryCharge Fragment1;
        FragmentManager fragmentManager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Null is passed instead of the saved state, so fragments from a previous instance are
            // not restored. This keeps the container in line with the fragment fields, which also
            // start null.
            base.OnCreate(null);
            SetContentView(Resource.Layout.TabPage2);
            // 初始化控件
            initViews();
            // Must be set before setTabSelection, which begins its transaction on it.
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
            tabText0 = FindViewById<TextView>(Resource.Id.tabText0);
            tabText0.Text = "待机电量图标";
            tabText1 = FindViewById<TextView>(Resource.Id.tabText1);
            tabText1.Text = "充电电量图标";
        }

        private void onButtonClick(Object sender, System.EventArgs e)
        {
            // Only the two tab views are wired to this handler; any other id is ignored.
            switch (((View)sender).Id)
            {
                case Resource.Id.tabPage0:
                    setTabSelection(0);
                    break;
                case Resource.Id.tabPage1:
                    setTabSelection(1);
                    break;
            }
        }

        /// <summary>
        /// Example: with both fragments already added, selecting 1 hides both, then shows
        /// Fragment1. Only the chosen fragment is visible once the transaction is committed.
        /// </summary>
        private void setTabSelection(int index)
        {
            clearSelection();
            FragmentTransaction transaction = fragmentManager.BeginTransaction();
            // Hiding every existing fragment first is what lets the chosen one appear alone in the
            // shared container.
            hideFragments(transaction);
            switch (index)
            {
                case 0:
                    tabText0.SetTextColor(Android.Graphics.Color.White);
                    if (Fragment0 == null)
                    {
                        Fragment0 = new MyFragment.OppBatteryNormal();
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
                        Fragment1 = new MyFragment.OppBatteryCharge();
                        transaction.Add(Resource.Id.tabContent, Fragment1);
                    }
                    else
                    {
                        transaction.Show(Fragment1);
                    }
                    break;
            }
            transaction.Commit();
        }

        private void clearSelection()
        {
            // Both labels return to the unselected grey; the caller then turns the chosen one
            // white.
            tabText0.SetTextColor(Android.Graphics.Color.ParseColor("#82858b"));
            tabText1.SetTextColor(Android.Graphics.Color.ParseColor("#82858b"));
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
        }
    }
}
