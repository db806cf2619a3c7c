/*
 * Resets the cursor to position 0 whatever the current position or value, and always reports
 * NoValueReturned with a fixed message.
 */
using System;

namespace TalsaVio.ADF
{
    public class SkipToStart : IActionRule, ICursorMovement
    {
        #region Public Functions

        public CursorMovementResult Execute(String aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            return new CursorMovementResult(0, "Set cursor position to " + 0,
                                            ActionResult.NoValueReturned);
        }
        #endregion
    }
}
