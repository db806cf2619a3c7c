/*
 * Holds a returned string and an ActionResult as one immutable pair. Both values are set only in
 * the constructor and read through getters.
 */
namespace TalsaVio.ADF
{
    public class ExecutionResult
    {
        private readonly string _returnData;
        private readonly ActionResult _result;

        public string ReturnData
        {
            get { return _returnData; }
        }

        public ActionResult ActionResult
        {
            get { return _result; }
        }

        /// <summary>
        /// The constructor stores returnData without checking for null.
        /// </summary>
        public ExecutionResult(string returnData, ActionResult result)
        {
            _returnData = returnData;
            _result = result;
        }
    }
}
