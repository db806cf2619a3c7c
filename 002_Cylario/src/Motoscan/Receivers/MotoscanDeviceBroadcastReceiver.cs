/*
 * Carries status notifications (configuration changes, trial and demo state, application updates,
 * errors, messages, debug mode and permissions) through Android broadcasts on one custom action
 * and turns them back into .NET events. The static Invoke methods put an "action" string and its
 * flags into an Intent and send it through the application context. OnReceive reads the same
 * extras and raises the matching event on the receiving instance. Sender and receiver share only
 * the action constant and the extra key names, so a key that differs between the two sides arrives
 * as its default value.
 */
using System;
using Android.Content;
using Android.App;
using Android.Database;
using SQLite;
using NLog;
using TalsaVio;

namespace Motoscan.Receivers
{
    /// <summary>
    /// With Exported = false, broadcasts from other apps do not reach this receiver, and the filter
    /// string must equal IntentAction.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    [IntentFilter(new[] { "velvimex.motoscan.configuration.CHANGE" })]
    internal class MotoscanDeviceBroadcastReceiver : BroadcastReceiver
    {
        // Every Invoke method builds its Intent with this action, and OnReceive ignores any other
        // action, so this value has to match the IntentFilter attribute.
        public static string IntentAction = "velvimex.motoscan.configuration.CHANGE";

        #region event delegates

        public delegate void ApplicationUpdateEventHandler(object sender, ApplicationUpdateEventArgs e);
        public delegate void ConfigurationUpdateEventHandler(object sender, ConfigurationUpdateEventArgs e);
        public delegate void DebugModeEnabledEventHandler(object sender, DebugModeEventArgs e);
        public delegate void MotoscanErrorEventHandler(object sender, MotoscanErrorEventArgs e);
        public delegate void MotoscanMessageEventHandler(object sender, MotoscanMessageEventArgs e);
        public delegate void NotEnoughLicenseEventHandler(object sender, NotEnoughLicenseEventArgs e);
        #endregion

        #region events

        public event ConfigurationUpdateEventHandler ConfigurationUpdate;
        public event ApplicationUpdateEventHandler ApplicationUpdate;
        public event EventHandler TrialLicenseExired;
        public event EventHandler PermissionGranted;
        public event NotEnoughLicenseEventHandler NotEnoughPermissions;
        public event EventHandler RunningInDemoMode;
        public event DebugModeEnabledEventHandler DebugModeEnabled;
        public event MotoscanErrorEventHandler Error;
        public event MotoscanMessageEventHandler Message;

        #endregion events

        #region public voids

        /// <summary>
        ///     Occurs when receiver invokes.
        /// </summary>
        /// <param name="context">Application context.</param>
        /// <param name="intent">Intent.</param>
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == IntentAction)
            {
                // The "action" extra picks the event; a null or unknown value matches no branch
                // and nothing is raised. The values tested are all distinct, so at most one event
                // fires per broadcast.
                var action = intent.GetStringExtra("action");
                // Defaults to false when absent, as for the debugmode, notenoughpermissions and
                // permissionsgranted broadcasts, which never add it.
                bool manualSync = intent.GetBooleanExtra("manualSync", false);
                // Only the trialexpired and runningindemomode branches use this shared instance,
                // but it is built for every broadcast.
                MotoscanEventArgs args = new MotoscanEventArgs { ManualSync = manualSync };
                if (action == "configurationchanged")
                {
                    // Both this branch and the next raise ConfigurationUpdate and differ only in
                    // NewConfigurationAvailable, matching how InvokeConfigurationChanged chooses
                    // between the two action strings.
                    ConfigurationUpdate?.Invoke(this, new ConfigurationUpdateEventArgs { NewConfigurationAvailable = true, ManualSync = manualSync });
                }
                if (action == "nonewconfiguration")
                {
                    ConfigurationUpdate?.Invoke(this, new ConfigurationUpdateEventArgs { NewConfigurationAvailable = false, ManualSync = manualSync });
                }
                if (action == "trialexpired")
                {
                    TrialLicenseExired?.Invoke(this, args);
                }
                // The comparison is case-sensitive, so the capital U must match the string sent by
                // InvokeApplicationUpdate exactly.
                if (action == "applicationUpdate")
                {
                    bool newUpdateAvailible = intent.GetBooleanExtra("newUpdateAvailible", false);
                    bool forceUpdate = intent.GetBooleanExtra("forceUpdate", false);
                    ApplicationUpdate?.Invoke(this, new ApplicationUpdateEventArgs { ForceUpdate = forceUpdate, ManualSync = manualSync, NewUpdateAvailible = newUpdateAvailible });
                }
                if (action == "runningindemomode")
                {
                    RunningInDemoMode?.Invoke(this, args);
                }
                if (action == "error")
                {
                    string errorMessage = "";
                    // GetStringExtra returns null when the extra is missing, so the empty-string
                    // initial value is overwritten and ErrorMessage can be null.
                    errorMessage = intent.GetStringExtra("error");
                    Error?.Invoke(this, new MotoscanErrorEventArgs { ErrorMessage = errorMessage, ManualSync = manualSync });
                }
                if (action == "debugmode")
                {
                    bool enabled = intent.GetBooleanExtra("enabled", false);
                    DebugModeEnabled?.Invoke(this, new DebugModeEventArgs { Enabled = enabled });
                }
                if (action == "message")
                {
                    string messageText = "";
                    messageText = intent.GetStringExtra("message");
                    Message?.Invoke(this, new MotoscanMessageEventArgs { Message = messageText, ManualSync = manualSync });
                }
                if (action == "notenoughpermissions")
                {
                    // The extra key "sync_service" differs from the property name it fills; a
                    // missing key yields false.
                    bool synchronizeService = intent.GetBooleanExtra("sync_service", false);
                    NotEnoughPermissions?.Invoke(this, new NotEnoughLicenseEventArgs { SynchronizeService = synchronizeService });
                }
                if (action == "permissionsgranted")
                {
                    // This broadcast carries no extras, so handlers get EventArgs.Empty.
                    PermissionGranted?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        // For example, changed = false sends "nonewconfiguration", which OnReceive turns into
        // NewConfigurationAvailable = false.
        public static void InvokeConfigurationChanged(bool changed, bool manualSync)
        {
            Intent i = new Intent(IntentAction);
            i.PutExtra("action", changed ? "configurationchanged" : "nonewconfiguration");
            i.PutExtra("manualSync", manualSync);
            // Sending through Application.Context lets callers broadcast without an activity;
            // delivery is asynchronous, so the event fires later, in OnReceive, not before this
            // call returns.
            Application.Context.SendBroadcast(i);
        }

        // syncService defaults to false and travels under the "sync_service" key that OnReceive
        // reads.
        public static void InvokeNotEnoughPermissions(bool syncService = false)
        {
            Intent i = new Intent(IntentAction);
            i.PutExtra("action", "notenoughpermissions");
            i.PutExtra("sync_service", syncService);
            Application.Context.SendBroadcast(i);
        }

        // No manualSync extra is added, and OnReceive reads none for this action.
        public static void InvokePermissionsGranted()
        {
            Intent i = new Intent(IntentAction);
            i.PutExtra("action", "permissionsgranted");
            Application.Context.SendBroadcast(i);
        }

        public static void InvokeRunningInDemoMode(bool manualSync)
        {
            Intent i = new Intent(IntentAction);
            i.PutExtra("action", "runningindemomode");
            i.PutExtra("manualSync", manualSync);
            Application.Context.SendBroadcast(i);
        }

        // No manualSync is sent, since DebugModeEventArgs carries only Enabled.
        public static void InvokeDebugMode(bool enabled)
        {
            Intent i = new Intent(IntentAction);
            i.PutExtra("action", "debugmode");
            i.PutExtra("enabled", enabled);
            Application.Context.SendBroadcast(i);
        }

        public static void InvokeTrialExpired(bool manualSync)
        {
            Intent i = new Intent(IntentAction);
            i.PutExtra("action", "trialexpired");
            i.PutExtra("manualSync", manualSync);
            Application.Context.SendBroadcast(i);
        }

        // errorMessage is passed through unchanged; a null value reaches handlers as a null
        // ErrorMessage.
        public static void InvokeError(bool manualSync, string errorMessage)
        {
            Intent i = new Intent(IntentAction);
            i.PutExtra("action", "error");
            i.PutExtra("manualSync", manualSync);
            i.PutExtra("error", errorMessage);
            Application.Context.SendBroadcast(i);
        }

        // The text travels under the "message" key, which OnReceive reads back into
        // MotoscanMessageEventArgs.Message.
        public static void InvokeMessage(bool manualSync, string message)
        {
            Intent i = new Intent(IntentAction);
            i.PutExtra("action", "message");
            i.PutExtra("manualSync", manualSync);
            i.PutExtra("message", message);
            Application.Context.SendBroadcast(i);
        }

        // All three flags are sent as separate boolean extras, and any one missing on the
        // receiving side would read as false.
        public static void InvokeApplicationUpdate(bool newUpdateAvailible, bool forceUpdate, bool manualSync)
        {
            Intent i = new Intent(IntentAction);
            i.PutExtra("action", "applicationUpdate");
            i.PutExtra("newUpdateAvailible", newUpdateAvailible);
            i.PutExtra("forceUpdate", forceUpdate);
            i.PutExtra("manualSync", manualSync);
            Application.Context.SendBroadcast(i);
        }

        #endregion public voids
    }
}
