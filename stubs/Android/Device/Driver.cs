// Stand-in for the Android device: starts the app as Android does and runs the typed commands
// (screen, click, type, drag, seek, scroll, menu, nav, back, result, wait) on its main thread.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Device
{
    public class Driver
    {
        /// <summary>Starts the app; options are set on Host before (language, tablet, landscape).</summary>
        public Driver(string dataDir, string app = "Milerel.ZalvoTo.Mobile.Droid")
        {
            Host.Start(Assembly.Load(app), dataDir);
            Settle();
        }

        /// <summary>Runs one command line and answers what it shows; events print through Host.Output as they happen.</summary>
        public string Execute(string line)
        {
            var words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            if (words[0] == "wait")
            {
                Thread.Sleep(int.Parse(words[1]));
                Settle();
                return "";
            }
            string answer = null;
            Host.MainLooper.Run(() => answer = Run(words));
            Settle();
            return answer;
        }

        /// <summary>Waits until no HTTP request is under way and the main thread has had no work for a quarter of a second.</summary>
        static void Settle()
        {
            var limit = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < limit && (Host.MainLooper.Requesting || DateTime.Now - Host.MainLooper.LastWork < TimeSpan.FromMilliseconds(250)))
                Thread.Sleep(50);
        }

        static string Run(string[] w)
        {
            if (Host.Ended) return "the app has ended";
            if (w[0] == "back") return Back();
            if (w[0] == "result") return Result(w);
            if (Host.Outside != null) return "outside the app: " + Host.Outside + " (back or result returns)";
            var window = Host.FrontWindow;
            if (w[0] == "screen") return Screen(window);
            if (w[0] == "nav") return window.Find(v => v is Toolbar) is Toolbar t && t.ClickNavigation() ? "" : "no navigation button";
            if (w.Length < 2) return "usage: " + w[0] + " ID ...";
            var id = Host.ResourceId("Id", w[1]);
            if (w[0] == "menu")
            {
                var toolbar = (Toolbar)window.Find(v => v is Toolbar tb && tb.HasMenuItem(id));
                if (toolbar == null) return "no menu item " + w[1];
                toolbar.ClickMenuItem(id);
                return "";
            }
            var view = id == 0 ? null : window.FindViewById(id);
            if (view == null) return "no view " + w[1];
            switch (w[0])
            {
                case "click" when w.Length > 2:
                    int n = int.Parse(w[2]);
                    var row = view is ListWindow list ? list.RowView(n) : view is ViewGroup g && n < g.ChildCount ? g.GetChildAt(n) : null;
                    if (row == null) return "row " + w[2] + " is not shown";
                    row.PerformClick();
                    return "";
                case "click":
                    view.PerformClick();
                    return "";
                case "type":
                    ((TextView)view).Text = w.Length > 2 ? string.Join(" ", w.Skip(2)) : "";
                    return "";
                case "seek":
                    ((SeekBar)view).Progress = int.Parse(w[2]);
                    return "";
                case "scroll":
                    ((ListWindow)view).ScrollDown();
                    return "";
                case "drag":
                    Drag(view, float.Parse(w[2]), float.Parse(w[3]));
                    return "";
            }
            return "unknown command " + w[0];
        }

        static string Screen(View window)
        {
            var activity = Host.Current;
            var title = activity.GetType().Name + (activity.Dialogs.Count > 0 ? " (dialog)" : "");
            return title + "\n" + window.Describe(1).TrimEnd();
        }

        /// <summary>A finger put on the view's centre, moved by DX, DY in four steps, and lifted.</summary>
        static void Drag(View view, float dx, float dy)
        {
            float cx = view.Width / 2f, cy = view.Height / 2f;
            float startX = view.GetX() + cx, startY = view.GetY() + cy;
            view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, cx, cy));
            for (int step = 1; step <= 4; step++)
            {
                float rawX = startX + dx * step / 4, rawY = startY + dy * step / 4;
                view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, rawX - view.GetX(), rawY - view.GetY()));
            }
            view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, startX + dx - view.GetX(), startY + dy - view.GetY()));
        }

        static string Back()
        {
            if (Host.Outside != null)
            {
                Host.ReturnFromOutside(Android.App.Result.Canceled, null);
                return "";
            }
            var activity = Host.Current;
            var dialog = activity.Dialogs.LastOrDefault();
            if (dialog != null)
            {
                if (dialog.Cancelable) dialog.Dismiss();
                return "";
            }
            // Only a key-up event is sent; on Android a back press delivers OnKeyDown before
            // OnKeyUp, so an OnKeyDown override never sees back here.
            activity.OnKeyUp(Keycode.Back, new KeyEvent(KeyEventActions.Up, Keycode.Back));
            return "";
        }

        /// <summary>"result ok FILE": the picked file, or the photo the camera writes to its output; "result cancel".</summary>
        static string Result(string[] w)
        {
            if (Host.Outside == null) return "no outside app is open";
            if (w.Length < 2 || w[1] != "ok")
            {
                Host.ReturnFromOutside(Android.App.Result.Canceled, null);
                return "";
            }
            Intent data = null;
            var file = w.Length > 2 ? Path.GetFullPath(w[2]) : null;
            if (Host.Outside.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput) is Android.Net.Uri output)
            {
                if (file != null) File.Copy(file, output.Path, true);
            }
            else if (file != null)
            {
                data = new Intent { Data = Android.Net.Uri.FromFile(new Java.IO.File(file)) };
            }
            Host.ReturnFromOutside(Android.App.Result.Ok, data);
            return "";
        }
    }

    public static class Program
    {
        /// <summary>Usage: Device [--data DIR] [--locale xx] [--tablet] [--landscape]; then commands on standard input.</summary>
        public static void Main(string[] args)
        {
            string data = "device-data";
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data": data = args[++i]; break;
                    case "--locale": Host.Language = args[++i]; break;
                    case "--tablet": Host.Tablet = true; break;
                    case "--landscape": Host.Landscape = true; break;
                }
            }
            var driver = new Driver(data);
            Console.WriteLine("device ready: type screen, click ID [ROW], type ID TEXT, drag ID DX DY, seek ID VALUE, scroll ID, menu ID, nav, back, result ok FILE|cancel, wait MS, quit");
            string line;
            while (!Host.Ended && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                var answer = driver.Execute(line);
                if (!string.IsNullOrEmpty(answer)) Console.WriteLine(answer);
            }
        }
    }
}
