/*
 * Rule that moves the cursor to just after the first ordinal occurrence of a marker string at or
 * after the current position. If the marker is absent, the cursor stays where it was and the
 * result is still Success. An exception, such as a cursor beyond the value's length or a null
 * value or marker, keeps the cursor and reports Failed.
 */
using System;

namespace TalsaVio.ADF
{
    public class MovePast : IActionRule, ICursorMovement
    {
        private readonly string _movePastString;

        public string MovePastString { get { return _movePastString; } }

        public MovePast(string movePastString)
        {
            _movePastString = movePastString;
        }

        public CursorMovementResult Execute(string aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            CursorMovementResult cursorMovementResult;

            try
            {
                // Only the tail from the cursor is searched, so the index found is relative to the
                // cursor and has to be added back to get an absolute position.
                var dataToCompare = currentValue.Substring(currentCursorPosition);
                var indexOf = dataToCompare.IndexOf(MovePastString, StringComparison.Ordinal);

                if (indexOf == -1)
                {
                    cursorMovementResult = new CursorMovementResult(currentCursorPosition, string.Format("The value \"{0}\" could not be found using the MovePast action.", MovePastString), ActionResult.Success);
                }
                else if (indexOf + MovePastString.Length > dataToCompare.Length)
                {
                    cursorMovementResult = new CursorMovementResult(currentCursorPosition, string.Format("The value \"{0}\" could not be found using the MovePast action.", MovePastString), ActionResult.Success);
                }
                else
                {
                    // Example: value "AB|CD", cursor 0, marker "|" gives index 2 and new position
                    // 0 + 2 + 1 = 3, which points at C.
                    cursorMovementResult = new CursorMovementResult(currentCursorPosition + indexOf + MovePastString.Length, string.Format("The cursor was moved past the pointer \"{0}\".", MovePastString), ActionResult.Success);
                }
            }
            catch (Exception)
            {
                cursorMovementResult = new CursorMovementResult(currentCursorPosition, string.Format("The value \"{0}\" could not be found using the MovePast action.", MovePastString), ActionResult.Failed);
            }

            return cursorMovementResult;
        }
    }
}
