/*
 * Copy rule that copies a fixed number of characters starting at the cursor, without moving the
 * cursor. If fewer characters remain than requested, or the cursor is out of range, Substring
 * throws and an empty Failed result is returned.
 */
using System;

namespace TalsaVio.ADF
{
    public class SendNext : IActionRule, IDataCopy
    {
        private readonly int _countToSend;

        public int CountToSend { get { return _countToSend; } }

        public SendNext(int countToSend)
        {
            // The count passes through Convert.ToChar, so a negative value or one above 65535
            // throws OverflowException in the constructor.
            _countToSend = Convert.ToChar(countToSend);
        }

        public DataCopyResult Execute(string aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            try
            {
                return new DataCopyResult(currentValue.Substring(currentCursorPosition, CountToSend), string.Format("The action was successfully executed becauser the number of characters {0} was sent to the copy list.", CountToSend), ActionResult.Success);
            }
            catch (Exception)
            {
                return new DataCopyResult("", string.Format("The number of characters \"{0}\" could not be added to the copy list.", CountToSend), ActionResult.Failed);
            }
        }
    }
}
