using System;
namespace TalsaVio.ADF
{
    /// <summary>
    /// Fired everytime an IActionRule is executed.
    /// </summary>
    public class RuleManagerActionEventArgs : EventArgs
    {
        readonly ActionResult result;
        readonly string method;
        readonly string aimCodeIdentifier;
        readonly string originalData;
        readonly string dataReturned;
        readonly string destinationBuffer;
        readonly string message;

        /// <summary>
        /// Method of action.
        /// </summary>
        public string Method { get { return method; } }

        /// <summary>
        /// The AIM code identifier returned with the value.
        /// </summary>
        public string AimCodeIdentifier { get { return aimCodeIdentifier; } }

        /// <summary>
        /// The original data before modifications occur.
        /// </summary>
        public string OriginalData { get { return originalData; } }

        /// <summary>
        /// The data returned after modifications occur.
        /// </summary>
        public string DataReturned { get { return dataReturned; } }

        /// <summary>
        /// The buffer utilized when complex DataCopy actions are needed.
        /// </summary>
        public string DestinationBuffer { get { return destinationBuffer; } }
        public string Message { get { return message; } }
        public ActionResult Result { get { return result; } }

        public RuleManagerActionEventArgs(String method, String aimIdentifier, String originalData,
                                                 String dataReturned, String destinationBuffer,
                                                 String message, ActionResult result)
        {
            this.result = result;
            this.method = method;
            this.aimCodeIdentifier = aimIdentifier;
            this.originalData = originalData;
            this.dataReturned = dataReturned;
            this.destinationBuffer = destinationBuffer;
            this.message = message;
        }

        public override string ToString()
        {
            return string.Format("{0}, AIM {1}, Data:{2}, Buffer{3}, Message{4} {5}", Method, AimCodeIdentifier,
                                 DataReturned, DestinationBuffer, Message, Result);
        }
    }
}
