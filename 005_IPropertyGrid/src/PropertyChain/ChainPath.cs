using System.Collections.Generic;

namespace IPropertyGrid.PropertyChain
{
    /// <summary>
    /// One row of a chain: a value per column, null where the row ends before that column.
    /// </summary>
    public sealed class ChainPath
    {
        public ChainPath(string[] values)
        {
            Values = values;
        }

        public IReadOnlyList<string> Values { get; }
    }
}
