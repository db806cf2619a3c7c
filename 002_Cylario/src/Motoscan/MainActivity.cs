/*
 * On first creation the activity adds the main fragment; a recreated activity gets it back from
 * saved state. Until the EULA is accepted, a preference listener waits for the acceptance key;
 * once it is accepted, the identification screen may open. Opening that screen stops the
 * application's logout timer, and only an OK result starts it again; a later LogOut event opens
 * the screen anew. The message badge is refreshed on every resume and on each message broadcast
 * that arrives while the activity is resumed.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using Cylario.Activities;
using Cylario.BroadcastReceivers;
using Cylario.Services;
using Cylario.Utilities;
using Motoscan.Activities;

namespace Motoscan
{
    /// <summary>
    /// The launcher: hosts MainFragment, shows the EULA until it is accepted, then asks for the identification
    /// when the lookup database enables it (at start and after the logout timer) and leads to the message
    /// center (navigation icon with the message count) and the about screen.
    /// </summary>
    [Activity(Label = "Cylario", MainLauncher = true, Exported = true)]
    internal class MainActivity : AppCompatActivity, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        /// <summary>
        /// Registered only between OnResume and OnPause.
        /// </summary>
        private readonly MessageCenterBroadcastReceiver _messageCenterBroadcastReceiver = new MessageCenterBroadcastReceiver();
        /// <summary>
        /// Serves as the toolbar's navigation icon and shows the message count.
        /// </summary>
        private BadgeDrawerArrowDrawable _badge;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.main_toolbar);
            toolbar.Title = GetString(Resource.String.strAppName);
            SetSupportActionBar(toolbar);

            _badge = new BadgeDrawerArrowDrawable(this);
            toolbar.NavigationIcon = _badge;
            toolbar.NavigationClick += (sender, e) => StartActivity(typeof(ActivityMessageCenter));
            // The update is posted to the UI thread because it changes a view.
            _messageCenterBroadcastReceiver.MessageChanged += (sender, e) => RunOnUiThread(UpdateBadge);

            // A recreated activity gets the fragment back from saved state; replacing it again
            // would reset it.
            if (savedInstanceState == null)
            {
                SupportFragmentManager.BeginTransaction()
                    .Replace(Resource.Id.main_fragment_container, MainFragment.NewInstance())
                    .Commit();
            }

            // Application-level event. OnDestroy removes the handler, so a destroyed activity no
            // longer reacts to logouts.
            MotoscanApplication.MotoscanInstance.LogOut += OnLogOut;

            if (EulaDialog.HasAcceptedEula(this))
            {
                // a recreated activity (saved state) keeps the identification it had
                if (savedInstanceState == null)
                    OnEulaAccepted();
            }
            else
            {
                // The preference listener is registered only while the EULA is not yet accepted.
                AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(this).RegisterOnSharedPreferenceChangeListener(this);
                EulaDialog.ShowEula(false, this);
            }
        }

        /// <summary>The EULA dialog stores its acceptance in the preferences; the identification comes after it.</summary>
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            // Ignores other keys, and also this key while the stored state is still not accepted.
            if (key != "accepted_eula" || !EulaDialog.HasAcceptedEula(this))
            {
                return;
            }
            // Removing the listener first means later preference writes cannot open the
            // identification screen again.
            sharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
            OnEulaAccepted();
        }

        private void OnEulaAccepted()
        {
            if (MotoscanApplication.MotoscanInstance.LookupDatabase.GetSysSettings().EnableIdentificationScreen)
            {
                ShowIdentificationScreen();
            }
        }

        private void OnLogOut(object sender, EventArgs e)
        {
            // The LogOut event may arrive off the UI thread, so starting the activity is posted to
            // it.
            RunOnUiThread(ShowIdentificationScreen);
        }

        private void ShowIdentificationScreen()
        {
            // The timer stays stopped while the identification screen is open. OnActivityResult
            // restarts it only on OK, so a cancelled identification leaves it stopped.
            MotoscanApplication.MotoscanInstance.StopLogoutTimer();
            StartActivityForResult(new Intent(this, typeof(ActivityIdentificationScreen)), ActivityIdentificationScreen.RequestCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == ActivityIdentificationScreen.RequestCode && resultCode == Result.Ok)
            {
                MotoscanApplication.MotoscanInstance.StartLogoutTimer();
            }
        }

        public override void OnUserInteraction()
        {
            MotoscanApplication.MotoscanInstance.ResetLogoutTimer();
        }

        private void UpdateBadge()
        {
            // Reads the count through a new MessageCenter over the application's repository on
            // each call.
            var count = new MessageCenter(this, MotoscanApplication.MotoscanInstance.MessageCenterRepository).BadgeCount;
            // With 0 messages the badge is disabled.
            _badge.SetEnabled(count > 0);
            _badge.setText(count.ToString());
        }

        protected override void OnResume()
        {
            base.OnResume();
            RegisterReceiver(_messageCenterBroadcastReceiver, new IntentFilter(MessageCenterBroadcastReceiver.IntentAction));
            // Catches up on changes made while the receiver was unregistered.
            UpdateBadge();
        }

        protected override void OnPause()
        {
            base.OnPause();
            UnregisterReceiver(_messageCenterBroadcastReceiver);
        }

        protected override void OnDestroy()
        {
            MotoscanApplication.MotoscanInstance.LogOut -= OnLogOut;
            // Also covers the case where the activity ends before the EULA was ever accepted.
            AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(this).UnregisterOnSharedPreferenceChangeListener(this);
            base.OnDestroy();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.main_menu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_message_center)
            {
                StartActivity(typeof(ActivityMessageCenter));
                return true;
            }
            if (item.ItemId == Resource.Id.action_about)
            {
                StartActivity(typeof(AboutActivity));
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
