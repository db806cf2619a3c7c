/*
 * Modification rule that cuts characters out of the value at fixed positions, whatever the cursor
 * is. Any exception during removal returns the original value, still marked Success.
 */
using System;

namespace TalsaVio.ADF
{
    public class RemoveCharacters : IActionRule, IDataModification
    {
        private readonly int _fromPosition;

        public int FromPosition { get { return _fromPosition; } }

        private readonly int _toPosition;

        public int ToPosition { get { return _toPosition; } }

        public RemoveCharacters(int fromPosition, int toPosition)
        {
            _fromPosition = fromPosition;
            _toPosition = toPosition;
        }

        public DataModificationResult Execute(string aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            string dataModification = "";

            try
            {
                // String.Remove takes a start index and a count, so ToPosition is the number of
                // characters removed. Example: "ABCDEF" with 1 and 2 gives "ADEF".
                dataModification = currentValue.Remove(FromPosition, ToPosition);
            }
            catch (Exception)
            {
                // A start or count that is negative or runs past the end of the value ends up here
                // instead of propagating.
                return new DataModificationResult(currentValue, string.Format("Some character in the position of {0} through position {1} couldn't be removed.", FromPosition, ToPosition), ActionResult.Success);
            }

            return new DataModificationResult(dataModification, string.Format("Some character in the position of {0} through position {1} was removed.", FromPosition, ToPosition), ActionResult.Success);
        }
    }
}
