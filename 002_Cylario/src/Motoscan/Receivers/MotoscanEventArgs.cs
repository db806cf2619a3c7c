/*
 * Event arguments for sync, update, error, message, debug mode and license notices. Only the first
 * five types derive from MotoscanEventArgs and so carry ManualSync. DebugModeEventArgs and
 * NotEnoughLicenseEventArgs derive from EventArgs directly.
 */
using System;

namespace Motoscan.Receivers
{
    /// <summary>
    /// Base of the device broadcast event arguments: whether the user started the synchronization.
    /// </summary>
    public class MotoscanEventArgs : EventArgs
    {
        public bool ManualSync;
    }

    public class ConfigurationUpdateEventArgs : MotoscanEventArgs
    {
        public bool NewConfigurationAvailable;
    }

    public class ApplicationUpdateEventArgs : MotoscanEventArgs
    {
        public bool NewUpdateAvailible;
        public bool ForceUpdate;
    }

    public class MotoscanErrorEventArgs : MotoscanEventArgs
    {
        /// <summary>
        /// The text fields start empty rather than null.
        /// </summary>
        public string ErrorMessage = "";
    }

    public class MotoscanMessageEventArgs : MotoscanEventArgs
    {
        public string Message = "";
    }

    public class DebugModeEventArgs : EventArgs
    {
        public bool Enabled;
    }

    public class NotEnoughLicenseEventArgs : EventArgs
    {
        public bool SynchronizeService;
    }
}
