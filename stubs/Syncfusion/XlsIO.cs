// Stand-in for Syncfusion.XlsIO: the members XlsxIO calls, handing the work on to ClosedXML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion { Excel2016 }

    [Flags]
    public enum ExcelExportDataTableOptions { None = 0, ColumnNames = 1 }

    public class ExcelEngine : IDisposable
    {
        public IApplication Excel { get; } = new IApplication();
        /// <summary>
        /// Dispose frees nothing here, so each workbook is released only by its Close. In
        /// Syncfusion, disposing the engine also releases its workbooks.
        /// </summary>
        public void Dispose() { }
    }

    public class IApplication
    {
        public ExcelVersion DefaultVersion { get; set; }
        public IWorkbooks Workbooks { get; } = new IWorkbooks();
    }

    public class IWorkbooks
    {
        /// <summary>
        /// Only xlsx-format streams open here, since ClosedXML reads that format alone. Syncfusion
        /// XlsIO also opens binary .xls workbooks.
        /// </summary>
        public IWorkbook Open(Stream stream) => new IWorkbook(new XLWorkbook(stream));

        public IWorkbook Create(int sheets)
        {
            var workbook = new XLWorkbook();
            for (int i = 1; i <= sheets; i++)
                workbook.Worksheets.Add("Sheet" + i);
            return new IWorkbook(workbook);
        }
    }

    public class IWorkbook
    {
        private readonly XLWorkbook _workbook;
        public IWorkbook(XLWorkbook workbook) { _workbook = workbook; }
        /// <summary>
        /// Each call wraps the same ClosedXML workbook in a new object, so sheets from separate
        /// calls share one workbook.
        /// </summary>
        public IWorksheets Worksheets => new IWorksheets(_workbook);
        public void SaveAs(string path) => _workbook.SaveAs(path);
        public void Close() => _workbook.Dispose();
    }

    public class IWorksheets : IEnumerable<IWorksheet>
    {
        private readonly XLWorkbook _workbook;
        public IWorksheets(XLWorkbook workbook) { _workbook = workbook; }
        /// <summary>Zero-based, as the caller counts.</summary>
        public IWorksheet this[int index] => new IWorksheet(_workbook.Worksheet(index + 1));
        public IWorksheet this[string name] => new IWorksheet(_workbook.Worksheet(name));
        public IEnumerator<IWorksheet> GetEnumerator() => _workbook.Worksheets.Select(ws => new IWorksheet(ws)).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class IWorksheet
    {
        private readonly IXLWorksheet _sheet;
        public IWorksheet(IXLWorksheet sheet) { _sheet = sheet; }
        public string Name => _sheet.Name;

        /// <summary>From the first to the last used cell; a single empty cell A1 on an empty sheet.</summary>
        public IRange UsedRange
        {
            get
            {
                var used = _sheet.RangeUsed();
                return used == null
                    ? new IRange(_sheet, 1, 1, 1, 1)
                    : new IRange(_sheet, used.FirstRow().RowNumber(), used.FirstColumn().ColumnNumber(), used.LastRow().RowNumber(), used.LastColumn().ColumnNumber());
            }
        }

        /// <summary>The whole sheet, indexed by 1-based row and column.</summary>
        public IRange Range => new IRange(_sheet, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber);

        /// <summary>
        /// Text columns; with ColumnNames the range's first row names them. Empty cells are DBNull.
        /// </summary>
        public DataTable ExportDataTable(IRange range, ExcelExportDataTableOptions options)
        {
            var dt = new DataTable(Name);
            bool names = options.HasFlag(ExcelExportDataTableOptions.ColumnNames);
            for (int col = range.Column; col <= range.LastColumn; col++)
            {
                var name = names ? range[range.Row, col].Text : "";
                if (string.IsNullOrEmpty(name) || dt.Columns.Contains(name))
                    name = "Column" + (col - range.Column + 1);
                dt.Columns.Add(name, typeof(string));
            }
            for (int row = names ? range.Row + 1 : range.Row; row <= range.LastRow; row++)
            {
                var dr = dt.NewRow();
                for (int col = range.Column; col <= range.LastColumn; col++)
                {
                    var text = range[row, col].Text;
                    if (text.Length > 0)
                        dr[col - range.Column] = text;
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        public void ImportDataTable(DataTable dt, bool importColumnNames, int firstRow, int firstColumn)
        {
            int row = firstRow;
            if (importColumnNames)
            {
                for (int col = 0; col < dt.Columns.Count; col++)
                    _sheet.Cell(row, firstColumn + col).Value = dt.Columns[col].ColumnName;
                row++;
            }
            foreach (DataRow dr in dt.Rows)
            {
                for (int col = 0; col < dt.Columns.Count; col++)
                    _sheet.Cell(row, firstColumn + col).Value = dr[col] is DBNull ? Blank.Value : XLCellValue.FromObject(dr[col]);
                row++;
            }
        }
    }

    public class IRange
    {
        private readonly IXLWorksheet _sheet;

        public IRange(IXLWorksheet sheet, int row, int column, int lastRow, int lastColumn)
        {
            _sheet = sheet;
            Row = row;
            Column = column;
            LastRow = lastRow;
            LastColumn = lastColumn;
        }

        public int Row { get; }
        public int Column { get; }
        public int LastRow { get; }
        public int LastColumn { get; }

        public IRange this[int row, int column] => new IRange(_sheet, row, column, row, column);

        private IXLCell Cell => _sheet.Cell(Row, Column);

        /// <summary>The value of a formula cell; null for other cells.</summary>
        public string CalculatedValue => Cell.HasFormula ? Cell.Value.ToString() : null;

        /// <summary>The cell's shown text; empty for an empty cell.</summary>
        public string Text => Cell.GetFormattedString();

        /// <summary>The text result of a formula cell; null for other cells.</summary>
        public string FormulaStringValue => Cell.HasFormula && Cell.Value.IsText ? Cell.Value.GetText() : null;

        public void AutofitColumns() => _sheet.Columns(Column, LastColumn).AdjustToContents();
    }
}
