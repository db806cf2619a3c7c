/*
 * Hands out view ids: from API 17 through View.GenerateViewId, and below that from a shared atomic
 * counter.
 */
using Java.Util.Concurrent.Atomic;
using Android.OS;
using Android.Views;

namespace Cylario.Utilities
{
    class ViewIdGenerator
    {
        private static readonly AtomicInteger NextGeneratedId = new AtomicInteger(1);

        public static int GenerateUniqueViewId()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.JellyBeanMr1)
            {
                // Generate a unique id for lower API levels.
                int mask = (1 << 24) - 1;
                // Compare-and-set retries if another thread moved the counter first. Ids wrap from
                // 16777215, the largest 24-bit value, back to 1, so zero is never returned.
                while (true)
                {
                    var result = NextGeneratedId.Get();
                    int newValue = result + 1;
                    if (newValue > mask) 
                        newValue = 1;  // Roll over to 1, not 0.

                    if (NextGeneratedId.CompareAndSet(result, newValue))
                        return result;
                }
            }

            return View.GenerateViewId();
        }
    }
}
