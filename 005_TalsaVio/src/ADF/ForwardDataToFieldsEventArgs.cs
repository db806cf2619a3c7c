/*
 * Carries the data for a forward-to-fields event: the value to set, whether it came from a GS1
 * barcode, its AIM code identifier and the GUIDs of the target fields, all fixed at construction
 * and exposed read-only.
 */
using System;
using System.Collections.Generic;
namespace TalsaVio.ADF
{
    /// <summary>
    /// This event is fired when a ForwardToFieldsAction is executed.
    /// </summary>
    public class ForwardDataToFieldsEventArgs : EventArgs
    {
        /// <summary>
        /// Stored by reference rather than copied, so later changes the caller makes to the list
        /// show through FieldGuids.
        /// </summary>
        private readonly List<string> fieldGuids;
        private readonly string valueToSet;
        private readonly bool isGs1Barcode;
        private readonly String aimCodeIdentifier;

        public ForwardDataToFieldsEventArgs(string aimCodeIdentifier, string value, bool isGs1Barcode, List<string> fieldGuids)
        {
            this.aimCodeIdentifier = aimCodeIdentifier;
            this.fieldGuids = fieldGuids;
            valueToSet = value;
            this.isGs1Barcode = isGs1Barcode;
        }

        public List<string> FieldGuids { get { return fieldGuids; } }
        public string Value { get { return valueToSet; } }
        public bool IsGs1Barcode { get { return isGs1Barcode; } }
        public string AimCodeIdentifier { get { return aimCodeIdentifier; } }
    }
}
