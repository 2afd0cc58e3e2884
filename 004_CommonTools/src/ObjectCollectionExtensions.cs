using Inventor;

namespace CommonTools
{
    public static class ObjectCollectionExtensions
    {
        public static bool Contains(this ObjectCollection collection, object object2)
        {
            // This compares references with ==, not Equals.
            foreach (object item in collection)
            {
                if (item == object2)
                    return true;
            }
            return false;
        }
    }
}
