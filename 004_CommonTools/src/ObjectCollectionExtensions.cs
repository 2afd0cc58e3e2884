/*
 * Searches an Inventor object collection linearly; == on object compares references, so only the
 * same instance counts as contained.
 */
using Inventor;

namespace CommonTools
{
    public static class ObjectCollectionExtensions
    {
        public static bool Contains(this ObjectCollection collection, object value)
        {
            foreach (object item in collection)
            {
                if (item == value)
                    return true;
            }
            return false;
        }
    }
}
