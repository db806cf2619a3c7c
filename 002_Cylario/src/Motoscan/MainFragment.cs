/*
 * Builds the main menu screen. On view creation it inflates the layout, fills a RecyclerView
 * adapter with each menu setting from the shared settings manager whose Show flag is set, and
 * wires swipe-to-refresh to a forced data synchronization. Tapping an item either shows an
 * information dialog, when the application information reports an update that is both available
 * and forced, or starts the registration activity for that item's menu GUID. A one-second timer
 * suppresses further taps after a launch. OnDestroyView removes the same shown items from the
 * adapter and detaches the list before clearing its references.
 */
using Android.Content;
using Android.Views;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Motoscan.Adapters;
using TalsaVio.Settings;
using TalsaVio.Settings.Menu;
using NLog;
using System;
using System.Collections.Generic;
using AndroidX.SwipeRefreshLayout.Widget;
using Motoscan.Dialogs;
using Fragment = AndroidX.Fragment.App.Fragment;
using Timer = System.Timers.Timer;

namespace Motoscan
{
    /// <summary>
    /// Fragment to manage main screen. It's initiated in the main activity when the app starts.
    /// </summary>
    internal class MainFragment : Fragment
    {
        private static readonly Logger Logger = LogManager.GetLogger("MainFragment");
        /// <summary>
        /// Request code passed to StartActivityForResult, so the registration result comes back
        /// tagged with 1.
        /// </summary>
        public static int REGISTRATION_FRAGMENT = 1;
        private RecyclerView _recyclerView;
        private RecyclerView.LayoutManager _recyclerViewlayoutManager;
        private View _view;
        private SettingsManager _settingManager;
        private MainMenuItemRecyclerViewAdapter _menuItemsAdapter;
        private Timer timerPreventOpenMoreMenues;
        public const int UpdateDialogId = 8764;
        private const int NagScreenDialogId = 5567;
        private SwipeRefreshLayout _refresher;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public static MainFragment NewInstance()
        {
            return new MainFragment {Arguments = new Bundle()};
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Logger.Debug("Main fragment created");
            _view = inflater.Inflate(Resource.Layout.motoscan_mainmenu, container, false);

            // Any failure during setup is only logged at debug level, and the inflated view is
            // still returned, possibly with the list not wired.
            try
            {
                //Settings of the application
                _settingManager = MotoscanApplication.MotoscanInstance.SettingManager;

                //Main screen menu items
                _recyclerView = _view.FindViewById<RecyclerView>(Resource.Id.motoscan_mainmenu_recyclerview);
                _recyclerView.HasFixedSize = true;
                _recyclerView.AddItemDecoration(new MainMenuItemDecoration(Activity));

                // Setup the Refresher
                _refresher = _view.FindViewById<SwipeRefreshLayout>(Resource.Id.mainmenu_swipe_refresher);
                _refresher.SetColorSchemeColors(Resources.GetIntArray(Resource.Array.swiperefresh_colors));
                _refresher.Refresh += HandleRefresh;

                //Handle menu selected to start new process
                _menuItemsAdapter = new MainMenuItemRecyclerViewAdapter();
                // The handler reads the timer field at click time, so it is already set even
                // though the timer is created below.
                _menuItemsAdapter.ItemClick += (sender, i) =>
                {
                    //if version is invalid cancel operations
                    if (MotoscanApplication.MotoscanInstance.ApplicationInformation.UpdateAvailable &&
                        MotoscanApplication.MotoscanInstance.ApplicationInformation.ForceUpdate)
                    {
                        var df = MotoscanDialogFragment.NewInformationInstance(UpdateDialogId,
                            GetString(Resource.String.motoscan_updatedialog_title),
                            GetString(Resource.String.motoscan_updatedialog_message_forceupdate), "");

                        var ft = Activity.SupportFragmentManager.BeginTransaction();
                        // A dialog already shown under the "dialogview" tag is removed in the same
                        // transaction, so repeated taps replace it instead of stacking copies.
                        var fragments = Activity.SupportFragmentManager.FindFragmentByTag("dialogview");
                        if (fragments != null)
                        {
                            ft.Remove(fragments);
                        }

                        // Putting the transaction on the back stack lets Back dismiss the dialog.
                        ft.AddToBackStack(null);
                        df.Show(ft, "dialogview");
                    }
                    else
                    {
                        //Open new activity
                        if (!timerPreventOpenMoreMenues.Enabled)
                        {       // Prevent Open More than 1 Menu
                            timerPreventOpenMoreMenues.Enabled = true;

                            // i is the clicked position in the adapter, and its setting supplies
                            // the GUID sent in the MenuGuid extra.
                            IMenuSetting settings = _menuItemsAdapter.GetMenuSetting(i);
                            Intent intent = new Intent(Context, typeof(Activities.RegistrationActivity));
                            intent.PutExtra(Activities.RegistrationActivity.MenuGuid, settings.MenuGuid);
                            StartActivityForResult(intent, REGISTRATION_FRAGMENT);
                        }
                    }
                };

                timerPreventOpenMoreMenues = new Timer(1000);
                timerPreventOpenMoreMenues.Elapsed += (s, e) =>
                {
                    // Turning Enabled off inside Elapsed makes the timer fire once per launch
                    // instead of repeating.
                    timerPreventOpenMoreMenues.Enabled = false;
                };
                foreach (IMenuSetting settings in _settingManager.MenuSettings)
                {
                    // Only settings with Show set are listed, so adapter positions index that
                    // shown subset.
                    if (settings.Show) _menuItemsAdapter.Add(settings);
                }

                LinearLayoutManager manager = new LinearLayoutManager(Activity);
                _recyclerView.SetLayoutManager(manager);
                _recyclerView.SetAdapter(_menuItemsAdapter);
            }
            catch (Exception e)
            {
                Logger.Debug(e);
            }

            return _view;
        }

        public override void OnDestroyView()
        {
            foreach (IMenuSetting settings in _settingManager.MenuSettings)
            {
                // Mirrors the adding loop so the adapter drops exactly the items it was given.
                if (settings.Show) _menuItemsAdapter.Remove(settings);
            }

            base.OnDestroyView();
            _recyclerView.SetLayoutManager(null);
            _recyclerView.SetAdapter(null);
            _recyclerViewlayoutManager = null;
            _recyclerView = null;
            _menuItemsAdapter = null;
            _view = null;
        }

        private void HandleRefresh(object sender, EventArgs e)
        {
            Logger.Info("User forced data synchronization");

            MotoscanApplication.MotoscanInstance.Service.DataSynchronization.ForceDataSynchronization(true, false);
            // The spinner is cleared as soon as ForceDataSynchronization returns.
            _refresher.Refreshing = false;
        }
    }
}
