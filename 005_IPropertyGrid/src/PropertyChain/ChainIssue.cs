namespace IPropertyGrid.PropertyChain
{
    /// <summary>
    /// One problem found while reading a chain sheet; row and column count from 1 as in the spreadsheet.
    /// </summary>
    public sealed class ChainIssue
    {
        public ChainIssue(ChainIssueKind kind, string sheetName, int row, int column, string message)
        {
            Kind = kind;
            SheetName = sheetName;
            Row = row;
            Column = column;
            Message = message;
        }

        public ChainIssueKind Kind { get; }
        public string SheetName { get; }
        public int Row { get; }
        public int Column { get; }
        public string Message { get; }

        public override string ToString() => $"{SheetName} ({Row}, {Column}): {Message}";
    }
}
