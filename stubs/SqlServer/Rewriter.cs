// Stand-in for SQL Server: turns the tokens of one T-SQL statement or expression into SQLite text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    class Rewriter : TSqlFragmentVisitor
    {
        private readonly Session session;
        // token index -> replacement; the first edit of a token wins (outer fragments are visited first)
        private readonly Dictionary<int, string> repl = new Dictionary<int, string>();
        private readonly Dictionary<int, string> after = new Dictionary<int, string>();
        public readonly HashSet<string> Catalogs = new HashSet<string>();
        public readonly HashSet<string> Variables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public Rewriter(Session session)
        {
            this.session = session;
        }

        private void Replace(int first, int last, string text)
        {
            if (repl.ContainsKey(first)) return;
            for (var i = first; i <= last; i++) repl[i] = "";
            repl[first] = text;
        }

        private static string Raw(TSqlFragment f) =>
            string.Concat(Enumerable.Range(f.FirstTokenIndex, f.LastTokenIndex - f.FirstTokenIndex + 1).Select(i => f.ScriptTokenStream[i].Text));

        // TOP n -> LIMIT n at the end of the query
        public override void Visit(QuerySpecification node)
        {
            if (node.TopRowFilter == null) return;
            Replace(node.TopRowFilter.FirstTokenIndex, node.TopRowFilter.LastTokenIndex, " ");
            // Only the row count is kept, so PERCENT and WITH TIES are dropped.
            after[node.LastTokenIndex] = " LIMIT " + Raw(node.TopRowFilter.Expression);
        }

        // [db]..Table -> attached database; dbo.Table -> Table; sys.* / INFORMATION_SCHEMA.* are built on demand
        public override void Visit(SchemaObjectName node)
        {
            var schema = node.SchemaIdentifier?.Value?.ToLowerInvariant();
            var prefixEnd = node.BaseIdentifier.FirstTokenIndex - 1;
            if (node.DatabaseIdentifier != null)
                Replace(node.FirstTokenIndex, prefixEnd, session.Attach(node.DatabaseIdentifier.Value) + ".");
            else if (schema == "dbo")
                Replace(node.FirstTokenIndex, prefixEnd, "");
            else if (schema == "sys" || schema == "information_schema")
                Catalogs.Add(schema + "." + node.BaseIdentifier.Value.ToLowerInvariant());
        }

        // identity column -> INTEGER PRIMARY KEY (rowid); text columns compare case-insensitively like SQL Server
        public override void Visit(ColumnDefinition node)
        {
            if (node.IdentityOptions != null)
            {
                // The seed and increment are dropped, so new ids follow SQLite's rowid numbering
                // rather than IDENTITY(seed, increment).
                Replace(node.DataType.FirstTokenIndex, node.DataType.LastTokenIndex, " integer ");
                Replace(node.IdentityOptions.FirstTokenIndex, node.IdentityOptions.LastTokenIndex, " ");
            }
            else if (node.DataType is SqlDataTypeReference t && t.SqlDataTypeOption.ToString().EndsWith("Char"))
                after[node.DataType.LastTokenIndex] = " COLLATE NOCASE ";
        }

        // nvarchar(max) -> nvarchar: the declared type keeps only the name
        public override void Visit(SqlDataTypeReference node) =>
            Replace(node.FirstTokenIndex, node.LastTokenIndex, " " + node.SqlDataTypeOption.ToString().ToLowerInvariant() + " ");

        // CONVERT(type, x) -> (x)
        public override void Visit(ConvertCall node) =>
            Replace(node.FirstTokenIndex, node.Parameter.FirstTokenIndex - 1, "(");

        public override void Visit(VariableReference node) => Variables.Add(node.Name);

        public string Text(TSqlFragment f)
        {
            var sb = new StringBuilder();
            // ScriptDom starts an EXISTS predicate (and an expression that begins with one) at its "("
            var first = f.FirstTokenIndex;
            var k = first - 1;
            while (k >= 0 && f.ScriptTokenStream[k].TokenType == TSqlTokenType.WhiteSpace) k--;
            if (k >= 0 && f.ScriptTokenStream[k].TokenType == TSqlTokenType.Exists) first = k;
            for (var i = first; i <= f.LastTokenIndex; i++)
            {
                var t = f.ScriptTokenStream[i];
                if (!repl.TryGetValue(i, out var s))
                {
                    // Tokens with no replacement are copied as they are, except that ROWGUIDCOL,
                    // CLUSTERED and NONCLUSTERED become blanks, so those options have no effect.
                    s = t.Text;
                    if (t.TokenType == TSqlTokenType.UnicodeStringLiteral) s = s.Substring(1);
                    else if (t.TokenType == TSqlTokenType.HexLiteral) s = "X'" + s.Substring(2) + "'";
                    else if (t.TokenType == TSqlTokenType.Identifier && s.StartsWith("#")) s = "\"" + s + "\"";
                    else if (t.TokenType == TSqlTokenType.Identifier && s.Equals("isnull", StringComparison.OrdinalIgnoreCase)) s = "ifnull";
                    else if (t.TokenType == TSqlTokenType.RowGuidColumn || t.TokenType == TSqlTokenType.Clustered || t.TokenType == TSqlTokenType.NonClustered) s = " ";
                }
                sb.Append(s);
                if (after.TryGetValue(i, out s)) sb.Append(s);
            }
            return sb.ToString();
        }
    }
}
