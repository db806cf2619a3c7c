// Stand-in for Android's activity manager and window manager: the running activities, open dialogs and shown messages of the process.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// What the device shows: the activity stack (last on top), open dialogs, toast and snackbar messages, and the
    /// intents for other apps (camera, store) that wait for the device to answer.
    /// </summary>
    public static class ActivityStack
    {
        private static readonly List<Activity> Stack = new();
        private static readonly List<Dialog> OpenDialogs = new();
        private static readonly List<string> Shown = new();
        private static readonly List<ExternalRequest> Requests = new();

        public static Activity[] Activities { get { lock (Stack) return Stack.ToArray(); } }
        public static Activity Top { get { lock (Stack) return Stack.LastOrDefault(); } }
        public static Dialog[] Dialogs { get { lock (Stack) return OpenDialogs.ToArray(); } }
        public static string[] Messages { get { lock (Stack) return Shown.ToArray(); } }
        public static ExternalRequest[] ExternalRequests { get { lock (Stack) return Requests.ToArray(); } }

        internal static void AddDialog(Dialog dialog) { lock (Stack) OpenDialogs.Add(dialog); }
        internal static void RemoveDialog(Dialog dialog) { lock (Stack) OpenDialogs.Remove(dialog); }
        internal static void AddMessage(string text) { lock (Stack) Shown.Add(text); }

        /// <summary>Creates the activity the intent names on the main thread: the top one pauses, the new one is created and resumed.</summary>
        internal static void Start(Intent intent, Activity caller, AndroidX.Fragment.App.Fragment fragment, int requestCode) =>
            Looper.MainLooper.Run(() =>
            {
                if (intent.ComponentType == null)
                {
                    lock (Stack) Requests.Add(new ExternalRequest(caller, fragment, intent, requestCode));
                    return;
                }
                var activity = (Activity)Activator.CreateInstance(intent.ComponentType, true);
                activity.Intent = intent;
                activity.Caller = caller;
                activity.CallerFragment = fragment;
                activity.RequestCode = requestCode;
                var previous = Top;
                if (previous != null && previous.Resumed) previous.PerformPause();
                lock (Stack) Stack.Add(activity);
                activity.PerformCreate();
                if (!activity.IsFinishing && Top == activity) activity.PerformResume();
            });

        /// <summary>Takes the activity off the stack; its result goes to the caller, the new top resumes.</summary>
        internal static void Finish(Activity activity) =>
            Looper.MainLooper.Run(() =>
            {
                if (activity.IsFinishing) return;
                activity.IsFinishing = true;
                var wasTop = Top == activity;
                if (activity.Resumed) activity.PerformPause();
                lock (Stack)
                {
                    Stack.Remove(activity);
                    OpenDialogs.RemoveAll(d => d.Context == activity);
                }
                if (activity.RequestCode >= 0)
                    DeliverResult(activity.Caller, activity.CallerFragment, activity.RequestCode, activity.ResultCode, activity.ResultData);
                var top = Top;
                if (wasTop && top != null && !top.Resumed) top.PerformResume();
                activity.PerformDestroy();
            });

        /// <summary>The other app's answer to a request (e.g. the picture a camera intent took).</summary>
        public static void Answer(ExternalRequest request, Result resultCode, Intent data) =>
            Looper.MainLooper.Run(() =>
            {
                lock (Stack) Requests.Remove(request);
                if (request.RequestCode >= 0)
                    DeliverResult(request.Caller, request.Fragment, request.RequestCode, resultCode, data);
            });

        private static void DeliverResult(Activity caller, AndroidX.Fragment.App.Fragment fragment, int requestCode, Result resultCode, Intent data)
        {
            if (fragment != null) fragment.PerformActivityResult(requestCode, resultCode, data);
            else if (caller != null && !caller.IsFinishing) caller.PerformActivityResult(requestCode, resultCode, data);
        }
    }

    /// <summary>An intent no activity of the app answers, started by an activity or fragment (request code -1 without result).</summary>
    public sealed class ExternalRequest
    {
        internal ExternalRequest(Activity caller, AndroidX.Fragment.App.Fragment fragment, Intent intent, int requestCode)
        {
            Caller = caller; Fragment = fragment; Intent = intent; RequestCode = requestCode;
        }

        public Activity Caller { get; }
        public AndroidX.Fragment.App.Fragment Fragment { get; }
        public Intent Intent { get; }
        public int RequestCode { get; }
    }
}
