/*
 * Copy rule that parses the value into GS1 element strings and copies the data of the first
 * Application Identifier, in priority-list order, that appears in it. Gs1DataExtractor does the
 * parsing and is given the configurable separator for variable-length fields. A match returns
 * Success with either the bare data field or the complete field, depending on
 * IncludeApplicationIdentifier. If no listed identifier is present, an empty copy is returned as
 * Cancel or Success according to CancelIfApplicationIdentifierNotFound. Any exception, including
 * one from a null priority list, returns Failed.
 */
using GS1;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalsaVio.ADF
{
    public class SendGs1 : IActionRule, IDataCopy
    {
        /// <summary>
        /// The ASCII group separator, which GS1 uses to end a variable-length field that is not the
        /// last one.
        /// </summary>
        private const char DefaultVariableLengthSplitter = '\u001D';

        /// <summary>
        /// Order matters here: when several of these identifiers occur in the same value, the
        /// earlier entry wins.
        /// </summary>
        private readonly List<string> _aiCodeIdentifierPriorityList;

        /// <summary>
        /// Gets a list where one or more Application Identifies was added.
        /// </summary>
        public List<string> AiCodeIdentifierPriorityList { get { return _aiCodeIdentifierPriorityList; } }

        /// <summary>
        /// The only mutable setting. It is read on each Execute call, so a change applies from the
        /// next parse on.
        /// </summary>
        private char _variableLengthSplitter;
        /// <summary>
        /// Gets or sets the special character when using variable-length part of a item.
        /// </summary>
        public char VariableLengthSplitter { get { return _variableLengthSplitter; } set { _variableLengthSplitter = value; } }

        private readonly bool _includeApplicationIdentifier;
        /// <summary>
        /// Gets if the Application Identifier should be included on the copy operation.
        /// </summary>
        public bool IncludeApplicationIdentifier { get { return _includeApplicationIdentifier; } }
            
        private readonly bool _cancelIfApplicationIdentifierNotFound;
        /// <summary>
        /// Gets if the process should be cancelled if the Application Identifier not was found.
        /// </summary>
        public bool CancelIfApplicationIdentifierNotFound { get { return _cancelIfApplicationIdentifierNotFound; } }

        public SendGs1(List<string> aiCodeIdentifierPriorityList, bool includeApplicationIdentifier, bool cancelIfApplicationIdentifierNotFound)
        {
            _aiCodeIdentifierPriorityList = aiCodeIdentifierPriorityList;
            _includeApplicationIdentifier = includeApplicationIdentifier;
            _cancelIfApplicationIdentifierNotFound = cancelIfApplicationIdentifierNotFound;
            _variableLengthSplitter = DefaultVariableLengthSplitter;
        }

        public DataCopyResult Execute(string aimCodeIdentifier, string currentValue, int currentCursorPosition)
        {
            Gs1ApplicationIdentifier gs1ApplicationIdentifier = null;
            List<Gs1ApplicationIdentifier> gs1ApplicationIdentifiers;

            DataCopyResult dataCopyResult;

            try
            {
                gs1ApplicationIdentifiers = new Gs1DataExtractor(VariableLengthSplitter).Split(currentValue).ToList();

                // Example: with list ["10", "01"] and a value parsed into items for 01 and 10, the
                // 10 item is copied, because the list order decides and not the order inside the
                // barcode.
                foreach (var applicationIdentifier in AiCodeIdentifierPriorityList)
                {
                    // Identifiers are matched by exact string equality. If one occurs twice, Find
                    // returns the first parsed item.
                    gs1ApplicationIdentifier = gs1ApplicationIdentifiers.Find(ai => ai.ApplicationIdentifier == applicationIdentifier);

                    if (gs1ApplicationIdentifier == null)
                    {
                        continue;
                    }

                    if (IncludeApplicationIdentifier == false)
                    {
                        dataCopyResult = new DataCopyResult(gs1ApplicationIdentifier.DataField, string.Format("The value \"{0}\" was copied using the GS1 action, using the Application Identifier \"{1}\".", gs1ApplicationIdentifier.DataField, applicationIdentifier), ActionResult.Success);
                    }
                    else
                    {
                        dataCopyResult = new DataCopyResult(gs1ApplicationIdentifier.CompleteDataField, string.Format("The value \"{0}\" was copied using the GS1 action, using the Application Identifier \"{1}\".", gs1ApplicationIdentifier.CompleteDataField, applicationIdentifier), ActionResult.Success);
                    }

                    return dataCopyResult;
                }

                // Reached when the list is empty or none of its identifiers occur. The copied data
                // is empty in both outcomes.
                if (CancelIfApplicationIdentifierNotFound)
                {
                    dataCopyResult = new DataCopyResult("", string.Format(@"The value \""{0}\"" could not be copied using the GS1 action because none of the Application Identifierss where found.", currentValue), ActionResult.Cancel);
                }
                else
                {
                    dataCopyResult = new DataCopyResult("", string.Format(@"The value \""{0}\"" could not be copied using the GS1 action because none of the Application Identifierss where found.", currentValue), ActionResult.Success);
                }
            }
            catch (Exception)
            {
                dataCopyResult = new DataCopyResult("", string.Format("The value could not be copied using the GS1 action."), ActionResult.Failed);
            }

            return dataCopyResult;
        }
    }
}
