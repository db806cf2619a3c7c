/*
 * Turns horizontal flings into LeftSwipe or RightSwipe events. The thresholds default to 120
 * distance, 100 vertical drift and 200 velocity unless the three-argument constructor sets them.
 * OnFling drops flings that drift too far vertically and raises one event for a horizontal move
 * that is both long and fast enough.
 */
using Android.Runtime;
using Android.Util;
using Android.Views;
using System;

namespace Cylario.Utilities
{
    class SwipeGestureListener : GestureDetector.SimpleOnGestureListener
    {
        private int _swipeMinDistance = 120;
        private int _swipeMaxOffPath = 100;
        private int _swipeThresholdVelocity = 200;
       
        public SwipeGestureListener(int minDistance,int maxOffPath,int thresHoldVelocity)
        {
            _swipeMinDistance = minDistance;
            _swipeMaxOffPath = maxOffPath;
            _swipeThresholdVelocity = thresHoldVelocity;
        }

        public SwipeGestureListener()
        {
        }

        public event EventHandler LeftSwipe;
        public event EventHandler RightSwipe;

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            try
            {
                var diffAbs = System.Math.Abs(e1.GetY() - e2.GetY());
                // diff is start X minus end X, so a positive value means the finger moved left:
                // going from x=500 to x=300 gives 200, which is above 120, and with velocityX of
                // -800 this raises LeftSwipe.
                var diff = e1.GetX() - e2.GetX();

                if (diffAbs > _swipeMaxOffPath)
                {
                    return false;
                }
                if (diff > _swipeMinDistance && System.Math.Abs(velocityX) > _swipeThresholdVelocity)
                {
                    LeftSwipe?.Invoke(this, EventArgs.Empty);
                }
                else if (-diff > _swipeMinDistance && System.Math.Abs(velocityX) > _swipeThresholdVelocity)
                {
                    RightSwipe?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (System.Exception)
            {
                Log.Error("SwipeGestureDetector", "Error on gestures");
                return false;
            }

            // Even after an event is raised, the base result is returned rather than true.
            return base.OnFling(e1, e2, velocityX, velocityY);
        }

        public override bool OnDown(MotionEvent e)
        {
            return base.OnDown(e);
        }
    }
}
