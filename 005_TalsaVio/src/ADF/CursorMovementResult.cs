/*
 * Immutable outcome of a cursor movement rule, holding the new cursor position, a readable message
 * and an ActionResult. MovePast and MoveTo return one even when their marker is not found.
 */
namespace TalsaVio.ADF
{
    public class CursorMovementResult
    {
        private readonly int _cursorPosition;

        public int CursorPosition { get { return _cursorPosition; } }

        private readonly ActionResult _actionResult;

        public ActionResult ActionResult { get { return _actionResult; } }

        private readonly string _message;

        public string Message { get { return _message; } }

        public CursorMovementResult(int cursorPosition, string message, ActionResult actionResult)
        {
            _cursorPosition = cursorPosition;
            _message = message;
            _actionResult = actionResult;
        }
    }
}
