/*
 * Modification rule that replaces every ordinal occurrence of one string with another across the
 * whole value, regardless of the cursor. There is no try block, so exceptions from String.Replace,
 * for example for an empty or null FromString, reach the caller.
 */
namespace TalsaVio.ADF
{
    public class ReplaceString : IActionRule, IDataModification
    {
        private readonly string _fromString;

        public string FromString { get { return _fromString; } }
        

        private readonly string _newString;

        public string NewString { get { return _newString; } }

        public ReplaceString(string fromString, string newString)
        {
            _fromString = fromString;
            _newString = newString;
        }

        public DataModificationResult Execute(string aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            return new DataModificationResult(currentValue.Replace(FromString, NewString), string.Format("The action was successfully executed becauser the string  \"{0}\" was replaced with the string \"{1}\".", FromString, NewString), ActionResult.Success);
        }
    }
}
