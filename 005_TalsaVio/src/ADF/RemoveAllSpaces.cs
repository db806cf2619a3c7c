/*
 * Modification rule that deletes every space character from the whole value and ignores the
 * cursor. Tabs and other whitespace are kept.
 */
namespace TalsaVio.ADF
{
    public class RemoveAllSpaces : IActionRule, IDataModification
    {
        public DataModificationResult Execute(string aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            return new DataModificationResult(currentValue.Replace(" ", ""), "All spaces was removed.", ActionResult.Success);
        }
    }
}
