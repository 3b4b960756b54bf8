/*
 * Collects, per table name, the lookup editors to fill and whether IDs are shown. On LoadData it
 * reads each collected table through the connector, adds a display column, and binds every editor
 * of that table to the resulting DataTable with ID as its value. Editors must be attached, and
 * IdVisible set, before LoadData; a table registered later is only loaded when LoadData runs
 * again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.XtraEditors;
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Data;

namespace VELVORA.GEObüro.Editors
{
    /// <summary>
    /// Loads the rows of each configured table and offers them in the attached editors
    /// (EditValue = the row's ID).
    /// </summary>
    public class RepositoryAdapter
    {
        private readonly IDbConnector connector;
        /// <summary>
        /// Case is ignored, so table names that differ only in case share one configurator and one
        /// query.
        /// </summary>
        private readonly Dictionary<string, TableConfigurator> tables = new Dictionary<string, TableConfigurator>(StringComparer.OrdinalIgnoreCase);

        public RepositoryAdapter(IDbConnector connector)
        {
            this.connector = connector;
        }

        public TableConfigurator GetConfigurator(string table)
        {
            if (!tables.TryGetValue(table, out var configurator))
            {
                tables[table] = configurator = new TableConfigurator();
            }
            return configurator;
        }

        public void Attach(string table, LookUpEdit edit)
        {
            GetConfigurator(table).Editors.Add(edit);
        }

        /// <summary>Shows the ID (when IdVisible) and the first text column of each row.</summary>
        public void LoadData()
        {
            foreach (var entry in tables)
            {
                // The query uses the spelling from the first call for that table, since the
                // dictionary keeps its first key.
                var table = connector.Fill($"SELECT * FROM [{entry.Key}]");
                var text = table.Columns.Cast<DataColumn>().FirstOrDefault(c => c.DataType == typeof(string));
                var display = table.Columns.Add("_Anzeige", typeof(string));
                foreach (DataRow row in table.Rows)
                {
                    var value = text == null ? "" : Convert.ToString(row[text]);
                    // With IdVisible, ID 7 and text "Nord" give "7 - Nord"; without it, just
                    // "Nord". With no string column the text is "", giving "7 - " or "".
                    row[display] = entry.Value.IdVisible ? row["ID"] + " - " + value : value;
                }
                foreach (var edit in entry.Value.Editors)
                {
                    edit.Properties.ValueMember = "ID";
                    edit.Properties.DisplayMember = display.ColumnName;
                    edit.Properties.DataSource = table;
                }
            }
        }
    }

    public class TableConfigurator
    {
        public bool IdVisible { get; set; }
        internal List<LookUpEdit> Editors { get; } = new List<LookUpEdit>();
    }
}
