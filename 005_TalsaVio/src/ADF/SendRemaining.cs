/*
 * Copy rule that copies everything from the cursor to the end of the value. A cursor equal to the
 * length gives an empty string with Success. A cursor beyond the length, a negative cursor or a
 * null value falls into the catch and yields Failed.
 */
namespace TalsaVio.ADF
{
    public class SendRemaining : IActionRule, IDataCopy
    {
        public DataCopyResult Execute(string aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            DataCopyResult dataCopyResult;

            try
            {
                var dataResult = currentValue.Substring(currentCursorPosition);
                dataCopyResult = new DataCopyResult(dataResult, string.Format("The remaining characters from the position of the cursor until the end has been copied, with the value {0}.", dataResult), ActionResult.Success);
            }
            catch
            {
                dataCopyResult = new DataCopyResult("", "The remaining characters from the position of the cursor until the end has not been copied because the data format is not currect.", ActionResult.Failed);
            }

            return dataCopyResult;
        }
    }
}
