using System;
namespace TalsaVio.ADF
{
    /// <summary>
    /// Represents the ActionRule that allows the skipping of characters ahead in an original barcode data.
    /// </summary>
    public class SkipAhead : IActionRule, ICursorMovement
    {
        #region Public Properties
        readonly int charactersToSkip;

        /// <summary>
        /// The number of characters to skip forward.
        /// </summary>
        public int CharactersToSkip { get { return charactersToSkip; } }

        #endregion

        #region Public Functions
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="charactersToSkip">The number of characters to skip.</param>
        public SkipAhead(int charactersToSkip)
        {
            this.charactersToSkip = charactersToSkip;
        }

        public CursorMovementResult Execute(string aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            int newPosition = (CharactersToSkip + currentCursorPosition);
            try
            {
                if (newPosition > currentValue.Length)
                {
                    return new CursorMovementResult(currentCursorPosition,
                                                    "Could not skip ahead " + CharactersToSkip + ".", ActionResult.Error);
                }
                
                    return new CursorMovementResult(newPosition,
                                                    "Set cursor position to " +
                                                    newPosition, ActionResult.NoValueReturned);
            }
            catch (Exception)
            {
                return new CursorMovementResult(currentCursorPosition,
                                                "Could not skip ahead " + CharactersToSkip + ".", ActionResult.Error);
                
            }
        }
        #endregion
    }
}
