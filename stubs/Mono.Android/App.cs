// Stand-in for Xamarin.Android's Mono.Android: Android.App (activities, fragments, dialogs) on the host of Host.cs.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Android also defines FirstUser (1), but this stub has only Canceled and Ok.
    /// </summary>
    public enum Result { Canceled = 0, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    /// <summary>The application's own context (Context.ApplicationContext).</summary>
    public class Application : Context
    {
        public static Application Context { get; } = new Application();
    }

    public class Activity : Context
    {
        internal Host.PendingResult Caller;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        string title;
        View content;
        FragmentManager fragments;

        public Intent Intent { get; set; }
        public string Title
        {
            get => title ?? GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? GetType().Name;
            set => title = value;
        }
        public bool IsFinishing { get; private set; }
        public View ContentView => content;
        public Context ApplicationContext => Application.Context;
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public FragmentManager FragmentManager => fragments ??= new FragmentManager(this);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

        internal void Create()
        {
            // OnCreate always gets a null Bundle here, as on a first start, whereas Android passes
            // the saved state when it recreates an activity.
            OnCreate(null);
            if (!IsFinishing)
                Restart();
        }

        internal void Restart() => OnStart();

        internal void Destroy() => OnDestroy();

        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public void SetContentView(int layoutResId) => content = LayoutInflater.Inflate(layoutResId, null);

        public View FindViewById(int id) => content?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public override void StartActivity(Intent intent) => Host.Launch(this, intent, -1);

        public void StartActivityForResult(Intent intent, int requestCode) => Host.Launch(this, intent, requestCode);

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Host.Post(() => Host.Finished(this));
        }

        public void FinishAffinity()
        {
            foreach (var activity in Host.Stack.ToArray())
                activity.Finish();
        }

        public void RunOnUiThread(Action action)
        {
            if (Host.IsUiThread)
                action();
            else
                Host.Post(action);
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;

        public virtual void OnBackPressed() => Finish();
    }

    public class Fragment
    {
        public Activity Activity { get; internal set; }
        public Bundle Arguments { get; set; }
        public View View { get; internal set; }
        public bool IsHidden { get; internal set; }

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public void StartActivity(Intent intent) => Host.Launch(Activity, intent, -1);

        public void StartActivityForResult(Intent intent, int requestCode) => Host.Launch(this, intent, requestCode);
    }

    public class FragmentManager
    {
        readonly Activity activity;
        internal FragmentManager(Activity activity) { this.activity = activity; }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(activity);
    }

    public class FragmentTransaction
    {
        readonly Activity activity;
        readonly List<Action> steps = new List<Action>();
        internal FragmentTransaction(Activity activity) { this.activity = activity; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            steps.Add(() =>
            {
                var container = (ViewGroup)activity.FindViewById(containerViewId);
                fragment.Activity = activity;
                fragment.OnCreate(null);
                fragment.View = fragment.OnCreateView(activity.LayoutInflater, container, null);
                if (fragment.View != null)
                    container.AddView(fragment.View);
            });
            return this;
        }

        public FragmentTransaction Hide(Fragment fragment)
        {
            steps.Add(() => SetHidden(fragment, true));
            return this;
        }

        public FragmentTransaction Show(Fragment fragment)
        {
            steps.Add(() => SetHidden(fragment, false));
            return this;
        }

        static void SetHidden(Fragment fragment, bool hidden)
        {
            if (fragment.IsHidden == hidden)
                return;
            fragment.IsHidden = hidden;
            if (fragment.View != null)
                fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            fragment.OnHiddenChanged(hidden);
        }

        /// <summary>
        /// Steps run at once, in the order they were added. Android only schedules a commit on the
        /// main thread, and it returns a negative number when nothing went to the back stack, where
        /// this stub returns 0.
        /// </summary>
        public int Commit()
        {
            foreach (var step in steps)
                step();
            return 0;
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class Dialog
    {
        public string Title;
        public string Message;
        public readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        public virtual void Show() => Host.OpenDialog = this;

        public virtual void Hide()
        {
            if (Host.OpenDialog == this)
                Host.OpenDialog = null;
        }

        public void Dismiss() => Hide();

        /// <summary>The person presses a button of the dialog.</summary>
        public void Press(string text)
        {
            var button = Buttons.Find(b => b.Key == text);
            if (button.Key == null)
                throw new InvalidOperationException("no button " + text);
            Hide();
            button.Value?.Invoke(this, new DialogClickEventArgs(Buttons.IndexOf(button)));
        }
    }

    public class AlertDialog : Dialog
    {
        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();
            public Builder(Context context) { }

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            /// <summary>
            /// Both button kinds are simply appended, so the handler's Which is the button's list
            /// index (0, 1, ...). Android passes -1 for the positive button and -2 for the negative
            /// one, and keeps only one button of each kind.
            /// </summary>
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler);

            Builder Button(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler));
                return this;
            }

            public AlertDialog Create() => dialog;
        }
    }

    public class ProgressDialog : Dialog
    {
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var dialog = new ProgressDialog { Title = title, Message = message };
            dialog.Show();
            return dialog;
        }

        public override void Show() => Host.Shown(this, true);

        public override void Hide() => Host.Shown(this, false);
    }
}
