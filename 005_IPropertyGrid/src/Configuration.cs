/*
 * Loads, binds, migrates and saves the iProperty display configurations, held as one DataSet whose
 * tables are the named configurations, in an XML file per culture under CfgPathBase. XmlImport
 * must run first: it stores the combo box and grid in static fields that later steps, error
 * dialogs and the color picker use, then either builds a default set or reads the file, migrates
 * each table, binds the first table to the grid and fills the combo box. The bound DataSet rides
 * in the grid's Tag, where XmlExport picks it up to back up the old file, write a copy and
 * remember the selected name in Settings. ImportConfigToComboBox, Import and ActivateConfig read
 * the file into their own DataSet for another combo box. The color region builds a 64-color
 * palette for row colors.
 */
using CommonTools;
using TR = IT2023Translate.Translator;
using IPropertyGrid.Properties;
using Microsoft.Win32;
using Syncfusion.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IPropertyGrid.ITPropertyDef;
using LicenceApiClient;
using Action = System.Action;

namespace IPropertyGrid
{
	public static class Configuration
	{
		/// <summary>
		/// Filled by ImportConfigToComboBox and read by Import; null until that call runs, so
		/// Import returns null before it.
		/// </summary>
		private static DataSet _dataSet;


		private static ComboBox _comboBox;

		/// <summary>
		/// This combo box and the grid below are set by XmlImport; CreateDefaultConfig, the load,
		/// save and backup error dialogs, GetRowColor and ShowColorPicker all dereference them.
		/// </summary>
		private static ComboBox _coboiPropKonfig;

		private static DataGridView _dataGridView;

		/// <summary>
		/// Culture folder name; together with CfgFileName it picks the file CfgPathLocalized
		/// resolves.
		/// </summary>
		public static string Iso = "de-DE";

		public static string CfgFileName = "iPropertyBrowser2026";

		/// <summary>
		/// Columns that MigrateTable adds to tables lacking them, each with the value that replaces
		/// DBNull in every row.
		/// </summary>
		private static readonly (string Name, Type DataType, object DefaultValue)[] _columnMigrations = [
			("IPT",     typeof(bool), true),
			("IAM",     typeof(bool), true),
			("IDWDWG",  typeof(bool), true),
			("Farbe",   typeof(int), -1)
		];
		/// <summary>
		/// Number of newest .bak.xml copies PruneOldBackups keeps.
		/// </summary>
		private const int MaxBackupCount = 3;

		public static string CfgPathBase
		{
			get
			{
				return RedirectConfig.GetDirectory(Purpose.IPropertyBrowserConfiguration);
			}
		}

		/// <summary>
		/// Reading this property can copy files, and XmlExport reads it several times. When no file
		/// was found or supplied, it is the local path a save creates.
		/// </summary>
		public static string CfgPathLocalized
		{
			get
			{
				// Lookup order: the current file, then the same path with 2025 in place of 2026,
				// then the supplied template; the first that exists is copied into place if
				// needed.
				string defaultPath = Path.Combine(CfgPathBase, Iso, CfgFileName + ".xml");

				if (File.Exists(defaultPath))
					return defaultPath;

				// Legacy-Datei holen
				string legacyPath = defaultPath.Replace("2026", "2025");

				if (File.Exists(legacyPath))
				{
					File.Copy(legacyPath, defaultPath);
					return defaultPath;
				}


				// Check for empty config file in "Public" directory for supply purposes
				string publicPath = Environment.GetEnvironmentVariable("Public") + "\\Documents\\CalsaTor2026\\" + Iso;
				// The supplied template ends in ".xml_". It is copied to the local path, as the legacy
				// file above, and that path is then returned.
				string publicConfigPath = Path.Combine(publicPath, CfgFileName + ".xml_");

				if (File.Exists(publicConfigPath))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(defaultPath));
					File.Copy(publicConfigPath, defaultPath);
					return defaultPath;
				}

				// Nothing found: the same path as defaultPath, which does not exist yet, so
				// XmlImport builds a default set.
				return Path.Combine(CfgPathBase, Iso, CfgFileName + ".xml");
			}
		}

		public static void ImportConfigToComboBox(ComboBox comboBox)
		{
			comboBox.Items.Clear();
			_comboBox = comboBox;

			try
			{
				// A fresh DataSet per call, so tables from an earlier read do not linger; if
				// ReadXml throws, _dataSet stays this empty set and the exception text is shown.
				_dataSet = new DataSet();
				_dataSet.ReadXml(CfgPathLocalized);

				foreach (DataTable dataTable in _dataSet.Tables)
					_comboBox.Items.Add(dataTable.TableName);

				// From here on every change of selection writes the chosen table name to
				// Settings.Default.iPropConfig.
				_comboBox.SelectedIndexChanged += _comboBox_SelectedIndexChanged;
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		public static List<ITPropertyDisplayDef> Import(string configName)
		{
			if (configName is null)
			{
				return null;
			}

			if (_dataSet is null)
			{
				return null;
			}

			// The combo box entries are the table names, so a name taken from it matches a table
			// of this set.
			return ITPropertyDisplayDef.Import(_dataSet.Tables[configName]);
		}

		private static void _comboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_comboBox?.SelectedItem != null)
			{
				Settings.Default.iPropConfig = _comboBox.SelectedItem.ToString();
				Settings.Default.Save();
			}

		}

		public static void ActivateConfig()
		{
			// Restores the stored configuration name; an unknown or empty name falls back to the
			// first entry, and setting SelectedIndex raises the handler that saves the name again.
			if (_comboBox is not null && !string.IsNullOrEmpty(Settings.Default.iPropConfig))
			{
				int idx = _comboBox.FindStringExact(Settings.Default.iPropConfig);

				if (idx > -1)
				{
					_comboBox.SelectedIndex = idx;
				}
				else
				{
					if (_comboBox.Items.Count > 0)
						_comboBox.SelectedIndex = 0;
				}
			}
			else if (_comboBox?.Items.Count > 0)
			{
				_comboBox.SelectedIndex = 0;
			}
		}

		public static DataSet XmlImport(ComboBox coboiPropKonfig, DataGridView dataGridView)
		{
			_coboiPropKonfig = coboiPropKonfig;
			_dataGridView = dataGridView;

			DataSet ds = null;

			// Reading CfgPathLocalized may already copy a legacy or supplied file into place, so
			// this check is true only when none of the three sources exists.
			if (!File.Exists(CfgPathLocalized))
			{
				// Neue, leere Vorgabekonfiguration anlegen
				ds = CreateDefaultConfig();
			}
			else
			{
				// Bestehende Konfiguration laden und DataGrid + ComboBox aktualisieren
				ds = LoadConfigFromXml();
			}

			return ds;
		}

		public static DataSet CreateDefaultConfig()
		{
			string defaultName = TR.Translate("Vorgabe");

			// The set is named after the file without extension and holds just the default table.
			var ds = new DataSet(Path.GetFileNameWithoutExtension(CfgPathLocalized))
			{
				Tables = { CreateDefaultTable(defaultName) }
			};

			ApplyDataSource(ds);

			// Unlike PopulateConfigComboBox this does not consult Settings; the default entry is
			// selected.
			_coboiPropKonfig.Items.Clear();
			_coboiPropKonfig.Items.Add(defaultName);
			_coboiPropKonfig.SelectedIndex = 0;

			return ds;
		}

		private static DataSet LoadConfigFromXml()
		{
			try
			{
				var ds = new DataSet();
				ds.ReadXml(CfgPathLocalized);

				// Order matters: columns are migrated before binding so the grid creates columns
				// for them, and NormalizeLegacyDataSet renames the table before the combo box
				// lists names.
				foreach (DataTable dataTable in ds.Tables)
					MigrateTable(dataTable);

				NormalizeLegacyDataSet(ds);
				ApplyDataSource(ds);
				PopulateConfigComboBox(ds);

				return ds;
			}
			catch (Exception)
			{
				// Any failure while reading, migrating, binding or filling the combo box ends
				// here, and the caller gets null.
				string caption = _coboiPropKonfig.FindForm()!.Text;

				MessageBoxAdv.Show(
					_coboiPropKonfig.FindForm(),
					TR.Translate("Die Datei {filename} konnte nicht geladen werden!", CfgPathLocalized),
					caption,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
				return null;
			}
		}

		// --- Statische Öffentliche API ---
		public static DataGridView DataGridView()
		{
			return _dataGridView;
		}

		private static DataTable CreateDefaultTable(string tableName)
		{
			// Column headers are translated, while the last five use fixed ColNames so
			// MigrateTable, ApplyDataSource and GetRowColor find them in any language.
			return new DataTable(tableName)
			{
				Columns =
				{
					{ TR.Translate("EigenschaftName"), typeof(string) },
					{ TR.Translate("Datentyp"), typeof(string) },
					{ TR.Translate("NurLesen"), typeof(bool) },
					{ TR.Translate("Werte"), typeof(string) },
					{ TR.Translate("Fix"), typeof(bool) },
					{ TR.Translate("Datei"), typeof(bool) },
					{ TR.Translate("Exemplar"), typeof(bool) },
					{ TR.Translate("Eindeutig"), typeof(bool) },
					{ ColNames.IstSystem, typeof(bool) },
					{ ColNames.IPT, typeof(bool) },
					{ ColNames.IAM, typeof(bool) },
					{ ColNames.IDWDWG, typeof(bool) },
					{ ColNames.Farbe, typeof(int) }
				}
			};
		}

		// --- Helper-Methoden für XmlImport ---
		private static void MigrateTable(DataTable dataTable)
		{
			// 1. Minimale Spaltenstruktur sicherstellen
			foreach (var (name, dataType, defaultValue) in _columnMigrations)
			{
				// Added columns start as DBNull in every existing row, which the second loop then
				// replaces: for a file without IPT and Farbe columns, each row ends with IPT true
				// and Farbe -1.
				if (!dataTable.Columns.Contains(name))
					dataTable.Columns.Add(name, dataType);
			}

			// 2. Werte normalisieren
			foreach (DataRow row in dataTable.Rows)
			{
				foreach (var (name, _, defaultValue) in _columnMigrations)
				{
					if (row[name] is DBNull)
					{
						if (name.Equals("Farbe"))
						{
							row[name] = -1;
						}
						else
							row[name] = defaultValue;
					}

				}
			}
		}

		private static void NormalizeLegacyDataSet(DataSet ds)
		{
			// Only single-table sets are touched; a set with several tables passes unchanged.
			if (ds.Tables.Count != 1)
				return;

			DataTable dt = ds.Tables[0];

			if (!dt.Columns.Contains(ColNames.IstSystem))
				dt.Columns.Add(ColNames.IstSystem, typeof(bool));

			// A table still named ColNames.LegacyTableName becomes the translated default table
			// and the set takes over the old name; PrepareDataSetForExport writes the same pair
			// back.
			if (dt.TableName == ColNames.LegacyTableName)
			{
				dt.TableName = TR.Translate("Vorgabe");
				ds.DataSetName = ColNames.LegacyTableName;
			}
		}

		// --- Helper-Methoden für XmlImport ---
		private static void ApplyDataSource(DataSet ds)
		{
			// Tag is where XmlExport later finds the set to save. Clearing the columns first drops
			// columns left from an earlier binding; only the first table is shown, the others
			// appear only as names in the combo box.
			_dataGridView.Tag = ds;
			_dataGridView.Columns.Clear();
			_dataGridView.DataSource = ds.Tables[0];

			if (_dataGridView.Columns.Contains(ColNames.IstSystem))
				_dataGridView.Columns[ColNames.IstSystem].Visible = false;

			// Farbe becomes a narrow, read-only column titled with its fixed name.
			if (_dataGridView.Columns.Contains(ColNames.Farbe))
			{
				var col = _dataGridView.Columns[ColNames.Farbe];

				col.Width = 20;
				col.ReadOnly = true;
				col.HeaderText = ColNames.Farbe;
			}
		}

		public static void PopulateConfigComboBox(DataSet ds)
		{
			string vorgabe = TR.Translate("Vorgabe");

			_coboiPropKonfig.Items.Clear();
			// The translated default name is always first, even when no table carries it, so the
			// list is never empty; other tables follow in set order without repeating it.
			_coboiPropKonfig.Items.Add(vorgabe);

			foreach (DataTable dt in ds.Tables)
			{
				if (dt.TableName != vorgabe)
					_coboiPropKonfig.Items.Add(dt.TableName);
			}

			string name = Settings.Default.iPropConfig;
			// The stored name wins only when a table of that name exists; otherwise the first
			// entry, the default, is selected.
			if (!string.IsNullOrEmpty(name) && ds.Tables.Contains(name))
			{
				_coboiPropKonfig.SelectedIndex =
					_coboiPropKonfig.FindStringExact(name);
				return;
			}

			if (_coboiPropKonfig.Items.Count > 0)
				_coboiPropKonfig.SelectedIndex = 0;
		}


		public static void XmlExport()
		{
			// Each guard ends the save silently, except a failed directory creation, which shows
			// its own message.
			if (string.IsNullOrEmpty(CfgPathLocalized))
				return;

			string cfgDir = Path.GetDirectoryName(CfgPathLocalized);

			if (string.IsNullOrEmpty(cfgDir))
				return;

			if (_dataGridView.Tag is not DataSet dataSet)
				return;

			if (!EnsureDirectoryExists(cfgDir))
				return;

			// The backup is taken before WriteXml overwrites the file; a failed backup only warns
			// and the save goes on.
			if (File.Exists(CfgPathLocalized))
				CreateBackup(CfgPathLocalized, cfgDir);

			var exportDataSet = PrepareDataSetForExport(dataSet);

			if (!WriteXml(exportDataSet))
				return;

			// The selected name is stored only after the file was written.
			SaveSelectedConfig();
		}

		private static bool EnsureDirectoryExists(string directory)
		{
			if (Directory.Exists(directory))
				return true;

			try
			{
				Directory.CreateDirectory(directory);
				return true;
			}

			catch (Exception)
			{
				string caption = _coboiPropKonfig.FindForm()!.Text;

				MessageBoxAdv.Show(
					_coboiPropKonfig.FindForm(),
					TR.Translate("Das Konfigurationsverzeichnis {cfgdir} konnte nicht neu angelegt werden. Stellen Sie sicher, dass dieses Verzeichnis erstellt werden kann und wiederholen Sie den Vorgang.", directory),
					caption,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);

				return false;
			}
		}


		private static void CreateBackup(string filePath, string directory)
		{
			try
			{
				string baseName = Path.GetFileNameWithoutExtension(filePath);
				// The fixed-width, year-first stamp makes backup names sort in time order, which
				// PruneOldBackups relies on.
				string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");

				string backupPath = Path.Combine(
					directory,
					baseName + "." + timestamp + ".bak.xml"
				);

				// With overwrite false, a second save within the same second fails here and is
				// reported as a warning.
				File.Copy(filePath, backupPath, overwrite: false);

				PruneOldBackups(directory, baseName);
			}
			catch (Exception ex)
			{
				string caption = _coboiPropKonfig.FindForm()!.Text;

				MessageBoxAdv.Show(
					_coboiPropKonfig.FindForm(),
					TR.Translate("Das Backup der Konfigurationsdatei konnte nicht erstellt werden: {msg}", ex.Message),
					caption,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
				);
			}

		}

		private static void PruneOldBackups(string directory, string baseName)
		{
			// Descending name order puts the newest first; with five backups, Skip(3) leaves the
			// two oldest to delete.
			var backups = Directory.GetFiles(directory, baseName + ".*.bak.xml")
				.OrderByDescending(f => f)
				.Skip(MaxBackupCount)
				.ToList();

			foreach (var file in backups)
			{
				// A file that cannot be deleted is left in place without notice.
				try
				{
					File.Delete(file);
				}
				catch
				{
				}
			}
		}


		/// <summary>
		/// Works on a copy so the bound set keeps its names. A single-table set is always saved
		/// under the translated default table name, with ColNames.LegacyTableName as set name.
		/// </summary>
		private static DataSet PrepareDataSetForExport(DataSet ds)
		{
			var copy = ds.Copy();

			if (copy.Tables.Count == 1)
			{
				var dt = copy.Tables[0];
				dt.TableName = TR.Translate("Vorgabe");
				copy.DataSetName = ColNames.LegacyTableName;
			}

			return copy;
		}

		private static bool WriteXml(DataSet ds)
		{
			try
			{
				// WriteSchema stores the column types inline, so ReadXml restores the bool and int
				// columns instead of reading every value as string.
				ds.WriteXml(CfgPathLocalized, XmlWriteMode.WriteSchema);
				return true;
			}
			catch (Exception ex)
			{
				string caption = _coboiPropKonfig.FindForm()!.Text;

				MessageBoxAdv.Show(
					_coboiPropKonfig.FindForm(),
					TR.Translate("Die Konfigurationsdatei {filename} konnte nicht gespeichert werden: {msg}", CfgPathLocalized, ex.Message),
					caption,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error
				);
				return false;
			}
		}

		private static void SaveSelectedConfig()
		{
			// An empty selection leaves the stored setting as it is.
			string selected = _coboiPropKonfig.SelectedItem?.ToString();

			if (string.IsNullOrEmpty(selected))
				return;

			Settings.Default.iPropConfig = selected;
			Settings.Default.Save();
		}


		public static class ColNames
		{
			public const string IstSystem = "IstSystem";
			public const string IPT = "IPT";
			public const string IAM = "IAM";
			public const string IDWDWG = "IDWDWG";
			public const string Farbe = "Farbe";

			/// <summary>
			/// Table name found in older files and the set name written for single-table saves.
			/// </summary>
			public const string LegacyTableName = "iPropertyBrowser2025";
		}

		#region FarbPalette

		public static Color GetRowColor(int rowIndex)
		{
			// Rows without a bound item and values that are not int fall back to white; the
			// default -1 read as ARGB is opaque white as well.
			DataGridViewRow row = _dataGridView.Rows[rowIndex];
			DataRowView rowView = row.DataBoundItem as DataRowView;
			object value = rowView?.Row["Farbe"];
			if ((value is int))
			{
				return Color.FromArgb((int)value);
			}
			else
			{
				return Color.White; // Standard-Hintergrundfarbe
			}
		}

		/// <summary>
		/// 64 colors: 16 greys followed by three HSL rows of 16 hues each, laid out by
		/// ShowColorPicker as a 16 by 4 grid.
		/// </summary>
		public static Color[] BasicColors = Generate256ColorPalette();

		public static Color? ShowColorPicker(Color currentColor, Point popUpLocation)
		{
			BasicColors = Generate256ColorPalette();
			Color? result = null;
			// The client area fits 16 by 4 buttons of 20 pixels plus a 6 pixel margin on each
			// side: 332 by 92.
			using var picker = new Form
			{
				ClientSize = new Size(16 * 20 + 12, 4 * 20 + 12),
				FormBorderStyle = FormBorderStyle.FixedToolWindow,
				StartPosition = FormStartPosition.Manual,
				Location = popUpLocation,
				TopMost = true,
				ShowInTaskbar = false,
				KeyPreview = true,
				Text = string.Empty
			};

			// Fenster schließen per Tastendruck
			picker.KeyDown += (s, ev) => picker.Close();

			for (int i = 0; i < BasicColors.Length; i++)
			{
				var color = BasicColors[i];
				// Index i fills row by row: i = 17 lands in column 1, row 1, the second hue of the
				// first colored row.
				int col = i % 16;
				int row = i / 16;
				var btn = new Button
				{
					BackColor = color,
					Size = new Size(20, 20),
					Location = new Point(col * 20 + 6, row * 20 + 6),
					FlatStyle = FlatStyle.Flat,
					TabStop = false,
				};

				// The current color gets a thick red border; the MouseLeave handler restores the
				// same width so hovering does not lose that mark.
				btn.FlatAppearance.BorderColor = (color == currentColor) ? Color.Red : Color.DimGray;

				// Setze BorderSize nur einmalig abhängig vom currentColor
				btn.FlatAppearance.BorderSize = (color == currentColor) ? 3 : 1;

				btn.TabStop = false;

				btn.Click += (s, ev) =>
				{
					// result stays null when the window is closed by a key or the close box, so
					// null means no color was picked.
					result = color;
					picker.Close();
				};

				// Hover-Effekt
				btn.MouseEnter += (s, ev) => btn.FlatAppearance.BorderSize = 3;
				btn.MouseLeave += (s, ev) =>
				{
					// Border zurücksetzen je nachdem, ob es die Vergleichsfarbe ist
					btn.FlatAppearance.BorderSize = (color == currentColor) ? 3 : 1;
				};

				picker.Controls.Add(btn);
			}

			// Shown modal over the grid's form; the method returns only after a click, a key or
			// the close box ends the dialog.
			picker.ShowDialog(_dataGridView.FindForm());
			return result;
		}


		private static Color[] Generate256ColorPalette()
		{
			var list = new List<Color>();

			// === Graustufen (16) ===
			for (int i = 0; i < 16; i++)
			{
				// Greys run evenly from black to white: i = 1 gives 17, i = 15 gives 255.
				int v = (int)(i * 255.0 / 15);
				list.Add(Color.FromArgb(v, v, v));
			}

			// === Farbpalette: 15 Zeilen × 16 Spalten ===

			// Helligkeit (L) pro Zeile
			float[] rowLightness =
			[
			0.15f, 0.25f, 0.30f, 0.35f, 0.40f, 0.45f, 0.50f, 0.60f,
			0.68f, 0.74f, 0.80f, 0.85f, 0.88f, 0.92f, 0.96f
			];

			// Sättigung (S) pro Zeile
			float[] rowSaturation =
			[
			1.00f, 1.00f, 1.00f, 1.00f, 1.00f, 1.00f, 1.00f, 0.90f,
			0.80f, 0.70f, 0.60f, 0.50f, 0.35f, 0.20f, 0.10f
			];

			var rows = new List<Color[]>();

			// All 15 rows are built, but only rows 2, 4 and 10 reach the palette, at lightness
			// 0.30, 0.40 and 0.80 and saturation 1.0, 1.0 and 0.60.
			for (int r = 0; r < 15; r++)
			{
				var rowColors = new Color[16];

				for (int c = 0; c < 16; c++)
				{
					// Regenbogenhue
					float hue = c * 360f / 16f;
					// Hues step by 22.5 degrees, so column 4 is 90.
					rowColors[c] = ColorFromHsl(hue, rowSaturation[r], rowLightness[r]);
				}
				rows.Add(rowColors);
			}

			var usedRows = new List<int> { 2, 4, 10 };

			foreach (int rowIndex in usedRows)
			{
				list.AddRange(rows[rowIndex]);
			}

			return list.ToArray();
		}

		private static Color ColorFromHsl(float h, float s, float l)
		{
			// HSL to RGB via chroma c, intermediate x and offset m: for h 0, s 1, l 0.30, c = 0.6,
			// x = 0, m = 0, giving RGB 153, 0, 0.
			float c = (1 - Math.Abs(2 * l - 1)) * s;
			float x = c * (1 - Math.Abs(((h / 60) % 2) - 1));
			float m = l - c / 2;
			float r, g, b;

			// Hues below 360 keep the sector in 0 to 5; sector 5, magenta to red, uses the default
			// branch.
			switch ((int)(h / 60))
			{
				case 0: r = c; g = x; b = 0; break;
				case 1: r = x; g = c; b = 0; break;
				case 2: r = 0; g = c; b = x; break;
				case 3: r = 0; g = x; b = c; break;
				case 4: r = x; g = 0; b = c; break;
				default: r = c; g = 0; b = x; break;
			}

			return Color.FromArgb(
			(int)((r + m) * 255),
			(int)((g + m) * 255),
			(int)((b + m) * 255)
			);
		}

		#endregion
	}

}
