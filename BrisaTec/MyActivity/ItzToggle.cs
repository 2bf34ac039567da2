/*
 * Hosts a three-tab screen for VIVO toggle icons. The tabs show fragments for the on state, the
 * off state and other icons inside the tabContent container of the TabPage3 layout. OnCreate wires
 * the tabs and opens tab 0, and taps go through onButtonClick to setTabSelection. Every fragment
 * gets the same arguments when it is created: iconPath, the theme folder relative to external
 * storage, and xmlPath, VIVO/Toggle.xml. It is created only on first selection and afterwards only
 * hidden or shown.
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
    [Activity(Label = "VIVO开关图标", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ItzToggle : Activity
    {
        private View tabPage0;
        private View tabPage1;
        private View tabPage2;
        private TextView tabText0;
        private TextView tabText1;
        private TextView tabText2;
        /// <summary>
        /// This is assigned in OnCreate before the first setTabSelection, which starts a
        /// transaction on it.
        /// </summary>
        private FragmentManager fragmentManager;
        private ToggleMainOn Fragment0;
        private ToggleMainOff Fragment1;
        /// <summary>
        /// These are the same fragment types as the Huawei toggle screen; only the arguments passed
        /// to them differ.
        /// </summary>
        private ToggleOther Fragment2;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Passing null keeps the framework from recreating fragments saved by an earlier
            // instance, so the container starts empty, matching the null fields.
            base.OnCreate(null);
            SetContentView(Resource.Layout.TabPage3);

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
            tabPage2 = FindViewById(Resource.Id.tabPage2);
            tabPage2.Click += onButtonClick;

            tabText0 = (TextView)FindViewById(Resource.Id.tabText0);
            tabText0.Text = "开启状态";
            tabText1 = (TextView)FindViewById(Resource.Id.tabText1);
            tabText1.Text = "关闭状态";
            tabText2 = (TextView)FindViewById(Resource.Id.tabText2);
            tabText2.Text = "其它图标";
        }

        /// <summary>
        /// The three tab ids map to indices 0 to 2; any other sender has no effect.
        /// </summary>
        public void onButtonClick(object sender, System.EventArgs e)
        {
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

        /// <summary>
        /// All labels go grey and every existing fragment is hidden, then the chosen label goes
        /// white and its fragment is added with its arguments on first use or simply shown. For
        /// example, choosing 1 first adds a ToggleMainOff; choosing 1 again only hides and reshows
        /// it. An index outside 0 to 2 leaves every fragment hidden.
        /// </summary>
        private void setTabSelection(int index)
        {
            clearSelection();
            FragmentTransaction transaction = fragmentManager.BeginTransaction();
            hideFragments(transaction);
            switch (index)
            {
                case 0:
                    tabText0.SetTextColor(Color.White);
                    if (Fragment0 == null)
                    {
                        Fragment0 = new ToggleMainOn();
                        // The arguments are set before Add, because a fragment needs its arguments
                        // before it is attached.
                        Bundle myArgs = new Bundle();
                        // This is the theme folder without the storage root, the same folder the
                        // VIVO status screen uses.
                        myArgs.PutString("iconPath", "/iMeihua/ItzTheme/com.android.systemui");
                        myArgs.PutString("xmlPath", "VIVO/Toggle.xml");
                        Fragment0.Arguments = myArgs;
                        transaction.Add(Resource.Id.tabContent, Fragment0);
                    }
                    else
                    {
                        transaction.Show(Fragment0);
                    }
                    break;
                case 1:
                    tabText1.SetTextColor(Color.White);
                    if (Fragment1 == null)
                    {
                        Fragment1 = new ToggleMainOff();
                        Bundle myArgs = new Bundle();
                        // The arguments match Fragment0's, so all three tabs read one folder and
                        // one list.
                        myArgs.PutString("iconPath", "/iMeihua/ItzTheme/com.android.systemui");
                        myArgs.PutString("xmlPath", "VIVO/Toggle.xml");
                        Fragment1.Arguments = myArgs;
                        transaction.Add(Resource.Id.tabContent, Fragment1);
                    }
                    else
                    {
                        transaction.Show(Fragment1);
                    }
                    break;
                case 2:
                    tabText2.SetTextColor(Color.White);
                    if (Fragment2 == null)
                    {
                        Fragment2 = new ToggleOther();
                        Bundle myArgs = new Bundle();
                        myArgs.PutString("iconPath", "/iMeihua/ItzTheme/com.android.systemui");
                        myArgs.PutString("xmlPath", "VIVO/Toggle.xml");
                        Fragment2.Arguments = myArgs;
                        transaction.Add(Resource.Id.tabContent, Fragment2);
                    }
                    else
                    {
                        transaction.Show(Fragment2);
                    }
                    break;
            }
            // Nothing is added, hidden or shown until the committed transaction runs on the main
            // thread.
            transaction.Commit();
        }

        /// <summary>
        /// 清除掉所有的选中状态。
        /// </summary>
        private void clearSelection()
        {
            // Grey is the unselected label colour, and the selected label is painted white right
            // after this call.
            tabText0.SetTextColor(Color.ParseColor("#82858b"));
            tabText1.SetTextColor(Color.ParseColor("#82858b"));
            tabText2.SetTextColor(Color.ParseColor("#82858b"));
        }


        /// <summary>
        /// 将所有的Fragment都置为隐藏状态。
        /// </summary>
        /// <param name="transaction">用于对Fragment执行操作的事务</param>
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
