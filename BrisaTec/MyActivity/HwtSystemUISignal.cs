/*
 * Hosts a two-tab screen for network icons. The WiFi tab shows a HwtSystemUIWifi fragment and the
 * signal tab shows the HwtSystemUISignal fragment from MyFragment, both placed in the tabContent
 * container of the TabPage2 layout. OnCreate wires the tabs and opens tab 0, and taps go through
 * onButtonClick to setTabSelection. Each fragment is created on first selection and afterwards
 * only hidden or shown, so switching tabs keeps its state.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using Android.Provider;
using BrisaTec.Library;
using BrisaTec.MyFragment;

namespace BrisaTec.MyActivity
{
    [Activity(Label = "华为WiFi/信号图标",  ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class HwtSystemUISignal : Activity
    {
        private View tabPage0;
        private View tabPage1;
        private TextView tabText0;
        private TextView tabText1;
        private FragmentManager fragmentManager;
        private HwtSystemUIWifi Fragment0;
        /// <summary>
        /// Inside this class the simple name HwtSystemUISignal refers to the activity itself, so
        /// the fragment type needs the MyFragment qualifier.
        /// </summary>
        private MyFragment.HwtSystemUISignal Fragment1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The saved bundle is dropped so that no fragments from an earlier instance come back,
            // which would not match the fields here, since they start out null.
            base.OnCreate(null);
            SetContentView(Resource.Layout.TabPage2);

            initViews();
            fragmentManager = FragmentManager;
            setTabSelection(0);
        }

        private void initViews()
        {
            tabPage0 = FindViewById(Resource.Id.tabPage0);
            tabPage0.Click += onButtonClick;
            tabPage1 = FindViewById(Resource.Id.tabPage1);
            tabPage1.Click += onButtonClick;

            tabText0 = (TextView)FindViewById(Resource.Id.tabText0);
            tabText0.Text = "WiFi图标";
            tabText1 = (TextView)FindViewById(Resource.Id.tabText1);
            tabText1.Text = "信号图标";
        }

        private void onButtonClick(object sender, System.EventArgs e)
        {
            // Only the two tab ids are acted on; a click from any other view does nothing.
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
        /// This resets both labels to grey and hides every fragment already created, then
        /// highlights the chosen label and adds or shows its fragment, all in one transaction.
        /// Selecting 0 on the first call adds Fragment0; selecting 1 later hides Fragment0 and adds
        /// Fragment1; selecting 0 again hides Fragment1 and shows Fragment0.
        /// </summary>
        private void setTabSelection(int index)
        {
            clearSelection();
            FragmentTransaction Transaction = fragmentManager.BeginTransaction();
            hideFragments(Transaction);
            switch (index)
            {
                case 0:
                    tabText0.SetTextColor(Color.White);
                    if (Fragment0 == null)
                    {
                        Fragment0 = new HwtSystemUIWifi();
                        Transaction.Add(Resource.Id.tabContent, Fragment0);
                    }
                    else
                    {
                        Transaction.Show(Fragment0);
                    }
                    break;
                case 1:
                    tabText1.SetTextColor(Color.White);
                    if (Fragment1 == null)
                    {
                        Fragment1 = new MyFragment.HwtSystemUISignal();
                        Transaction.Add(Resource.Id.tabContent, Fragment1);
                    }
                    else
                    {
                        Transaction.Show(Fragment1);
                    }
                    break;
            }
            // The transaction is applied on the main thread after this call returns, not
            // immediately.
            Transaction.Commit();
        }

        private void clearSelection()
        {
            tabText0.SetTextColor(Color.ParseColor("#82858b"));
            tabText1.SetTextColor(Color.ParseColor("#82858b"));
        }

        /// <summary>
        /// A fragment that was never created is skipped, so on the very first call nothing is
        /// hidden.
        /// </summary>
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
