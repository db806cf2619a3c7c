/*
 * Marker rule without Execute that exposes the class name of RemoveCharacters through
 * ClassNameToRemove.
 */
namespace TalsaVio.ADF
{
    public class StopRemoveCharacters : IActionRule, IDataModificationRemove
    {
        public string ClassNameToRemove { get { return typeof(RemoveCharacters).Name; } }
    }
}
