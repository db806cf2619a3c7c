/*
 * The kind of account the app runs under: demo, trial or licensed.
 */
namespace Cylario.Preferences
{
    public enum AccountType
    {
        Demo,
        Trial,
        Licensed
    }
}
