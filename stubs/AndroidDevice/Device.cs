// Stand-in for the Android device: runs the app on a main thread, takes a person's commands and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

namespace AndroidDevice
{
    /// <summary>
    /// The device: starts the app's [Application] class and its MainLauncher activity in a data folder, runs each
    /// command (tap, type, enter, scan, camera, menu, button, refresh, back) on the main thread and gives the screen
    /// once the app has settled. The Android stand-in is process-wide, so one device runs at a time.
    /// </summary>
    public sealed class Device : IDisposable
    {
        private const string ImageCapture = "android.media.action.IMAGE_CAPTURE";
        private const string ExtraOutput = "output";
        private static readonly TimeSpan SettleTimeout = TimeSpan.FromSeconds(15);
        private static Thread _mainThread;
        private static Exception _crash;
        private static Device _running;
        private static int _hostBusy;

        private Application _app;
        private HashSet<ExternalRequest> _staleRequests = new();
        private int _firstMessage;

        /// <summary>The app's assembly (Cylario), where the [Application] class and the launcher activity are.</summary>
        public static Assembly App { get; } = Assembly.Load("Cylario");

        /// <summary>Starts the app with DATADIR as its data folder (its files dir is also the home and documents folder, as on Android); gives the first screen.</summary>
        public string Start(string dataDir)
        {
            _running?.Dispose();
            _running = this;
            StartMainThread();
            Application.DataDirectory = dataDir;
            _staleRequests = ActivityStack.ExternalRequests.ToHashSet();
            _firstMessage = ActivityStack.Messages.Length;
            _hostBusy = BusyThreads();
            OnMain(() =>
            {
                var type = App.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
                _app = (Application)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
                _app.OnCreate();
                var launcher = App.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                _app.StartActivity(new Intent(_app, launcher).SetAction("android.intent.action.MAIN").AddCategory("android.intent.category.LAUNCHER"));
            });
            return Screen();
        }

        /// <summary>Runs one command line and gives the screen after it (an "error:" line first when the command could not be done).</summary>
        public string Run(string command)
        {
            var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return Screen();
            if (words[0] == "quit")
            {
                Dispose();
                return Screen();
            }
            _firstMessage = ActivityStack.Messages.Length;
            string error = null;
            try
            {
                OnMain(() => Execute(words[0], words.Length > 1 ? words[1] : null, words.Length > 2 ? words[2] : null));
            }
            catch (DeviceException e)
            {
                error = "error: " + e.Message + Environment.NewLine;
            }
            return error + Screen();
        }

        /// <summary>What the screen shows once the main thread and the app's background work have settled.</summary>
        public string Screen()
        {
            Settle();
            return OnMain(Render);
        }

        /// <summary>The visible view with that id name: in the top activity's open dialogs first, then in its content.</summary>
        public View Find(string id, int index = 0) => OnMain(() => FindView(id, index));

        private View FindView(string id, int index = 0)
        {
            var resId = Id(id);
            return Visible().Where(v => v.Id == resId).Skip(index).FirstOrDefault()
                ?? throw new DeviceException("no visible view " + id + (index > 0 ? " #" + index : ""));
        }

        /// <summary>Closes the app: open dialogs are dismissed and the activities finish, top first; the main thread ends.</summary>
        public void Dispose()
        {
            if (_running != this) return;
            _running = null;
            OnMain(() =>
            {
                foreach (var d in ActivityStack.Dialogs) d.Dismiss();
                foreach (var a in ActivityStack.Activities.Reverse()) a.Finish();
            });
            Settle();
            Looper.MainLooper.Quit();
            _mainThread.Join();
            _mainThread = null;
        }

        private void Execute(string command, string arg, string rest)
        {
            var top = ActivityStack.Top;
            if (top == null && command != "scan") throw new DeviceException("the app is closed");
            if (command is not ("scan" or "camera")) top.OnUserInteraction();
            switch (command)
            {
                case "tap" when arg != null:
                    var pos = 0;
                    if (rest != null && !int.TryParse(rest, out pos)) throw new DeviceException("no position " + rest);
                    if (rest != null && FindView(arg) is RecyclerView list)
                        (list.GetChildAt(pos) ?? throw new DeviceException(arg + " has no item " + pos)).PerformClick();
                    else FindView(arg, pos).PerformClick();
                    break;
                case "type" when arg != null:
                    var field = FindView(arg) as TextView ?? throw new DeviceException(arg + " takes no text");
                    field.RequestFocus();
                    field.Text = rest ?? "";
                    break;
                case "enter" when arg != null:
                    var view = FindView(arg);
                    view.RequestFocus();
                    view.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Enter));
                    break;
                case "scan" when arg != null:
                    Scan(arg, rest);
                    break;
                case "camera" when arg != null:
                    Camera(arg + (rest == null ? "" : " " + rest));
                    break;
                case "menu" when arg == "home":
                    var toolbar = Visible().OfType<Toolbar>().FirstOrDefault();
                    if (toolbar != null) toolbar.NavigationButton.PerformClick();
                    else top.OnOptionsItemSelected(new Menu().Add(0, Android.Resource.Id.Home, 0, top.Title));
                    break;
                case "menu" when arg != null:
                    top.OnOptionsItemSelected(top.OptionsMenu?.FindItem(Id(arg)) ?? throw new DeviceException("no menu item " + arg));
                    break;
                case "button" when arg is "positive" or "negative" or "neutral":
                    var which = (int)Enum.Parse<DialogButtonType>(arg, true);
                    var button = (Dialogs().LastOrDefault() as AlertDialog)?.GetButton(which) ?? throw new DeviceException("no " + arg + " button");
                    button.PerformClick();
                    break;
                case "refresh" when arg != null:
                    (FindView(arg) as SwipeRefreshLayout ?? throw new DeviceException(arg + " is no swipe-to-refresh view")).PerformRefresh();
                    break;
                case "back":
                    var dialog = Dialogs().LastOrDefault();
                    if (dialog != null) dialog.OnBackPressed();
                    else top.OnBackPressed();
                    break;
                default:
                    throw new DeviceException("unknown command: " + string.Join(" ", new[] { command, arg, rest }.Where(w => w != null)));
            }
        }

        /// <summary>
        /// A scan as Datalogic's Intent Wedge broadcasts it (the action, category and extras DatalogicBroadcastReceiver
        /// reads); '|' stands for the GS1 group separator. The symbology defaults to CODE128 (GS1-128 for GS1 data).
        /// </summary>
        private void Scan(string data, string symbology)
        {
            data = data.Replace('|', (char)29);
            var intent = new Intent("com.datalogic.decodewedge.decode_action").AddCategory("com.datalogic.decodewedge.decode_category");
            intent.PutExtra("com.datalogic.decode.intentwedge.barcode_string", data);
            intent.PutExtra("com.datalogic.decode.intentwedge.barcode_type", symbology ?? (data.Contains((char)29) ? "GS1-128" : "CODE128"));
            _app.SendBroadcast(intent);
        }

        /// <summary>The camera app's answer to the pending image capture: the picture copied to its EXTRA_OUTPUT, result OK.</summary>
        private void Camera(string file)
        {
            if (!File.Exists(file)) throw new DeviceException("no file " + file);
            var request = ActivityStack.ExternalRequests.LastOrDefault(r => r.Intent.Action == ImageCapture && !_staleRequests.Contains(r))
                ?? throw new DeviceException("no camera request");
            var output = request.Intent.Extras.Get(ExtraOutput)?.ToString() ?? throw new DeviceException("the camera request has no output");
            var path = output.StartsWith("file:") ? new Uri(output).LocalPath : output;
            if (!System.IO.Path.IsPathRooted(path)) throw new DeviceException("cannot write the picture to " + output);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            File.Copy(file, path, true);
            ActivityStack.Answer(request, Result.Ok, null);
        }

        private int Id(string name)
        {
            var id = name == "home" ? Android.Resource.Id.Home : _app.Resources.GetIdentifier(name, "id", null);
            return id != 0 ? id : throw new DeviceException("no id " + name);
        }

        private string Name(int id)
        {
            if (id == 0) return null;
            try { return _app.Resources.GetResourceEntryName(id); }
            catch (Exception) { return null; }
        }

        /// <summary>The top activity's open dialogs (and those of no activity), last shown last.</summary>
        private static Dialog[] Dialogs() =>
            ActivityStack.Dialogs.Where(d => d.IsShowing && (d.Context == ActivityStack.Top || d.Context is not Activity)).ToArray();

        /// <summary>The visible views: the open dialogs' content (top first), then the activity's content.</summary>
        private static IEnumerable<View> Visible()
        {
            var roots = Dialogs().Reverse().Select(d => d.ContentView).Append(ActivityStack.Top?.FindViewById(Android.Resource.Id.Content));
            return roots.Where(r => r != null).SelectMany(Tree);
        }

        private static IEnumerable<View> Tree(View view)
        {
            if (view.Visibility != ViewStates.Visible) yield break;
            yield return view;
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    foreach (var child in Tree(group.GetChildAt(i))) yield return child;
        }

        private string Render()
        {
            var screen = new StringBuilder();
            var top = ActivityStack.Top;
            var crash = Interlocked.Exchange(ref _crash, null);
            if (crash != null) screen.AppendLine("crash: " + crash.GetType().Name + ": " + crash.Message);
            if (top == null) return screen.AppendLine("(app closed)").ToString();
            screen.AppendLine("activity: " + top.GetType().Name + " \"" + top.Title + "\"");
            Views(top.FindViewById(Android.Resource.Id.Content), screen);
            foreach (var dialog in Dialogs())
            {
                var alert = dialog as AlertDialog;
                screen.AppendLine("dialog: " + Quote(alert?.Title));
                if (!string.IsNullOrEmpty(alert?.Message)) screen.AppendLine("  message: " + Quote(alert.Message));
                if (dialog.ContentView != null) Views(dialog.ContentView, screen);
                foreach (var which in new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral })
                    if (alert?.GetButton((int)which) is { } b) screen.AppendLine("  button " + which.ToString().ToLowerInvariant() + ": " + Quote(b.Text));
            }
            var messages = ActivityStack.Messages;
            if (messages.Length > _firstMessage) screen.AppendLine("message: " + Quote(messages[^1]));
            return screen.ToString();
        }

        /// <summary>One line per visible view that has an id name or shows something, indented under the ones printed; list items by position.</summary>
        private void Views(View view, StringBuilder screen, int indent = 1)
        {
            if (view.Visibility != ViewStates.Visible) return;
            var name = Name(view.Id);
            var shows = Shows(view);
            var printed = name != "android:content" && (name != null || shows != null);
            if (printed)
                screen.Append(' ', indent * 2).AppendLine((name ?? view.GetType().Name) + (shows == null ? "" : ": " + shows) + (view.Enabled ? "" : " (disabled)"));
            if (printed) indent++;
            if (view is not ViewGroup group) return;
            for (var i = 0; i < group.ChildCount; i++)
            {
                if (view is RecyclerView) screen.Append(' ', indent * 2).AppendLine("[" + i + "]");
                Views(group.GetChildAt(i), screen, view is RecyclerView ? indent + 1 : indent);
            }
        }

        /// <summary>What a view shows: text, hint, checked state, picture (and the text it draws), list size, refreshing.</summary>
        private static string Shows(View view)
        {
            var parts = new List<string>();
            switch (view)
            {
                case EditText edit:
                    parts.Add("edit " + Quote(edit.Text));
                    if (!string.IsNullOrEmpty(edit.Hint)) parts.Add("hint " + Quote(edit.Hint));
                    break;
                case TextView text:
                    if (text is Button) parts.Add("button");
                    if (text.Text.Length > 0 || text is Button) parts.Add(Quote(text.Text));
                    else if (!string.IsNullOrEmpty(text.Hint)) parts.Add("hint " + Quote(text.Hint));
                    break;
                case ImageView image:
                    parts.Add(image.Drawable == null ? "no image" : "image " + image.Drawable + Drawn(image.Drawable));
                    break;
                case Toolbar toolbar:
                    parts.Add("toolbar " + Quote(toolbar.Title));
                    if (toolbar.NavigationIcon != null) parts.Add("navigation " + toolbar.NavigationIcon.GetType().Name + Drawn(toolbar.NavigationIcon));
                    break;
                case RecyclerView list:
                    parts.Add("list of " + list.ChildCount);
                    break;
                case SwipeRefreshLayout refresher when refresher.Refreshing:
                    parts.Add("refreshing");
                    break;
                case ProgressBar:
                    parts.Add("progress");
                    break;
                case WebView web:
                    parts.Add("web " + Quote(Regex.Replace(web.Data ?? "", "<[^>]*>", " ")));
                    break;
            }
            if (view.GetType().GetProperty("Checked")?.GetValue(view) is bool isChecked) parts.Add(isChecked ? "checked" : "not checked");
            return parts.Count == 0 ? null : string.Join(" ", parts);
        }

        /// <summary>The text an app drawable draws (e.g. a badge count), drawn on a bitmap of its size.</summary>
        private static string Drawn(Drawable drawable)
        {
            if (drawable.GetType().GetMethod(nameof(Drawable.Draw)).DeclaringType.Assembly == typeof(Drawable).Assembly) return "";
            var size = Math.Max(drawable.IntrinsicHeight, 24);
            if (drawable.Bounds.Width() <= 0) drawable.SetBounds(0, 0, size, size);
            var canvas = new Canvas(Bitmap.CreateBitmap(size, size, Bitmap.Config.Argb8888));
            drawable.Draw(canvas);
            return canvas.Texts.Count == 0 ? "" : " draws " + string.Join(" ", canvas.Texts.Select(Quote));
        }

        private static string Quote(string text)
        {
            text = Regex.Replace((text ?? "").Trim(), @"\s+", " ");
            return "\"" + (text.Length > 100 ? text.Substring(0, 97) + "..." : text) + "\"";
        }

        /// <summary>The app's main thread: a main looper that keeps running when app code throws (the crash is shown on the next screen).</summary>
        private static void StartMainThread()
        {
            if (_mainThread != null) return;
            using var ready = new ManualResetEventSlim();
            _mainThread = new Thread(() =>
            {
                Looper.PrepareMainLooper();
                ready.Set();
                while (true)
                {
                    try { Looper.Loop(); return; }
                    catch (Exception e) { _crash = e; }
                }
            }) { IsBackground = true, Name = "main" };
            _mainThread.Start();
            ready.Wait();
        }

        private static void OnMain(Action action) => OnMain(() => { action(); return 0; });

        /// <summary>Runs the work on the main thread and waits for it; an app exception is a crash, a device error is thrown.</summary>
        private static T OnMain<T>(Func<T> work)
        {
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            new Handler(Looper.MainLooper).Post(() =>
            {
                try { result = work(); }
                catch (DeviceException e) { error = e; }
                catch (Exception e) { _crash = e is TargetInvocationException { InnerException: { } inner } ? inner : e; }
                finally { done.Set(); }
            });
            done.Wait();
            if (error != null) ExceptionDispatchInfo.Throw(error);
            return result;
        }

        /// <summary>The thread-pool threads at work, the caller's own left out.</summary>
        private static int BusyThreads()
        {
            ThreadPool.GetMaxThreads(out var max, out _);
            ThreadPool.GetAvailableThreads(out var free, out _);
            return max - free - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
        }

        /// <summary>
        /// Waits until the main thread's queue has run and the thread pool (the app's tasks and timers' work) has been
        /// quiet for a moment, at most SettleTimeout. Pool threads the host held before the app started (a test
        /// runner's) are not the app's work.
        /// </summary>
        private static void Settle()
        {
            var deadline = DateTime.UtcNow + SettleTimeout;
            long completed = -1;
            while (DateTime.UtcNow < deadline)
            {
                OnMain(() => { });
                if (BusyThreads() <= _hostBusy && ThreadPool.PendingWorkItemCount == 0 && ThreadPool.CompletedWorkItemCount == completed) return;
                completed = ThreadPool.CompletedWorkItemCount;
                Thread.Sleep(50);
            }
        }
    }

    /// <summary>A command the device cannot carry out (no such view, no dialog, ...).</summary>
    public sealed class DeviceException : Exception
    {
        public DeviceException(string message) : base(message) { }
    }
}
