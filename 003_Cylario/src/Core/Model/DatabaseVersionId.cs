/*
 * Pairs an immutable version string with a HasValue flag, which defaults to true unless the caller
 * passes false.
 */
namespace Cylario.Core.Model
{
    public class DatabaseVersionId
    {
        public string Id { get; }

        public bool HasValue { get; }

        public DatabaseVersionId(string id, bool hasValue = true)
        {
            Id = id;
            HasValue = hasValue;
        }
    }
}
