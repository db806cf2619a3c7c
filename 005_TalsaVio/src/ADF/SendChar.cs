/*
 * Copy rule that adds one fixed character to the copy list and ignores the value and cursor.
 */
using System;

namespace TalsaVio.ADF
{
    public class SendChar : IActionRule, IDataCopy
    {
        private readonly char _charToSend;

        public char CharToSend { get { return _charToSend; } }

        public SendChar(char charToSend)
        {
            // Convert.ToChar on a char returns the same character, so the field simply holds the
            // constructor argument.
            _charToSend = Convert.ToChar(charToSend);
        }

        public DataCopyResult Execute(string aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            try
            {
                // A char always converts to a string exactly one character long, whatever the
                // value or cursor.
                var dataResult = CharToSend.ToString();
                return new DataCopyResult(dataResult, string.Format("The action was successfully executed becauser the character \"{0}\" was added to the copy list.", CharToSend), ActionResult.Success);
            }
            catch (Exception)
            {
                return new DataCopyResult("", string.Format("The character \"{0}\" could not be added to the copy list.", CharToSend), ActionResult.Failed);
            }
        }
    }
}
