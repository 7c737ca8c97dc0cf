// Stand-in for SearchAPILib, the COM interop library of Windows Search, which exists only on
// Windows. It builds the catalog's SQL from the query helper's settings and the user's words as
// the real helper does; OleDbDataAdapter.cs beside it runs that SQL.
using System;
using System.Collections.Generic;
using System.Text;

namespace SearchAPILib
{
    public interface CSearchManager
    {
        CSearchCatalogManager GetCatalog(string pszCatalog);
    }

    public class CSearchManagerClass : CSearchManager
    {
        public CSearchCatalogManager GetCatalog(string pszCatalog)
        {
            return new CSearchCatalogManager(pszCatalog);
        }
    }

    public class CSearchCatalogManager
    {
        private string catalog;

        public CSearchCatalogManager(string catalog)
        {
            this.catalog = catalog;
        }

        public CSearchQueryHelper GetQueryHelper()
        {
            return new CSearchQueryHelper(catalog);
        }
    }

    public class CSearchQueryHelper
    {
        private string catalog;

        public int QueryMaxResults;
        public string QuerySelectColumns = "System.ItemUrl";
        public string QuerySorting = "";

        public CSearchQueryHelper(string catalog)
        {
            this.catalog = catalog;
        }

        public string ConnectionString
        {
            get { return "Provider=Search.CollatorDSO;Extended Properties='Application=Windows';"; }
        }

        /// <summary>
        /// Each word of the user's query is a condition, all of which must hold: "kind:x" and
        /// "ext:x" test the item's kind and file extension, any other word is looked for in the
        /// item's text, and a leading '-' negates the word. Double-quoted runs are one word. OR
        /// between two words makes one condition that holds when either does.
        /// </summary>
        public string GenerateSQLFromUserQuery(string pszQuery)
        {
            List<string> conditions = new List<string>();
            bool or = false;
            foreach (string term in SplitTerms(pszQuery))
            {
                if (term == "OR" && conditions.Count > 0)
                {
                    or = true;
                    continue;
                }
                bool negate = term.StartsWith("-") && term.Length > 1;
                string word = negate ? term.Substring(1) : term;
                string condition;
                if (word.StartsWith("kind:", StringComparison.OrdinalIgnoreCase))
                    condition = "System.Kind = '" + Quote(word.Substring(5)) + "'";
                else if (word.StartsWith("ext:", StringComparison.OrdinalIgnoreCase))
                    condition = "System.FileExtension = '." + Quote(word.Substring(4).TrimStart('.')) + "'";
                else
                    condition = "CONTAINS(*, '\"" + Quote(word.Replace("\"", "")) + "\"')";
                if (negate) condition = "NOT " + condition;
                if (or)
                    conditions[conditions.Count - 1] = "(" + conditions[conditions.Count - 1] + " OR " + condition + ")";
                else
                    conditions.Add(condition);
                or = false;
            }

            StringBuilder sql = new StringBuilder("SELECT ");
            if (QueryMaxResults > 0) sql.Append("TOP " + QueryMaxResults + " ");
            sql.Append(QuerySelectColumns + " FROM \"" + catalog + "\"..SCOPE()");
            if (conditions.Count > 0) sql.Append(" WHERE " + String.Join(" AND ", conditions.ToArray()));
            if (QuerySorting != "") sql.Append(" ORDER BY " + QuerySorting);
            return sql.ToString();
        }

        private static string Quote(string value)
        {
            return value.Replace("'", "''");
        }

        private static List<string> SplitTerms(string query)
        {
            List<string> terms = new List<string>();
            StringBuilder term = new StringBuilder();
            bool quoted = false;
            foreach (char c in query)
            {
                if (c == '"') quoted = !quoted;
                if (c == ' ' && !quoted)
                {
                    if (term.Length > 0) terms.Add(term.ToString());
                    term.Length = 0;
                }
                else
                {
                    term.Append(c);
                }
            }
            if (term.Length > 0) terms.Add(term.ToString());
            return terms;
        }
    }
}
