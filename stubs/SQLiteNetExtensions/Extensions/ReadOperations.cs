// Stand-in for SQLiteNetExtensions.Extensions: the app imports the namespace but calls none of its operations.
namespace SQLiteNetExtensions.Extensions
{
    public static class ReadOperations { }
}
