/*
 * Marker rule without Execute that exposes the class name of RemoveAllSpaces through
 * ClassNameToRemove.
 */
namespace TalsaVio.ADF
{
    public class StopRemoveAllSpaces : IActionRule, IDataModificationRemove
    {
        public string ClassNameToRemove { get { return typeof(RemoveAllSpaces).Name; } }
    }
}
