/*
 * Hosts a WiFi icon fragment and a signal icon fragment behind two tab headers. A tab click calls
 * setTabSelection, which greys both headers and hides whichever fragments exist. It then either
 * adds the chosen fragment to the tabContent container on first use or shows the kept instance,
 * all in one committed transaction. Fragments are created lazily and reused, not rebuilt on each
 * switch.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BrisaTec.MyFragment;

namespace BrisaTec.MyActivity
{
	[Activity (Label = "小米WiFi/信号图标")]			
	public class MtzSystemUISignal : Activity
	{
		protected override void OnCreate (Bundle savedInstanceState)
		{
			// Passing null means the base activity restores no fragments from a previous instance,
			// so the two fragment fields, which start null, stay the only fragments in play.
			base.OnCreate (null);
			SetContentView (Resource.Layout.TabPage2);
			initViews();
			// fragmentManager must be assigned before setTabSelection, which begins its
			// transaction on it.
			this.fragmentManager=this.FragmentManager;
			setTabSelection(0);
		}

		private Android.App.FragmentManager fragmentManager;
		private BrisaTec.MyFragment.MtzSystemUIWifi Fragment0;
		private BrisaTec.MyFragment.MtzSystemUISignal Fragment1;
		private View tabPage0;
		private View tabPage1;
		private TextView tabText0;
		private TextView tabText1;
		private void initViews(){
			tabPage0 = FindViewById (Resource.Id.tabPage0);
			tabPage0.Click+=onButtonClick;
			tabPage1 = FindViewById (Resource.Id.tabPage1);
			tabPage1.Click+=onButtonClick;
			tabText0=(TextView)FindViewById(Resource.Id.tabText0);
			tabText0.Text="WiFi图标";
			tabText1=(TextView)FindViewById(Resource.Id.tabText1);
			tabText1.Text="信号图标";
		}
		private void onButtonClick(object sender,EventArgs e){
			{
				switch(((View)sender).Id){
				case Resource.Id.tabPage0:
					setTabSelection(0);
					break;
				case Resource.Id.tabPage1:
					setTabSelection(1);
					break;
				}
			}
		}

		/// <summary>
		/// Example: on the first call with index 1, nothing exists to hide, so Fragment1 is created
		/// and added. A later call with 0 hides Fragment1 and adds Fragment0. An index other than 0
		/// or 1 leaves every fragment hidden and both headers grey.
		/// </summary>
		private void setTabSelection(int index) {
			//每次选中之前先清除掉上次的选中状态
			this.clearSelection();
			//开启一个Fragment事务
			FragmentTransaction transaction =fragmentManager.BeginTransaction();
			//先隐藏掉所有的Fragment,以防止有多个Fragment显示在界面上的情况
			this.hideFragments(transaction);
			switch (index) {
			case 0:
				tabText0.SetTextColor(Android.Graphics.Color.White);
				if (Fragment0 == null) {
					Fragment0 = new MtzSystemUIWifi();
					transaction.Add (Resource.Id.tabContent, Fragment0);
				} else {
					transaction.Show(Fragment0);
				}
				break;
			case 1:
				tabText1.SetTextColor(Android.Graphics.Color.White);
				if (Fragment1 == null) {
					Fragment1 = new BrisaTec.MyFragment.MtzSystemUISignal();
					transaction.Add (Resource.Id.tabContent, Fragment1);
				} else {
					transaction.Show(Fragment1);
				}
				break;
			}
			transaction.Commit();
		}


		private void clearSelection(){
			tabText0.SetTextColor(Android.Graphics.Color.ParseColor("#82858b"));
			tabText1.SetTextColor(Android.Graphics.Color.ParseColor("#82858b"));
		}
		private void hideFragments(FragmentTransaction transaction) {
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
