using System.Collections.Generic;
namespace TalsaVio.ADF
{
    /// <summary>
    /// Represents the ActionRule that forwards the current barcode's current data to a collection of fields for processing.
    /// </summary>
    public class ForwardCurrentStringToFields : IActionRule
    {
        #region Public Properties
        readonly List<string> fieldGuids;
        readonly bool skipIfDataIsEmpty;

        /// <summary>
        /// A List of field GUIDs that will get sent the modified ACIR value and the ACIR itself.
        /// </summary>
        public List<string> FieldGuids { get { return fieldGuids; } }

        /// <summary>
        /// Whether or not the action will be skipped if the value is empty.
        /// Values are considered empty if the length of the string is zero.
        /// </summary>
        public bool SkipIfDataIsEmpty { get { return skipIfDataIsEmpty; } }
        #endregion

        #region Public Functions

        public ForwardCurrentStringToFields(List<string> fieldGuids, bool skipIfDataIsEmpty)
        {
            this.fieldGuids = fieldGuids;
            this.skipIfDataIsEmpty = skipIfDataIsEmpty;
        }
        #endregion
    }
}
