/*
 * Moves a cursor within barcode data backward by a fixed count. Execute returns the new position
 * on success, or the unchanged position with an Error result when the move would land before the
 * start.
 */
using System;
namespace TalsaVio.ADF
{
    public class SkipBack : IActionRule, ICursorMovement
    {
        #region Public Properties
        readonly int charactersToSkipBack;

        /// <summary>
        /// The number of characters to skip backward.
        /// </summary>
        public int CharactersToSkipBack { get { return charactersToSkipBack; } }

        #endregion

        #region Public Functions

        public SkipBack(int charactersToSkipBack)
        {
            this.charactersToSkipBack = charactersToSkipBack;
        }

        public CursorMovementResult Execute(string aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            // Example: cursor 5 and a skip of 3 give 2, while cursor 2 and a skip of 3 give -1,
            // which the check below rejects.
            int newPosition = (currentCursorPosition - CharactersToSkipBack);
            try
            {
                // Landing exactly on 0 is accepted. Only a result below 0 is refused, and the
                // cursor stays where it was.
                if (newPosition < 0)
                {
                    return new CursorMovementResult(currentCursorPosition,
                                                    "Could not skip back " + CharactersToSkipBack + ".",
                                                    ActionResult.Error);
                }
                
                    // On success the result carries NoValueReturned, because the move yields no
                    // data of its own.
                    return new CursorMovementResult(newPosition,
                                                    "Set cursor position to " +
                                                    newPosition, ActionResult.NoValueReturned);
            }
            catch (Exception)
            {
                return new CursorMovementResult(currentCursorPosition,
                                                "Could not skip back " + CharactersToSkipBack + ".", ActionResult.Error);

            }
        }
        #endregion
    }
}
