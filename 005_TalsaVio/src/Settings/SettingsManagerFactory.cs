/*
 * Builds a SettingsManager for a device OS by attaching the matching general-settings object and
 * recording the OS; any OS without a case here gets null instead of a manager.
 */
using TalsaVio.Settings.General;

namespace TalsaVio.Settings
{
    

    public class SettingsManagerFactory
    {
        // Responsible for managing all settings regarding the handheld device
        public static SettingsManager GetSettingsManager(SettingsManager.DeviceOs deviceOs)
        {
            var settingsManager = new SettingsManager();
            switch (deviceOs)
            {
                case SettingsManager.DeviceOs.WindowsMobile:
                    settingsManager.GeneralSetting = new GeneralWindowsMobileSetting();
                    settingsManager.OperatingSystem = deviceOs;
                    break;
                case SettingsManager.DeviceOs.Android:
                    settingsManager.GeneralSetting = new GeneralAndroidSetting();
                    settingsManager.OperatingSystem = deviceOs;
                    break;
                // Ios returns null, the same as an unlisted value, so callers must check the
                // result for null before using it.
                case SettingsManager.DeviceOs.Ios:
                    return null;
                default:
                    return null;

            }
           

            // Reached only for WindowsMobile or Android, with both GeneralSetting and
            // OperatingSystem already set.
            return settingsManager;
        }
    }
}
