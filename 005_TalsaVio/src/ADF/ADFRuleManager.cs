/*
 * Runs an ordered list of rules against one scanned value and its AIM identifier. Execute walks
 * the added actions in insertion order. Forward actions raise ForwardData. Cursor movements and
 * data copies share a cursor and a running buffer. Modification rules build up an active list, and
 * the value is recomputed from the original each time that list changes. A copy that fails or
 * returns a value ends the run early. Per-call state lives in fields that Execute resets at its
 * start.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalsaVio.Barcodes.AimSymbology;
namespace TalsaVio.ADF
{
    /// <summary>
    /// The AdfRuleManager class controls the execution of ADF files.
    /// Before ADF rules are executed, the AIMCodeIdentifier criteria must match. Then the rules are executed.
    /// </summary>
    public class ADFRuleManager
    {
        #region Fields

        /// <summary>
        /// The list that Execute iterates. AddAction and ClearActions keep it in step with actions,
        /// which only backs the Actions property.
        /// </summary>
        readonly List<IActionRule> privateActions = new List<IActionRule>();
        private bool enabled;
        /// <summary>
        /// The modification rules currently in effect while Execute runs. It is emptied at the
        /// start of every call, so rules never carry over between scans.
        /// </summary>
        readonly List<IDataModification> dataModificationRules = new List<IDataModification>();
        readonly List<IActionRule> actions = new List<IActionRule>();
        readonly Criteria criteria;
        /// <summary>
        /// Holds the input exactly as passed. Modification rules always restart from it, and failed
        /// copies return it.
        /// </summary>
        private string originalValue;
        private string value;
        /// <summary>
        /// Concatenation of every copy's DataResult during the current call.
        /// </summary>
        private string runningBuffer;
        private string aimCodeIdentifier;
        /// <summary>
        /// Index into value used by cursor movements and copies. It is reset to 0 whenever value is
        /// rebuilt, because positions in the old string no longer apply.
        /// </summary>
        private int cursorPosition;
        #endregion

        #region Public Properties

        public bool Enabled { get { return enabled; } set { enabled = value; } }
        public Criteria Criteria { get { return this.criteria; } }
        /// <summary>
        /// Each read returns a new read-only wrapper over the live list, so actions added later
        /// show through an earlier wrapper.
        /// </summary>
        public ReadOnlyCollection<IActionRule> Actions { get { return new ReadOnlyCollection<IActionRule>(actions); } }
        #endregion

        #region Public Events

        /// <summary>
        /// This event is fired when a rule requests data to be forwarded to a field or fields.
        /// </summary>
        public event EventHandler<ForwardDataToFieldsEventArgs> ForwardData;

        /// <summary>
        /// This event is fired after an IActionRule had been executed.
        /// </summary>
        public event EventHandler<RuleManagerActionEventArgs> ActionExecuted;
        #endregion

        #region Public Functions

        public ADFRuleManager(Criteria criteria)
        {
            this.criteria = criteria;
        }

        /// <summary>
        /// Adds an IActionRule to the collection of actions that will be performed when Execute is called.
        /// The actions are executed in the insertion order.
        /// </summary>
        /// <param name="action">The implementer of the action to add.</param>
        public void AddAction(IActionRule action)
        {
            // Added to both lists, so Execute and the Actions property see the same order.
            privateActions.Add(action);
            actions.Add(action);
        }

        /// <summary>
        /// Clears the currently added actions, giving you a clean starting point.
        /// </summary>
        public void ClearActions()
        {
            privateActions.Clear();
            // Also drops the active modification rules left from the last Execute.
            dataModificationRules.Clear();
            actions.Clear();
        }

        /// <summary>
        /// Compares the aim identifier and value to the criteria.
        /// </summary>
        /// <param name="aimCodeIdentifier"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool CriteriaMatch(string aimCodeIdentifier, string value)
        {
            return Criteria.CriteriaMatch(aimCodeIdentifier, value);
        }

        public bool Gs1Barcode(String aimCodeIdentifier)
        {
            // Throws NullReferenceException when aimCodeIdentifier is null, since Equals is called
            // on it.
            return aimCodeIdentifier.Equals(GS1Barcode.AimCodeIdentifier, StringComparison.InvariantCulture) ||
                   aimCodeIdentifier.Equals(GS1128Barcode.AimCodeIdentifier, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Executes all of the actions currently in the manager possibly returning a value..
        /// </summary>
        /// <remarks>The actions are executed in the order they are added.</remarks>
        /// <returns>The ExecutionResult of the last action executed.</returns>
        public ExecutionResult Execute(String aimCodeIdentifier, String value)
        {
            // Reset all per-call state so nothing from a previous scan leaks into this one.
            this.aimCodeIdentifier = aimCodeIdentifier;
            this.value = value;
            this.originalValue = value;
            this.cursorPosition = 0;
            this.runningBuffer = "";
            dataModificationRules.Clear();

            // Each action is type-tested in this order: forward current, forward original, cursor
            // movement, data copy, then modification or removal. The first match decides how it is
            // handled.
            foreach (var action in privateActions)
            {
                // IActionRules
                var forwardCurrentATextToFieldsAction = action as ForwardCurrentStringToFields;
                if (forwardCurrentATextToFieldsAction != null)
                {
                    // With no subscriber the forward is dropped silently, and the loop still moves
                    // on.
                    if (ForwardData != null)
                        ForwardData(this,
                            new ForwardDataToFieldsEventArgs(this.aimCodeIdentifier, this.value,
                                                             Gs1Barcode(this.aimCodeIdentifier),
                                                             forwardCurrentATextToFieldsAction.FieldGuids));
                    continue;
                }

                // Forwards originalValue even after modification rules have changed value.
                var forwardOriginalDataToFieldsAction = action as ForwardOriginalValueToFields;
                if (forwardOriginalDataToFieldsAction != null)
                {
                    if (ForwardData != null)
                        ForwardData(this,
                            new ForwardDataToFieldsEventArgs(this.aimCodeIdentifier, originalValue,
                                                             Gs1Barcode(this.aimCodeIdentifier),
                                                             forwardOriginalDataToFieldsAction.FieldGuids));
                    continue;
                }

                // ICursorMovements
                if (action is ICursorMovement)
                {
                    // The returned position is used whatever ActionResult says. SkipAhead, for
                    // example, returns the unchanged position on Error, so the run continues.
                    var result = ((ICursorMovement)action).Execute(this.aimCodeIdentifier, this.value, cursorPosition);
                    cursorPosition = result.CursorPosition;
                    // DataReturned is empty because a cursor movement copies nothing.
                    if (ActionExecuted != null)
                        ActionExecuted(this,
                            new RuleManagerActionEventArgs(action.GetType().Name, aimCodeIdentifier, originalValue, "",
                                                           runningBuffer, result.Message, result.ActionResult));
                    continue;
                }

                // IDataCopy
                if (action is IDataCopy)
                {
                    ExecutionResult actionResult;

                    var dataCopy = ((IDataCopy)action).Execute(this.aimCodeIdentifier, this.value, cursorPosition);
                    // Appended before the result is checked, so even a failed copy's data stays in
                    // the buffer.
                    runningBuffer += dataCopy.DataResult;
                    // This switch decides whether the whole run stops here or continues with the
                    // next action.
                    switch (dataCopy.ActionResult)
                    {
                        // Failed, Cancel and Error end the run and return the untouched original
                        // value with that result.
                        case ActionResult.Failed:
                        case ActionResult.Cancel:
                        case ActionResult.Error:

                            if (ActionExecuted != null)
                                ActionExecuted(this,
                                    new RuleManagerActionEventArgs(action.GetType().Name, aimCodeIdentifier,
                                                                   originalValue, dataCopy.DataResult, runningBuffer,
                                                                   dataCopy.Message, dataCopy.ActionResult));

                            actionResult = new ExecutionResult(this.originalValue, dataCopy.ActionResult);
                            break;

                        // Ends the run with the whole buffer. For example, a copy giving "AB" with
                        // a non-stopping result, then one giving "CD" with ValueReturned, returns
                        // "ABCD".
                        case ActionResult.ValueReturned:
                            if (ActionExecuted != null)
                                ActionExecuted(this,
                                    new RuleManagerActionEventArgs(action.GetType().Name, aimCodeIdentifier,
                                                                   originalValue, dataCopy.DataResult, runningBuffer,
                                                                   dataCopy.Message, dataCopy.ActionResult));

                            actionResult = new ExecutionResult(runningBuffer, ActionResult.ValueReturned);
                            break;

                        // Any other result lets the loop continue with the next action.
                        default:
                            if (ActionExecuted != null)
                                ActionExecuted(this,
                                    new RuleManagerActionEventArgs(action.GetType().Name, aimCodeIdentifier,
                                                                   originalValue, dataCopy.DataResult, runningBuffer,
                                                                   dataCopy.Message, dataCopy.ActionResult));
                            continue;
                    }

                    // Reached only from the stopping cases above.
                    return actionResult;
                }
                // IDataModifiers
                if (action is IDataModification || action is IDataModificationRemove)
                {
                    // Removal matches by runtime class name, so every active rule of that class is
                    // dropped.
                    if (action is IDataModificationRemove)
                    {
                        dataModificationRules.RemoveAll(
                            x => x.GetType().Name == ((IDataModificationRemove)action).ClassNameToRemove);
                    }
                    else
                    {
                        dataModificationRules.Add((IDataModification)action);
                    }
                }
                else
                {
                    // Actions matching none of the known kinds are skipped without any event.
                    continue;
                }

                // The value is rebuilt from scratch each time the rule list changes. With active
                // rules A then B, value becomes B(A(original)). Each rule receives the previous
                // rule's output and cursor 0.
                this.value = originalValue;
                foreach (var action1 in dataModificationRules)
                {
                    var result = action1.Execute(this.aimCodeIdentifier, this.value, 0);
                    this.value = result.DataResult;
                    if (ActionExecuted != null)
                        ActionExecuted(this,
                            new RuleManagerActionEventArgs(action1.GetType().Name, aimCodeIdentifier, originalValue,
                                                           result.DataResult, runningBuffer, result.Message,
                                                           result.ActionResult));
                }
                // The cursor resets after the value is rebuilt, so later skips and copies count
                // from the start of the new value.
                cursorPosition = 0;
                continue;
            }
            // Reached when no copy stopped the run. The buffer is returned as NoValueReturned, and
            // it is an empty string if no copy ran.
            return new ExecutionResult(runningBuffer, ActionResult.NoValueReturned);

        }
        #endregion
    }
}
