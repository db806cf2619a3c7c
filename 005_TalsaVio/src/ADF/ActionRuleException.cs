/*
 * An exception type whose constructors pass a message and an inner exception straight to the base
 * Exception.
 */
using System;

namespace TalsaVio.ADF
{
    public class ActionRuleException : Exception
    {
        public ActionRuleException()
        {
        }
        

        public ActionRuleException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException, so the underlying failure stays
        /// reachable.
        /// </summary>
        public ActionRuleException(string message, Exception inner)
            : base(message, inner)
        {
        }    
    

    }
}
