// Stand-in for Xamarin.Android's Mono.Android: Android.Views, Android.Widget, Android.Webkit, Android.Text.Method.
// Layouts are inflated from the app's Resources/layout/NAME.axml; no pixels are drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum Keycode { Back = 4 }
    public enum KeyEventActions { Down = 0, Up = 1 }

    public class KeyEvent
    {
        /// <summary>
        /// The key code is dropped, so no KeyCode can be read back, unlike Android's KeyEvent.
        /// </summary>
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; }

        public KeyEventActions Action { get; }
    }

    public class View : Java.Lang.Object
    {
        public int Id { get; set; }
        /// <summary>The id's name in the layout (what the launcher shows and finds).</summary>
        public string IdName { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Selected { get; set; }
        public ViewStates Visibility { get; set; }
        public ViewGroup Parent { get; internal set; }
        public Context Context { get; internal set; }

        public event EventHandler Click;

        /// <summary>A touch: a disabled view takes no clicks.</summary>
        public virtual bool PerformClick()
        {
            if (!Enabled)
                return false;
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public virtual View FindViewById(int id) => Id == id ? this : null;

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public bool IsShown => Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown);
    }

    public class ViewGroup : View
    {
        public List<View> Children { get; } = new List<View>();

        public void AddView(View child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        public override View FindViewById(int id) => base.FindViewById(id) ?? Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
    }

    public class LayoutInflater
    {
        const string AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly Context context;

        public LayoutInflater(Context context) { this.context = context; }

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            string name = Host.ResourceName("Layout", resource) ?? throw new FileNotFoundException("no layout " + resource);
            var view = Make(XDocument.Load(System.IO.Path.Combine(Host.AppFolder, "Resources", "layout", name + ".axml")).Root);
            if (root == null || !attachToRoot)
                return view;
            root.AddView(view);
            return root;
        }

        View Make(XElement element)
        {
            // An element naming no known view type becomes a LinearLayout if it has children, or a
            // plain View if it has none, where Android's inflater throws InflateException.
            string typeName = element.Name.LocalName.Split('.').Last();
            var type = new[] { "Android.Widget.", "Android.Webkit.", "Android.Views." }
                .Select(ns => typeof(View).Assembly.GetType(ns + typeName)).FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t))
                ?? (element.HasElements ? typeof(LinearLayout) : typeof(View));
            var view = (View)Activator.CreateInstance(type);
            view.Context = context;
            string Attr(string attr) => (string)element.Attribute(XName.Get(attr, AndroidNs));
            if (Attr("id") is string id)
            {
                view.IdName = id.Substring(id.IndexOf('/') + 1);
                view.Id = Host.ResourceValue("Id", view.IdName);
            }
            if (Attr("tag") is string tag)
                view.Tag = tag;
            if (Attr("enabled") is string enabled)
                view.Enabled = enabled != "false";
            if (Attr("visibility") is string visibility)
                view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (view is TextView text && Attr("text") is string value)
                text.Text = value.StartsWith("@string/") ? StringResource(value.Substring(8)) : value;
            if (view is TextView linked && Attr("autoLink") is string autoLink)
                linked.LinksWeb = autoLink.Split('|').Any(a => a == "web" || a == "all");
            if (view is CompoundButton button && Attr("checked") == "true")
                button.Checked = true;
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    group.AddView(Make(child));
            return view;
        }

        static string StringResource(string name)
        {
            string file = System.IO.Path.Combine(Host.AppFolder, "Resources", "values", "Strings.xml");
            return File.Exists(file) ? XDocument.Load(file).Root.Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value : name;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        /// <summary>
        /// The duration is dropped.
        /// </summary>
        public void Show() => Host.Say("toast: " + text);
    }

    public class LinearLayout : ViewGroup { }
    public class FrameLayout : ViewGroup { }
    public class RadioGroup : LinearLayout { }

    public class TextView : View
    {
        public string Text { get; set; } = "";
        public Color TextColor { get; private set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public void SetTextColor(Color color) => TextColor = color;
        /// <summary>android:autoLink="web": a touch opens the URL the text holds, as Android's link does.</summary>
        internal bool LinksWeb { get; set; }

        public override bool PerformClick()
        {
            if (!base.PerformClick())
                return false;
            // The first URL in the text opens wherever the view is touched, whereas Android opens
            // only the link span that was touched.
            if (LinksWeb && System.Text.RegularExpressions.Regex.Match(Text ?? "", @"https?://\S+") is { Success: true } url)
                Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url.Value)));
            return true;
        }
    }

    public class Button : TextView { }
    public class EditText : TextView { }

    public class CompoundButton : Button
    {
        public bool Checked { get; set; }

        public override bool PerformClick()
        {
            if (!Enabled)
                return false;
            // A radio button unchecks its radio siblings under any parent here; in Android, only a
            // RadioGroup makes its buttons exclude each other.
            if (this is RadioButton)
            {
                foreach (var other in Parent?.Children.OfType<RadioButton>() ?? Enumerable.Empty<RadioButton>())
                    other.Checked = false;
                Checked = true;
            }
            else
                Checked = !Checked;
            return base.PerformClick();
        }
    }

    public class CheckBox : CompoundButton { }
    public class RadioButton : CompoundButton { }

    public class ImageView : View
    {
        /// <summary>What the view shows: a Bitmap or a Drawable.</summary>
        public object Image { get; private set; }
        public void SetImageBitmap(Bitmap bm) => Image = bm;
        public void SetImageDrawable(Drawable drawable) => Image = drawable;
        public void SetImageResource(int resId) => Image = resId;
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        internal event Action Changed;
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        BaseAdapter adapter;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public bool FastScrollEnabled { get; set; }

        /// <summary>The item views, one per position, made by the adapter's GetView.</summary>
        public List<View> Items { get; } = new List<View>();

        public BaseAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                    adapter.Changed -= Render;
                adapter = value;
                Items.Clear();
                if (adapter != null)
                    adapter.Changed += Render;
                Render();
            }
        }

        void Render()
        {
            int count = adapter?.Count ?? 0;
            for (int i = 0; i < count; i++)
            {
                // Every position gets its view at once, whereas Android makes views only for the
                // items on screen.
                var view = adapter.GetView(i, i < Items.Count ? Items[i] : null, this);
                view.Parent = this;
                if (i < Items.Count)
                    Items[i] = view;
                else
                    Items.Add(view);
            }
            if (Items.Count > Math.Max(count, 0))
                Items.RemoveRange(Math.Max(count, 0), Items.Count - Math.Max(count, 0));
        }

        /// <summary>
        /// Item views are not searched here, unlike Android, where FindViewById also looks through
        /// the item views the list holds as children.
        /// </summary>
        public override View FindViewById(int id) => Id == id ? this : null;

        /// <summary>A touch on item N.</summary>
        public void PerformItemClick(int position)
        {
            if (!Enabled)
                return;
            // A position outside the items throws here, and the item's own enabled state is not
            // checked.
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, Items[position], position, adapter.GetItemId(position)));
        }
    }

    public class GridView : AdapterView { }
    public class ListView : AdapterView { }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public string Url { get; private set; }

        /// <summary>No renderer: the page loaded is shown as a text line.</summary>
        public void LoadUrl(string url)
        {
            Url = url;
            Host.Say("web: " + url);
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }

    public class LinkMovementMethod : IMovementMethod
    {
        public static LinkMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}
