// The launcher's driver (the host's part): starts BrisaTec on the Mono.Android stand-in and carries out one typed
// command at a time, as a person's touch; the tests drive the app through it too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Device
{
    public class Driver
    {
        /// <summary>Starts the app's MainLauncher activity; the lines it printed on the way are returned.</summary>
        public string Start()
        {
            Host.Start(typeof(BrisaTec.MainActivity).Assembly);
            Host.WaitIdle();
            return Output();
        }

        public bool Ended => Host.Ended;

        /// <summary>Carries out one command line and returns what showed (toasts, pages, the screen).</summary>
        public string Run(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "";
            string arg = words.Length > 1 ? words[1].Trim() : "";
            string result = "";
            try
            {
                switch (words[0])
                {
                    case "screen": result = Screen(); break;
                    case "tap": Touch(() => { if (!Find(arg).PerformClick()) result = arg + " is disabled"; }); break;
                    case "check": Touch(() => { if (!((CompoundButton)Find(arg)).PerformClick()) result = arg + " is disabled"; }); break;
                    case "type":
                        var parts = arg.Split(' ', 2);
                        Touch(() => ((TextView)Find(parts[0])).Text = parts.Length > 1 ? parts[1] : "");
                        break;
                    case "item":
                        var p = arg.Split(' ', 2);
                        Touch(() =>
                        {
                            var grid = (AdapterView)Find(p[0]);
                            int n = int.TryParse(p[1], out int i) ? i : grid.Items.FindIndex(v => Label(v) == p[1]);
                            if (n < 0 || n >= grid.Items.Count)
                                throw new InvalidOperationException("no item " + p[1]);
                            grid.PerformItemClick(n);
                        });
                        break;
                    case "pick": Touch(() => Host.AnswerChooser(arg)); break;
                    case "cancel": Touch(() => Host.AnswerChooser(null)); break;
                    case "dialog": Touch(() => (Host.OpenDialog ?? throw new InvalidOperationException("no dialog")).Press(arg)); break;
                    case "back": Touch(Back); break;
                    case "install":
                        var a = arg.Split(' ');
                        Host.Install(a[0], a[1], a.Length > 2 && a[2] == "system");
                        result = "installed " + a[0];
                        break;
                    default: result = "commands: screen, tap ID, type ID TEXT, check ID, item ID N|LABEL, pick FILE, cancel, dialog BUTTON, back, install PACKAGE LABEL [system]"; break;
                }
            }
            catch (Exception e)
            {
                result = "error: " + (e.InnerException ?? e).Message;
            }
            return string.Join("\n", new[] { Output(), result }.Where(s => s.Length > 0));
        }

        static void Touch(Action action)
        {
            Host.Invoke(action);
            Host.WaitIdle();
        }

        static void Back()
        {
            if (Host.OpenDialog != null)
                Host.OpenDialog.Hide();
            else if (Host.Chooser != null)
                Host.AnswerChooser(null);
            else if (!Host.Top.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back)))
                Host.Top.OnBackPressed();
        }

        static string Output() => string.Join("\n", Host.TakeLines());

        static IEnumerable<View> Shown(View view)
        {
            if (view == null || !view.IsShown)
                yield break;
            yield return view;
            if (view is ViewGroup group && !(view is AdapterView))
                foreach (var child in group.Children.SelectMany(Shown))
                    yield return child;
        }

        static View Find(string idName) =>
            Shown(Host.Top?.ContentView).FirstOrDefault(v => v.IdName == idName) ?? throw new InvalidOperationException("no view " + idName + " on the screen");

        static string Label(View item) => string.Join(" ", Shown(item).OfType<TextView>().Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t)));

        static string Describe(View v)
        {
            var s = new StringBuilder(v.IdName + " " + v.GetType().Name);
            if (v is TextView t && !string.IsNullOrEmpty(t.Text))
                s.Append(" \"" + t.Text + "\"");
            if (v is WebView w && w.Url != null)
                s.Append(" " + w.Url);
            if (!v.Enabled)
                s.Append(" [off]");
            if (v is CompoundButton c && c.Checked)
                s.Append(" [x]");
            if (v.Selected)
                s.Append(" [selected]");
            if (v is ImageView i && i.Image != null)
                s.Append(" [image]");
            if (v.Tag != null && v.Tag.GetType() == typeof(Java.Lang.Object))
                s.Append(" tag=" + v.Tag);
            return s.ToString();
        }

        /// <summary>What a person sees: the top activity, its views with ids, grid and list items, the dialog, the chooser.</summary>
        public static string Screen()
        {
            var s = new StringBuilder();
            var top = Host.Top;
            if (top == null)
                return "(the app has ended)";
            s.AppendLine("== " + top.Title + " (" + top.GetType().Name + ")");
            foreach (var v in Shown(top.ContentView).Where(v => v.IdName != null))
            {
                s.AppendLine(Describe(v));
                if (v is AdapterView grid)
                    for (int i = 0; i < grid.Items.Count; i++)
                    {
                        var item = grid.Items[i];
                        var tags = Shown(item).Where(x => x.Tag != null && x.Tag.GetType() == typeof(Java.Lang.Object)).Select(x => x.Tag.ToString());
                        var marks = Shown(item).Any(x => x.Selected) ? " [selected]" : "";
                        string tag = tags.Any() ? " tag=" + string.Join(",", tags) : "";
                        s.AppendLine($"  {i}: \"{Label(item)}\"{tag}{marks}" + (Shown(item).OfType<ImageView>().Any(x => x.Image != null) ? " [image]" : ""));
                    }
            }
            if (Host.OpenDialog is Dialog d)
                s.AppendLine("dialog: " + d.Title + " / " + d.Message + " " + string.Concat(d.Buttons.Select(b => "[" + b.Key + "]")));
            if (Host.Chooser != null)
                s.AppendLine("chooser waiting: " + Host.Chooser.Intent.Type + " (pick FILE / cancel)");
            return s.ToString().TrimEnd();
        }
    }
}
