using System.Collections.Generic;

namespace IPropertyGrid.PropertyChain
{
    /// <summary>
    /// The chain of one sheet. Its ID is the iProperty of its first column (cell B1).
    /// </summary>
    public sealed class ChainDefinition
    {
        public ChainDefinition(string sheetName, List<ChainColumn> columns, List<ChainPath> paths)
        {
            SheetName = sheetName;
            Columns = columns;
            Paths = paths;
        }

        public string Id => Columns[0].PropertyName;
        public string SheetName { get; }
        public IReadOnlyList<ChainColumn> Columns { get; }
        public IReadOnlyList<ChainPath> Paths { get; }
    }
}
