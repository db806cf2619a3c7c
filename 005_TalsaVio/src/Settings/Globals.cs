namespace TalsaVio.Settings
{
    public static class Globals
    {
        /// <summary>
        /// Root folder of the device's internal storage.
        /// </summary>
        public const string INTERNAL_STORAGE_ROOT = "\\";
    }
}
