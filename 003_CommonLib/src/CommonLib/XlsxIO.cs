using System;
using System.Data;
using System.IO;

using Syncfusion.XlsIO;
using Syncfusion.Windows.Forms;


namespace CommonLib
{
	/// <summary>
	/// Errors are shown in a message box and never thrown. Callers get null, a partly filled
	/// DataSet or false instead.
	/// </summary>
	public static class XlsxIO
	{
		/// <summary>
		/// The first row of the used range supplies the column names. Returns null on any failure,
		/// such as a missing file or sheet.
		/// </summary>
		public static DataTable ImportXlsx(string xlspath, string sheetName)
		{
			DataTable dt = null;
			using (ExcelEngine excelEngine = new ExcelEngine())
			{
				try
				{
					using var fs = new FileStream(xlspath, FileMode.Open, FileAccess.Read);

					IWorkbook workbook = excelEngine.Excel.Workbooks.Open(fs);
					IWorksheet worksheet = workbook.Worksheets[sheetName];

					dt = worksheet.ExportDataTable(worksheet.UsedRange, ExcelExportDataTableOptions.ColumnNames);

					workbook.Close();
					fs.Close();
				}
				catch (Exception ex)
				{
					MessageBoxAdv.Show(ex.Message);
				}
			}
			return dt;
		}

		public static DataTable ImportXlsx(string xlspath, int sheetIndex)
		{
			DataTable dt = null;
			using (ExcelEngine excelEngine = new ExcelEngine())
			{
				try
				{
					using var fs = new FileStream(xlspath, FileMode.Open, FileAccess.Read);

					IWorkbook workbook = excelEngine.Excel.Workbooks.Open(fs);
					// sheetIndex is zero-based; index 0 is the first sheet.
					IWorksheet worksheet = workbook.Worksheets[sheetIndex];

					dt = worksheet.ExportDataTable(worksheet.UsedRange, ExcelExportDataTableOptions.ColumnNames);

					workbook.Close();
					fs.Close();
				}
				catch (Exception ex)
				{
					MessageBoxAdv.Show(ex.Message);
				}
			}
			return dt;
		}

		/// <summary>
		/// Builds one table per sheet, in workbook order, inside a DataSet named after the file. A
		/// sheet that fails is reported and skipped, and the remaining sheets are still read.
		/// </summary>
		public static DataSet ImportXlsx(string xlspath, bool ersteZeileIstÜberschrift = true, bool nurBisZurErstenLeerenZeile = true)
		{
			DataSet ds = new DataSet(Path.GetFileNameWithoutExtension(xlspath));
			using (ExcelEngine excelEngine = new ExcelEngine())
			{
				try
				{
					using var fs = new FileStream(xlspath, FileMode.Open, FileAccess.Read);

					IWorkbook workbook = excelEngine.Excel.Workbooks.Open(fs);

					foreach (IWorksheet worksheet in workbook.Worksheets)
					{
						try
						{
							if (ersteZeileIstÜberschrift)
							{
								DataTable dt = worksheet.ExportDataTable(worksheet.UsedRange, ExcelExportDataTableOptions.ColumnNames);
								ds.Tables.Add(dt);
							}
							else
							{
								DataTable dt = new DataTable(worksheet.Name);

								var rangeData = worksheet.UsedRange;
								# region Spalten generieren
								/* "The first non-empty cell of the worksheet is the origin of the range.The value of R1C1 is the same as the value of the origin of the range."
								 * https://help.syncfusion.com/file-formats/xlsio/working-with-ranges#value-and-formula-cell 
								 */
								int intFirstCol = rangeData.Column;
								int intLastColumn = rangeData.LastColumn;
								for (int iCol= intFirstCol ; iCol<= intLastColumn; iCol++)
								{
									// Column names follow the sheet letters from the first used
									// column, not from A. A used range over C to E gives "C", "D",
									// "E".
									dt.Columns.Add(ColumnIndexToColumnLetter(iCol), typeof(string));
								}
								# endregion Spalten generieren

								# region Datenzeilem auslösen
								// Da bei der Workerr-Liste nach der letzten Zeile zusätlich irgendwelche Zellen (Datamatrix-Code, o.ä) 
								// verzeichnet sind, wird gestoppt, wenn die gante Zeile leer wird.
								// 
								int firstRow = rangeData.Row; 
								int lastRow = rangeData.LastRow;
								var rangeWsh = worksheet.Range;
								for (int iRow = firstRow; iRow <= lastRow; iRow++)
								{
									var dr = dt.NewRow();
									// i indexes the DataRow from 0, while j follows the sheet
									// columns.
									int i = 0;
									int emptyCells = 0;
									for (int j = intFirstCol; j <= intLastColumn; j++)
									{
										// Tries the calculated value first, then the displayed
										// text, then the formula string, then empty.
										var value = rangeWsh[iRow, j].CalculatedValue ?? rangeWsh[iRow, j].Text
											?? rangeWsh[iRow, j].FormulaStringValue ?? string.Empty;
										dr[i++] = value;
										if (value == string.Empty)
											emptyCells++;
									}
									// With nurBisZurErstenLeerenZeile, the first fully empty row
									// ends the sheet and is not added. Without it, empty rows are
									// kept.
									if (emptyCells== dt.Columns.Count && nurBisZurErstenLeerenZeile)
										break; // Abbruch 
									dt.Rows.Add(dr);
								}
								#endregion Datenzeilen auslösen
								ds.Tables.Add(dt);
							}
						}
						catch (Exception ex)
						{
							MessageBoxAdv.Show(ex.Message);
						}
					}

					workbook.Close();
					fs.Close();
				}
				catch (Exception ex)
				{
					MessageBoxAdv.Show(ex.Message);
				}
			}
			return ds;
		}

		/// <summary>
		/// Returns true only after the file is saved. firstRow and firstColumn are 1-based sheet
		/// coordinates.
		/// </summary>
		public static bool ExportDataTable(DataTable dt, string xlspath, bool importExcelColumnNames = false,
			int firstRow = 1, int firstColumn = 1)
		{
			bool ok = false;
			using (ExcelEngine excelEngine = new ExcelEngine())
			{
				try
				{
					IApplication application = excelEngine.Excel;
					application.DefaultVersion = ExcelVersion.Excel2016;

					IWorkbook workbook = application.Workbooks.Create(1);
					IWorksheet worksheet = workbook.Worksheets[0];

					worksheet.ImportDataTable(dt,  importExcelColumnNames, firstRow, firstColumn);
					// Runs after the import so the column widths fit the written content.
					worksheet.UsedRange.AutofitColumns();
					workbook.SaveAs( xlspath);
					workbook.Close();
					ok = true;
				}
				catch (Exception ex)
				{
					MessageBoxAdv.Show(ex.Message);
				}
			}
			return ok;
		}

		/// <summary>
		/// !!! Converts Any AlphaColumnName In A Column Index !!! 
		/// </summary>
		/// <returns> a 1-based column index </returns>
		public static int ColumnLetterToColumnIndex(string columnLetter)
		{
			columnLetter = columnLetter.ToUpper();
			int sum = 0;

			for (int i = 0; i < columnLetter.Length; i++)
			{
				sum *= 26;
				sum += columnLetter[i] - 65 + 1;
			}
			return sum;
		}

		/// <summary>
		/// !!! Converts Any 1-BasedColumnIndex index to A s columnName  !!! 
		/// </summary>
		/// <returns> the column letters </returns>
		public static string ColumnIndexToColumnLetter(int colIndex)
		{
			int div = colIndex;
			string colLetter = string.Empty;
			int mod = 0;

			while (div > 0)
			{
				mod = (div - 1) % 26;
				char charNext = (char)(65 + mod);
				colLetter = string.Concat(charNext, colLetter);
				div = (div - mod) / 26;
			}
			return colLetter;
		}

		/// <summary>
		/// Convert Specified Pos = firstCharRowNr into a pair (ColumnName, rowNumber)
		/// </summary>
		/// <param name="pos">useally a cell name as passed from Excel-Cell.Select </param>
		/// <param name="columnletter">as used: A,B,... </param>
		/// <param name="rownumber">1-based row index</param>
		public static void ParseCellCoordinate(string pos, out string columnletter, out int rownumber)
		{
			columnletter = string.Empty;
			rownumber = 0;
			if (!string.IsNullOrEmpty(pos))
			{
				// Read Column Indicator
				int ix = 0;
				while (ix < pos.Length && char.IsLetter(pos[ix]))
				{
					char charNext = pos[ix++];
					columnletter = string.Concat(columnletter, charNext);
				}

				// Optional Read Row Index From A1 Notation
				if (ix < pos.Length)
				{
					if (int.TryParse(pos.Substring(ix), out int n))
						rownumber = n;
				}
			}
		}

	}
}
