/*
 * Shows the open source licenses in a dialog, rendering an HTML raw resource in a WebView.
 * DisplayLicensesFragment removes any dialog already shown under the same tag before showing a new
 * one. OnCreateDialog builds the dialog around an inflated layout and adds a close button only
 * when the arguments ask for it. It then queues LoadLicenses on a thread-pool thread, which reads
 * the resource into a string and posts it back to the UI thread to swap the progress bar for the
 * WebView.
 */
using System;
using System.Text;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;
using Java.IO;

namespace Motoscan.Fragments
{
    internal class LicensesFragment : DialogFragment
    {
        /// <summary>
        /// Tag under which the dialog is shown; DisplayLicensesFragment uses it to find and remove
        /// an earlier instance.
        /// </summary>
        private static string FRAGMENT_TAG = "velvimex.motoscan.LicensesFragment";
        /// <summary>
        /// Arguments-bundle key for the close-button flag; a fragment without arguments reads it as
        /// false.
        /// </summary>
        private static string KEY_SHOW_CLOSE_BUTTON = "keyShowCloseButton";
        /// <summary>
        /// Both views are set in OnCreateDialog and later touched by LoadLicenses on the UI thread,
        /// so they must be assigned before the background load finishes.
        /// </summary>
        private WebView _webView;
        private ProgressBar _indeterminateProgress;

        public static LicensesFragment NewInstance()
        {
            return new LicensesFragment();
        }

        /// <summary>
        /// Keeps the flag in Arguments rather than a field, because Android restores the arguments
        /// bundle when it recreates the fragment.
        /// </summary>
        public static LicensesFragment NewInstance(bool showCloseButton)
        {
            LicensesFragment fragment = new LicensesFragment();
            Bundle args = new Bundle();
            args.PutBoolean(KEY_SHOW_CLOSE_BUTTON, showCloseButton);
            fragment.Arguments = args;
            return fragment;
        }

        /// <summary>
        /// Removing the old instance and showing the new one share one transaction, so at most one
        /// dialog with FRAGMENT_TAG is left. AddToBackStack(null) lets Back dismiss it.
        /// </summary>
        public static void DisplayLicensesFragment(FragmentManager fm)
        {
            FragmentTransaction ft = fm.BeginTransaction();
            Fragment prev = fm.FindFragmentByTag(FRAGMENT_TAG);
            if (prev is not null)
            {
                ft.Remove(prev);
            }

            ft.AddToBackStack(null);
            LicensesFragment frag = LicensesFragment.NewInstance();
            frag.Show(ft, FRAGMENT_TAG);
        }

        /// <summary>
        /// Same steps as the overload above, passing the close-button flag on to the new instance.
        /// </summary>
        public static void DisplayLicensesFragment(FragmentManager fm, bool showCloseButton)
        {
            FragmentTransaction ft = fm.BeginTransaction();
            Fragment prev = fm.FindFragmentByTag(FRAGMENT_TAG);
            if (prev is not null)
            {
                ft.Remove(prev);
            }

            ft.AddToBackStack(null);
            LicensesFragment frag = LicensesFragment.NewInstance(showCloseButton);
            frag.Show(ft, FRAGMENT_TAG);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Queues the same background load that OnCreateDialog also queues.
            ThreadPool.QueueUserWorkItem(o => LoadLicenses());

            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnDestroy()
        {

            base.OnDestroy();
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            View view = LayoutInflater.From(Activity).Inflate(Resource.Layout.dialog_licences, null);
            _webView = view.FindViewById<WebView>(Resource.Id.licences_webview);
            _indeterminateProgress = view.FindViewById<ProgressBar>(Resource.Id.progressbar_indeterminate);

            // Stays false when the fragment was made by the parameterless NewInstance, which sets
            // no Arguments.
            bool showCloseButton = false;
            Bundle args = Arguments;
            if (args is not null)
            {
                showCloseButton = args.GetBoolean(KEY_SHOW_CLOSE_BUTTON);
            }
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(Activity);
            builder.SetTitle("Open Source licenses");
            builder.SetView(view);
            if (showCloseButton)
            {
                // The close button only dismisses; it passes no result back.
                builder.SetNegativeButton(GetString(Resource.String.button_close), ((dialog, wich) =>
                {
                    (dialog as IDialogInterface).Dismiss();
                }));
            }
            Android.App.AlertDialog dlg = builder.Create();
            // Queued after FindViewById, so the worker's UI callback can reference both views.
            ThreadPool.QueueUserWorkItem(o => LoadLicenses());

            return dlg;
        }

        private void LoadLicenses()
        {
            // Uses the application context, so the resource can be opened even when Activity is
            // null.
            System.IO.Stream input = Android.App.Application.Context.Resources.OpenRawResource(Resource.Raw.licences);
            BufferedReader reader = new BufferedReader(new InputStreamReader(input));
            StringBuilder sb = new StringBuilder();
            // If reading throws an IOException it is swallowed and the views stay as the layout
            // defined them.
            try
            {
                string line;
                while ((line = reader.ReadLine()) is not null)
                {
                    // AppendLine restores the line breaks that ReadLine strips.
                    sb.AppendLine(line);
                }
                reader.Close();
                // Activity is null once the fragment has been detached; the text read so far is
                // then dropped and no UI update is posted.
                if (Activity is not null)
                {
                    // Views may only be changed on the UI thread, and this method runs on a pool
                    // thread.
                    Activity.RunOnUiThread(() =>
                    {
                        _indeterminateProgress.Visibility = ViewStates.Invisible;
                        _webView.Visibility = ViewStates.Visible;
                        // Loads the collected text as UTF-8 HTML with no base URL, so relative
                        // links in it have nothing to resolve against.
                        _webView.LoadDataWithBaseURL(null, sb.ToString(), "text/html", "utf-8", null);
                    });
                }
            }
            catch (System.IO.IOException)
            {
            }
        }
    }
}
