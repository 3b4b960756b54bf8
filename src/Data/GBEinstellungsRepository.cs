/*
 * Edits the settings row named GBEinstellungen in the GBParameter table of a database chosen by
 * name. It either runs a SQL replace on the stored text, or reads the XML text, strips one tag in
 * memory and writes it back. Database names are bracket-quoted by doubling each closing bracket.
 */
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Data;
using System.Text.RegularExpressions;

namespace VELVORA.DBAdmin.Data
{
    public class GBEinstellungsRepository
    {
        public IDbConnector connector;

        public GBEinstellungsRepository(IDbConnector connector)
        {
            this.connector = connector;
        }

        /// <summary>
        /// The set and where fragments go into the statement verbatim, so callers must pass
        /// finished SQL. Only the database name is escaped.
        /// </summary>
        public void Update(string dbname, string set, string where)
        {
            var sql = @"
UPDATE [" + QuoteName(dbname) + @"]..GBParameter
SET " + set + @"
WHERE " + where + @"
";

            connector.ExecuteScalar<byte[]>(sql);
        }
        public void RemoveTag(string dbname, string tagName)
        {
            string xmlDaten = Read(dbname);
            string removedTagData = RemoveTagValue(tagName, xmlDaten);
            Write(dbname, removedTagData);
        }

        private void Write(string dbname, string xmlDaten)
        {
            var updateSql =
                @"
UPDATE [" + QuoteName(dbname) + @"]..GBParameter 
SET Wert = ? 
WHERE Name = 'GBEinstellungen'";

            connector.ExecuteNonQuery(updateSql, xmlDaten);
        }

        /// <summary>
        /// Singleline lets the dot match newlines, and the greedy .* runs from the first opening
        /// tag to the last closing tag. For example, with tag A,
        /// "&lt;A&gt;1&lt;/A&gt;&lt;B/&gt;&lt;A&gt;2&lt;/A&gt;" becomes "", so anything between two
        /// occurrences is removed too.
        /// </summary>
        private string RemoveTagValue(string tagName, string xmlData)
        {
            var regex = "<" + tagName + ">.*</" + tagName + ">";
            var replace = "";

            return Regex.Replace(xmlData, regex, replace, RegexOptions.Singleline);
        }

        private string Read(string dbname)
        {
            var sql = @"
select Wert
from [" + QuoteName(dbname) + @"]..GBParameter
where Name = 'GBEinstellungen'
";
            return connector.ExecuteScalar<string>(sql);
        }

        public void ReplacePathInDb(string testenvironmentName, string currentDir, string targetDir)
        {
            // Single quotes in both paths are doubled so they stay inside the SQL string literals;
            // for example, O'Neil becomes O''Neil.
            var updateSql = "Wert = replace(Wert, '" + currentDir?.Replace("'", "''") + "', '" + targetDir?.Replace("'", "''") + "')";
            var where = "Name = 'GBEinstellungen'";
            Update(testenvironmentName, updateSql, where);
        }

        public void RemoveDateiDirektAblage(string testenvironmentName)
        {
            string tagName = "DokumentAblageZiel";
            RemoveTag(testenvironmentName, tagName);
        }

        private static string QuoteName(string name)
        {
            // For example, "a]b" becomes "a]]b". Null stays null.
            return name?.Replace("]", "]]");
        }
    }
}
