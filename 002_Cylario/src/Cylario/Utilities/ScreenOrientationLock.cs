/*
 * Pins an activity to its current portrait or landscape orientation and later restores the
 * orientation it had requested before.
 */
using Android.App;
using Android.Content.PM;
using Android.Content.Res;

namespace Cylario.Utilities
{
    class ScreenOrientationLock
    {
        private readonly Activity _activity;
        private ScreenOrientation _currentOrientation;

        public ScreenOrientationLock(Activity activity)
        {
            this._activity = activity;
        }

        public void Lock()
        {
            // Saved only here, so a second Lock before UnLock overwrites it with the locked value;
            // call the two in pairs.
            this._currentOrientation = this._activity.RequestedOrientation;
            this._activity.RequestedOrientation = this._activity.Resources.Configuration.Orientation == Orientation.Portrait
                ? ScreenOrientation.Portrait
                : ScreenOrientation.Landscape;
        }

        public void UnLock()
        {
            this._activity.RequestedOrientation = this._currentOrientation;
        }
    }
}
