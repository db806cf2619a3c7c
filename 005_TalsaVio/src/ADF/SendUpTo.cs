/*
 * Copies the part of a data item that runs from the cursor through the first later match of a
 * configured marker string. The match is returned as a Success DataCopyResult, and a failed match
 * as an empty Failed one.
 */
using System;

namespace TalsaVio.ADF
{
    public class SendUpTo : IActionRule, IDataCopy
    {
        private readonly string _sendUpToString;

        public string SendUpToString { get { return _sendUpToString; } }

        public SendUpTo(string sendUpToString)
        {
            _sendUpToString = sendUpToString;
        }

        public DataCopyResult Execute(string aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            try
            {
                // The ordinal search starts at the cursor, so matches before it are ignored.
                var indexOf = currentValue.IndexOf(SendUpToString, currentCursorPosition, StringComparison.Ordinal);

                if (indexOf == -1)
                {
                    // The catch below turns this into a Failed result, as it does any other
                    // exception, such as a null value or an out-of-range cursor.
                    throw new ActionRuleException(string.Format("The string \"{0}\" could not be found in the data item from the cursor on.", SendUpToString));
                }

                // The marker itself is included: for "ab;cd;", cursor 3 and marker ";", indexOf is
                // 5 and the length is 5-3+1=3, giving "cd;".
                return new DataCopyResult(currentValue.Substring(currentCursorPosition, indexOf - currentCursorPosition + SendUpToString.Length), string.Format("The string \"{0}\" was sent to the copy list.", SendUpToString), ActionResult.Success);
            }
            catch (Exception)
            {
                return new DataCopyResult("", string.Format("The string \"{0}\" could not be sent to the copy list, since the data item did not have the string from the cursor on.", SendUpToString), ActionResult.Failed);
            }
        }
    }
}
