/*
 * The severity of a message center entry, from None up to Error.
 */
namespace Cylario.Repositories
{
    public enum MessageLevel
    {
        None,
        Information,
        Warning,
        Error
    }
}
