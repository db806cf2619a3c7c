/*
 * Marker rule without Execute that exposes the class name of ReplaceString through
 * ClassNameToRemove.
 */
namespace TalsaVio.ADF
{
    public class StopReplaceString : IActionRule, IDataModificationRemove
    {
        public string ClassNameToRemove { get { return typeof(ReplaceString).Name; } }
    }
}
