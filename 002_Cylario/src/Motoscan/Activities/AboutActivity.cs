/*
 * Shows the about screen: a toolbar titled with the app name and an up arrow, two link text views
 * whose URL spans respond to taps and are drawn without underlines, a link that opens the end-user
 * licence dialog and one that shows the licenses dialog. OnCreate wires every view and handler
 * once. The toolbar must be set as the support action bar before SupportActionBar is used, and the
 * up arrow it enables is handled in OnOptionsItemSelected.
 */
using Android.App;
using Android.Content.PM;
using System.Timers;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Widget;
using Cylario.Utilities;
using Android.Views;
using Android.Text.Method;
using Android.Text;
using AndroidX.AppCompat.Widget;
using Motoscan.Fragments;
using AndroidX.Fragment.App;
using Timer = System.Timers.Timer;

namespace Motoscan.Activities
{
    [Activity(Label = "AboutActivity", Exported = false)]
    internal class AboutActivity : AppCompatActivity
    {
        private AndroidX.AppCompat.Widget.Toolbar _supporttoolbar;

        private const int REQUEST_PERMISSION_EXTERNAL_STORAGE = 100;

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread.
        /// </summary>
        Timer TimerReset = new Timer();

        private TextView _titleTextView;

        private int exportPress = 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_about);

            _supporttoolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.viewtoolbar);

            _titleTextView = _supporttoolbar.FindViewById<TextView>(Resource.Id.toolbar_title);
            _titleTextView.Text = Resources.GetString(Resource.String.strAppName);

            SetSupportActionBar(_supporttoolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            TextView linkTextView = FindViewById<TextView>(Resource.Id.textViewLink);
            // LinkMovementMethod makes the URL spans in the text respond to taps; the cast below
            // requires the view's formatted text to be a SpannableString.
            linkTextView.MovementMethod = LinkMovementMethod.Instance;
            UrlSpanNoUnderline.RemoveUnderlines((SpannableString)linkTextView.TextFormatted);

            linkTextView = FindViewById<TextView>(Resource.Id.textViewLink1);
            linkTextView.MovementMethod = LinkMovementMethod.Instance;
            UrlSpanNoUnderline.RemoveUnderlines((SpannableString)linkTextView.TextFormatted);

            // With a 6000 ms interval the timer fires once, six seconds after OnCreate: the
            // handler stops it and sets exportPress back to 0.
            TimerReset.Interval = 6000;
            TimerReset.Enabled = true;
            TimerReset.Elapsed += (sender, e) =>
            {
                TimerReset.Stop();
                exportPress = 0;
            };
            linkTextView.Click += (s, e) =>
            {
            };

            linkTextView = FindViewById<TextView>(Resource.Id.textViewUserDefinedEulaLink);
            linkTextView.Click += (sender, e) =>
            {
                EulaDialog.ShowEula(true, this);
            };

            linkTextView = FindViewById<TextView>(Resource.Id.textViewLicenses);
            linkTextView.Click += (sender, e) =>
            {
                AndroidX.Fragment.App.FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                // Any dialog already shown under this tag is removed in the same transaction, so
                // repeated taps leave one licenses dialog; AddToBackStack lets back undo the
                // transaction.
                AndroidX.Fragment.App.Fragment prev = SupportFragmentManager.FindFragmentByTag("licensesDialogFragment");
                if (prev != null)
                {
                    ft.Remove(prev);
                }
                ft.AddToBackStack(null);
                LicensesFragment fragment = LicensesFragment.NewInstance(showCloseButton: true);
                fragment.Show(ft, "licensesDialogFragment");
            };
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            //handle item selection
            int i = item.ItemId;
            // Android.Resource.Id.Home is the up arrow enabled in OnCreate; routing it to
            // OnBackPressed makes it act like the back key.
            if (i == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
