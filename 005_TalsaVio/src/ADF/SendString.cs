/*
 * Copy rule that adds a fixed configured string to the copy list, always with Success and without
 * reading the value or cursor. A null string is passed through unchanged as the data.
 */
namespace TalsaVio.ADF
{
    public class SendString : IActionRule, IDataCopy
    {
        private readonly string _stringToSend;

        public string StringToSend { get { return _stringToSend; } }

        public SendString(string stringToSend)
        {
            this._stringToSend = stringToSend;
        }

        public DataCopyResult Execute(string aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            return new DataCopyResult(StringToSend, string.Format("The action was successfully executed becauser the string \"{0}\" was added to the copy list.", StringToSend), ActionResult.Success);
        }
    }
}
