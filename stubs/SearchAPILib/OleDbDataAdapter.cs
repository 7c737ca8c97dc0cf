// Stand-in for System.Data.OleDb.OleDbDataAdapter with the Windows Search OLE DB provider
// (Search.CollatorDSO) behind it, which exists only on Windows; Mono has no OleDb at all. It runs
// the SQL that the SearchAPILib stand-in writes over the files under the user's home folder (HOME,
// read at each search), leaving out folders whose names start with '.', as the index leaves out
// settings. Declared in the framework's namespace, so that the program's OleDb calls reach it.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    public class OleDbDataAdapter
    {
        private static readonly Regex tokenPattern = new Regex(@"'(?:[^']|'')*'|""[^""]*""|[(),=*]|[^\s(),=*'""]+");

        private static readonly Dictionary<string, Type> columnTypes = new Dictionary<string, Type>
        {
            { "System.ItemUrl", typeof(string) },
            { "System.ItemName", typeof(string) },
            { "System.ItemNameDisplay", typeof(string) },
            { "System.ItemPathDisplay", typeof(string) },
            { "System.ItemDate", typeof(DateTime) },
            { "System.Size", typeof(long) },
            { "System.FileExtension", typeof(string) },
            { "System.Kind", typeof(string[]) }
        };

        private static readonly Dictionary<string, string> kinds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".jpg", "picture" }, { ".jpeg", "picture" }, { ".png", "picture" }, { ".gif", "picture" }, { ".bmp", "picture" },
            { ".mp3", "music" }, { ".wma", "music" }, { ".wav", "music" }, { ".ogg", "music" }, { ".flac", "music" },
            { ".mp4", "video" }, { ".avi", "video" }, { ".wmv", "video" }, { ".mkv", "video" },
            { ".txt", "document" }, { ".doc", "document" }, { ".docx", "document" }, { ".pdf", "document" },
            { ".rtf", "document" }, { ".odt", "document" },
            { ".lnk", "link" }
        };

        private List<string> tokens = new List<string>();
        private int next;

        /// <summary>
        /// The connection string is ignored, and the SQL is parsed here and run over HOME, whereas
        /// the real adapter gives both to the OLE DB provider, which opens the connection during
        /// Fill.
        /// </summary>
        public OleDbDataAdapter(string selectCommandText, string selectConnectionString)
        {
            foreach (Match token in tokenPattern.Matches(selectCommandText)) tokens.Add(token.Value);
        }

        /// <summary>
        /// SELECT [TOP n] columns FROM scope [WHERE conditions joined by AND] [ORDER BY column DESC]:
        /// adds the columns and a row for each file found, and returns the number of rows.
        /// </summary>
        public int Fill(DataTable dataTable)
        {
            next = 0;
            Expect("SELECT");
            int top = Accept("TOP") ? Int32.Parse(Take()) : -1;
            List<string> columns = new List<string>();
            do
            {
                columns.Add(Take());
                Value(null, columns[columns.Count - 1]);
            } while (Accept(","));
            Expect("FROM");
            while (next < tokens.Count && !Is("WHERE") && !Is("ORDER")) next++;

            List<Predicate<FileInfo>> conditions = new List<Predicate<FileInfo>>();
            if (Accept("WHERE"))
            {
                do conditions.Add(Condition()); while (Accept("AND"));
            }
            string sortColumn = null;
            if (Accept("ORDER"))
            {
                Expect("BY");
                sortColumn = Take();
                Expect("DESC");
            }

            List<FileInfo> found = new List<FileInfo>();
            foreach (FileInfo file in Files(new DirectoryInfo(Environment.GetEnvironmentVariable("HOME"))))
            {
                if (conditions.TrueForAll(delegate(Predicate<FileInfo> condition) { return condition(file); }))
                    found.Add(file);
            }
            // Rank keeps the order in which the files were found.
            if (sortColumn != null && sortColumn != "System.Search.Rank")
            {
                found.Sort(delegate(FileInfo a, FileInfo b)
                {
                    return Comparer<object>.Default.Compare(Value(b, sortColumn), Value(a, sortColumn));
                });
            }
            if (top >= 0 && found.Count > top) found.RemoveRange(top, found.Count - top);

            // Each Fill adds the columns anew, so a second Fill into the same table throws on the
            // duplicate names, unlike the real adapter, which matches existing columns and appends
            // the rows.
            foreach (string column in columns) dataTable.Columns.Add(column, columnTypes[column]);
            foreach (FileInfo file in found)
            {
                DataRow row = dataTable.NewRow();
                foreach (string column in columns) row[column] = Value(file, column);
                dataTable.Rows.Add(row);
            }
            return found.Count;
        }

        /// <summary>
        /// NOT condition, (condition OR condition), CONTAINS(*, '"words"') on the file's name, or
        /// column = 'value', all ignoring case.
        /// </summary>
        private Predicate<FileInfo> Condition()
        {
            if (Accept("NOT"))
            {
                Predicate<FileInfo> negated = Condition();
                return delegate(FileInfo file) { return !negated(file); };
            }
            if (Accept("("))
            {
                Predicate<FileInfo> left = Condition();
                Expect("OR");
                Predicate<FileInfo> right = Condition();
                Expect(")");
                return delegate(FileInfo file) { return left(file) || right(file); };
            }
            if (Accept("CONTAINS"))
            {
                Expect("(");
                Expect("*");
                Expect(",");
                string words = Literal().Trim('"');
                Expect(")");
                return delegate(FileInfo file) { return file.Name.IndexOf(words, StringComparison.OrdinalIgnoreCase) >= 0; };
            }
            string column = Take();
            Expect("=");
            string value = Literal();
            Value(null, column);
            return delegate(FileInfo file)
            {
                object cell = Value(file, column);
                string[] values = (cell is string[]) ? (string[])cell : new string[] { cell.ToString() };
                return Array.Exists(values, delegate(string v) { return v.Equals(value, StringComparison.OrdinalIgnoreCase); });
            };
        }

        /// <summary>
        /// The column's value for the file; with no file, only checks that the column is known.
        /// </summary>
        private static object Value(FileInfo file, string column)
        {
            // Only the eight listed columns are known here, so a column such as System.Author
            // throws, although the real index has it.
            if (!columnTypes.ContainsKey(column))
                throw new InvalidOperationException("The column " + column + " is not known to the search index.");
            if (file == null) return null;
            switch (column)
            {
                case "System.ItemUrl": return "file:" + file.FullName;
                case "System.ItemPathDisplay": return file.FullName;
                case "System.ItemDate": return file.LastWriteTime;
                case "System.Size": return file.Length;
                case "System.FileExtension": return file.Extension;
                case "System.Kind":
                    string kind;
                    return kinds.TryGetValue(file.Extension, out kind) ? (object)new string[] { kind } : DBNull.Value;
                default: return file.Name;
            }
        }

        private static IEnumerable<FileInfo> Files(DirectoryInfo folder)
        {
            foreach (FileInfo file in folder.GetFiles()) yield return file;
            foreach (DirectoryInfo subfolder in folder.GetDirectories())
            {
                if (subfolder.Name.StartsWith(".")) continue;
                foreach (FileInfo file in Files(subfolder)) yield return file;
            }
        }

        private string Literal()
        {
            string literal = Take();
            return literal.Substring(1, literal.Length - 2).Replace("''", "'");
        }

        private bool Is(string keyword)
        {
            return next < tokens.Count && tokens[next].Equals(keyword, StringComparison.OrdinalIgnoreCase);
        }

        private bool Accept(string keyword)
        {
            if (!Is(keyword)) return false;
            next++;
            return true;
        }

        private void Expect(string keyword)
        {
            if (!Accept(keyword)) throw new InvalidOperationException("Syntax error in the query, where " + keyword + " is expected.");
        }

        private string Take()
        {
            if (next >= tokens.Count) throw new InvalidOperationException("Syntax error: the query ends too early.");
            return tokens[next++];
        }
    }
}
