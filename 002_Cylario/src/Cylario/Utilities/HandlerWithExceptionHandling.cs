/*
 * Dispatches messages on a given looper and discards any exception a message's handling throws, so
 * it doesn't propagate out of the dispatch.
 */
using System;
using Android.OS;

namespace Cylario.Utilities
{
    class HandlerWithExceptionHandling : Handler
    {
        public HandlerWithExceptionHandling(Looper looper) : base(looper)
        {
        }

        public override void DispatchMessage(Message msg)
        {
            try
            {
                base.DispatchMessage(msg);
            }
            catch (Exception)
            {
            }
        }
    }
}
