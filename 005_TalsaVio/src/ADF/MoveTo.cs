/*
 * Rule that places the cursor on the first character of the first ordinal occurrence of a marker
 * at or after the current position, where MovePast lands just after it. If the marker is missing,
 * the cursor stays and the result is Success. An exception, such as a cursor past the end of the
 * value, keeps the cursor and reports Failed.
 */
using System;

namespace TalsaVio.ADF
{
    public class MoveTo : IActionRule, ICursorMovement
    {
        private readonly string _moveToString;

        public string MoveToString { get { return _moveToString; } }

        public MoveTo(string moveToString)
        {
            _moveToString = moveToString;
        }

        public CursorMovementResult Execute(string aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            CursorMovementResult cursorMovementResult;

            try
            {
                var indexOf = currentValue.Substring(currentCursorPosition).IndexOf(MoveToString, StringComparison.Ordinal);

                if (indexOf == -1)
                {
                    cursorMovementResult = new CursorMovementResult(currentCursorPosition, string.Format("The value \"{0}\" could not be found using the MoveTo action.", MoveToString), ActionResult.Success);
                }
                else
                {
                    // The index is relative to the cursor. Example: value "XYZ-1", cursor 1,
                    // marker "-" searches "YZ-1", finds index 2 and sets position 3.
                    cursorMovementResult = new CursorMovementResult(currentCursorPosition + indexOf, string.Format("The cursor was moved to the pointer \"{0}\".", MoveToString), ActionResult.Success);
                }
            }
            catch (Exception)
            {
                cursorMovementResult = new CursorMovementResult(currentCursorPosition, string.Format("The value \"{0}\" could not be found using the MoveTo action.", MoveToString), ActionResult.Failed);
            }

            return cursorMovementResult;
        }
    }
}
