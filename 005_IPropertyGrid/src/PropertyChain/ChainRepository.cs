using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IPropertyGrid.PropertyChain
{
    /// <summary>
    /// Erstellt aus jedem Excel-Blatt eine ChainDefinition, prüft die geforderten Inkonsistenzen
    /// und stellt die Ketten nach Ketten-ID zur Verfügung.
    /// </summary>
    public sealed class ChainRepository
    {
        /// <summary>
        /// Replaced as a whole at the end of every TryLoad, so Find sees either the old or the new
        /// set of chains and never a partial one. Lookups ignore case.
        /// </summary>
        private Dictionary<string, ChainDefinition> _chains = new(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>Alle in der letzten Einlesung erkannten Probleme in Tabellenreihenfolge.</summary>
        public IReadOnlyCollection<ChainIssue> LastIssues { get; private set; } = System.Array.Empty<ChainIssue>();

        /// <summary>Namen der in der letzten Einlesung verworfenen Blätter.</summary>
        public IReadOnlyCollection<string> RejectedSheets { get; private set; } = System.Array.Empty<string>();

        /// <summary>
        /// Erstellt die Ketten aller Blätter des DataSets neu.
        /// Ketten-IDs laufen global, daher wirkt die Eindeutigkeitsprüfung über alle Blätter hinweg;
        /// betroffene Blätter werden verworfen.
        /// </summary>
        /// <returns>true, wenn alle Blätter ohne Probleme übernommen wurden.</returns>
        public bool TryLoad(DataSet dataSet)
        {
            var issues = new List<ChainIssue>();
            var rejected = new List<string>();
            var candidates = new List<ChainDefinition>();
            var parser = new ChainSheetParser();

            foreach (DataTable table in dataSet.Tables)
            {
                var chain = parser.Parse(table, issues);
                if (chain == null)
                {
                    rejected.Add(table.TableName);
                    continue;
                }
                candidates.Add(chain);
            }

            // Eindeutigkeit der Ketten-ID über alle Blätter hinweg
            var result = new Dictionary<string, ChainDefinition>(System.StringComparer.OrdinalIgnoreCase);
            // IDs that differ only in case count as duplicates. Every sheet in such a group is
            // rejected, not just the later ones, so no sheet can win by its order in the workbook.
            foreach (IGrouping<string, ChainDefinition> group in candidates.GroupBy(c => c.Id, System.StringComparer.OrdinalIgnoreCase))
            {
                if (group.Count() == 1)
                {
                    result[group.Key] = group.First();
                    continue;
                }

                string sheets = string.Join(", ", group.Select(c => c.SheetName));
                foreach (ChainDefinition chain in group)
                {
                    // Row 1, column 2 points the user at the header cell of column B in
                    // spreadsheet numbering.
                    issues.Add(new ChainIssue(ChainIssueKind.DuplicateChainId, chain.SheetName, 1, 2,
                        $"Ketten-ID '{group.Key}' mehrfach vergeben ({sheets}). Alle betroffenen Blätter verworfen."));
                    rejected.Add(chain.SheetName);
                }
            }

            // The results are assigned only after all sheets have been checked. A sheet rejected
            // by the parser and one rejected for a shared ID both appear in RejectedSheets.
            LastIssues = issues;
            RejectedSheets = rejected;
            _chains = result;
            return rejected.Count == 0;
        }

        /// <summary>Sucht eine Kette anhand ihrer ID.</summary>
        public ChainDefinition Find(string id)
        {
            // An unknown ID returns null rather than throwing.
            _chains.TryGetValue(id, out ChainDefinition chain);
            return chain;
        }
    }
}
