/*
 * Immutable outcome of a copy rule, holding the text to copy, a readable message and an
 * ActionResult. In the send rules here, every Failed or Cancel result carries an empty string as
 * its data.
 */
namespace TalsaVio.ADF
{
    public class DataCopyResult
    {
        private readonly string _dataResult;

        public string DataResult { get { return _dataResult; } }

        private readonly ActionResult _actionResult;

        public ActionResult ActionResult { get { return _actionResult; } }

        private readonly string _message;

        public string Message { get { return _message; } }

        public DataCopyResult(string dataResult, string message, ActionResult actionResult)
        {
            _dataResult = dataResult;
            _message = message;
            _actionResult = actionResult;
        }
    }
}
