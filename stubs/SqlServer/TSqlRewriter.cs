// Part of the SQL Server stand-in (see Program.cs): turns the T-SQL that the project sends into
// PostgreSQL. Only the constructs that the project uses are rewritten; the rest passes as it is,
// helped by the functions, operator, casts and views of PgHelpers.sql.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public enum TokenKind { Space, String, Identifier, Quoted, Variable, Number, Punct }

    public sealed class Token
    {
        public Token(TokenKind kind, string text)
        {
            Kind = kind;
            Text = text;
        }

        public TokenKind Kind { get; set; }

        public string Text { get; set; }

        public bool Is(string word) => (Kind == TokenKind.Identifier || Kind == TokenKind.Punct) && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);

        public override string ToString() => Text;
    }

    /// <summary>One statement after rewriting, with the object it creates, if any, in its written case.</summary>
    public sealed class Statement
    {
        public string Sql { get; set; }

        public string CreatedObject { get; set; }

        public HashSet<string> Variables { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    }

    public static class TSqlRewriter
    {
        private static readonly HashSet<string> TypeWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "int", "bigint", "smallint", "tinyint", "bit", "datetime", "datetime2", "date", "nvarchar", "varchar",
            "nchar", "char", "money", "float", "real", "decimal", "numeric", "text", "ntext", "uniqueidentifier",
        };

        public static List<Token> Tokenize(string sql)
        {
            var tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                    tokens.Add(new Token(TokenKind.Space, " "));
                }
                else if (c == '-' && At(sql, i + 1) == '-')
                {
                    while (i < sql.Length && sql[i] != '\n') i++;
                    tokens.Add(new Token(TokenKind.Space, " "));
                }
                else if (c == '/' && At(sql, i + 1) == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 2;
                    tokens.Add(new Token(TokenKind.Space, " "));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && At(sql, i + 1) == '\''))
                {
                    i = c == '\'' ? i + 1 : i + 2;
                    var text = new StringBuilder("'");
                    while (i < sql.Length)
                    {
                        if (sql[i] == '\'' && At(sql, i + 1) == '\'') { text.Append("''"); i += 2; }
                        else if (sql[i] == '\'') { i++; break; }
                        else text.Append(sql[i++]);
                    }
                    tokens.Add(new Token(TokenKind.String, text.Append('\'').ToString()));
                }
                else if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    var text = new StringBuilder();
                    i++;
                    while (i < sql.Length)
                    {
                        if (sql[i] == close && At(sql, i + 1) == close) { text.Append(close); i += 2; }
                        else if (sql[i] == close) { i++; break; }
                        else text.Append(sql[i++]);
                    }
                    tokens.Add(new Token(TokenKind.Quoted, text.ToString()));
                }
                else if (c == '@')
                {
                    i++;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@')) i++;
                    tokens.Add(new Token(TokenKind.Variable, sql.Substring(start, i - start)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '#' || sql[i] == '$')) i++;
                    tokens.Add(new Token(TokenKind.Identifier, sql.Substring(start, i - start)));
                }
                else if (char.IsDigit(c))
                {
                    while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    tokens.Add(new Token(TokenKind.Number, sql.Substring(start, i - start)));
                }
                else
                {
                    string two = i + 1 < sql.Length ? sql.Substring(i, 2) : string.Empty;
                    if (two == "<>" || two == "<=" || two == ">=" || two == "!=" || two == "::")
                    {
                        tokens.Add(new Token(TokenKind.Punct, two));
                        i += 2;
                    }
                    else
                    {
                        tokens.Add(new Token(TokenKind.Punct, c.ToString()));
                        i++;
                    }
                }
            }

            return tokens;
        }

        private static char At(string s, int i) => i < s.Length ? s[i] : '\0';

        /// <summary>Splits a batch at the semicolons outside parentheses and rewrites each statement.</summary>
        public static List<Statement> Rewrite(string batch, bool unionsAsText = false)
        {
            var statements = new List<Statement>();
            var current = new List<Token>();
            var all = Tokenize(batch);
            var words = Significant(all);
            if (words.Count > 1 && words[0].Is("CREATE") && words[1].Is("FUNCTION"))
            {
                // A function body is one statement, its semicolons included.
                Add(statements, all, false);
                return statements;
            }

            int depth = 0;
            foreach (Token t in all)
            {
                if (t.Is("(")) depth++;
                if (t.Is(")")) depth--;
                if (t.Is(";") && depth == 0)
                {
                    Add(statements, current, unionsAsText);
                    current = new List<Token>();
                }
                else
                {
                    current.Add(t);
                }
            }

            Add(statements, current, unionsAsText);
            return statements;
        }

        private static void Add(List<Statement> statements, List<Token> tokens, bool unionsAsText)
        {
            if (tokens.All(t => t.Kind == TokenKind.Space))
            {
                return;
            }

            var statement = new Statement();
            foreach (Token t in tokens.Where(t => t.Kind == TokenKind.Variable))
            {
                statement.Variables.Add(t.Text.Substring(1));
            }

            if (unionsAsText)
            {
                tokens = UnionsAsText(tokens);
            }

            statement.Sql = RewriteStatement(tokens, statement);
            statements.Add(statement);
        }

        private static string RewriteStatement(List<Token> tokens, Statement statement)
        {
            var words = Significant(tokens);
            if (words.Count > 0 && words[0].Is("DBCC"))
            {
                // Files and logs are PostgreSQL's business: DBCC does nothing here.
                return "SELECT 1 WHERE false";
            }

            if (words.Count > 2 && words[0].Is("CREATE") && words[1].Is("FUNCTION"))
            {
                return CreateFunction(tokens);
            }

            if (words.Count > 0 && words[0].Is("IF"))
            {
                return IfExists(tokens, statement);
            }

            if (words.Count > 2 && words[0].Is("DROP") && (words[1].Is("TABLE") || words[1].Is("VIEW")))
            {
                // SQL Server drops a table or view that other views use; PostgreSQL drops those views too.
                return Join(RewriteTokens(tokens)) + " CASCADE";
            }

            if (words.Count > 2 && words[0].Is("CREATE") && (words[1].Is("TABLE") || words[1].Is("VIEW")))
            {
                int at = tokens.IndexOf(words[2]);
                var name = tokens.Skip(at).TakeWhile(t => t.Kind != TokenKind.Space && !t.Is("(")).ToList();
                statement.CreatedObject = name.Where(t => t.Kind != TokenKind.Punct).Last().Text;
            }

            return Join(RewriteTokens(tokens));
        }

        private static List<Token> Significant(List<Token> tokens) => tokens.Where(t => t.Kind != TokenKind.Space).ToList();

        private static string Join(IEnumerable<Token> tokens) => string.Concat(tokens.Select(t => t.Text)).Trim();

        /// <summary>IF [NOT] EXISTS (query) statement, as a PL/pgSQL block.</summary>
        private static string IfExists(List<Token> tokens, Statement statement)
        {
            int i = tokens.FindIndex(t => t.Is("EXISTS"));
            int open = tokens.FindIndex(i, t => t.Is("("));
            int close = Matching(tokens, open);
            string condition = Join(RewriteTokens(tokens.Skip(i).Take(close - i + 1).ToList()));
            string body = RewriteStatement(tokens.Skip(close + 1).ToList(), statement);
            return "DO $standin$ BEGIN IF " + condition + " THEN " + body + "; END IF; END $standin$";
        }

        /// <summary>
        /// CREATE FUNCTION name (@p type, ...) RETURNS @t TABLE (columns) AS BEGIN INSERT INTO @t
        /// query; RETURN; END becomes a PostgreSQL SQL function returning that table.
        /// </summary>
        private static string CreateFunction(List<Token> tokens)
        {
            var rewritten = RewriteTokens(tokens);
            string text = Join(rewritten);
            var m = Regex.Match(text,
                @"^CREATE\s+FUNCTION\s+(?<name>\S+?)\s*\((?<params>.*?)\)\s*RETURNS\s+@\w+\s+TABLE\s*\((?<cols>.*?)\)\s*AS\s+BEGIN\s+INSERT\s+(?:INTO\s+)?@\w+\s+(?<query>.*?);?\s*RETURN\s*;?\s*END$",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success)
            {
                throw new NotSupportedException("CREATE FUNCTION: only the form RETURNS @table TABLE (...) AS BEGIN INSERT INTO @table SELECT ...; RETURN; END is carried");
            }

            string parameters = Regex.Replace(m.Groups["params"].Value, @"@(\w+)", "$1");
            string query = Regex.Replace(m.Groups["query"].Value, @"@(\w+)", "$1");
            return "CREATE OR REPLACE FUNCTION " + m.Groups["name"].Value + "(" + parameters + ") RETURNS TABLE (" + m.Groups["cols"].Value
                + ") AS $standin$ " + query + " $standin$ LANGUAGE sql SET search_path = dbo, standin, public";
        }

        private static int Matching(List<Token> tokens, int open)
        {
            int depth = 0;
            for (int i = open; i < tokens.Count; i++)
            {
                if (tokens[i].Is("(")) depth++;
                if (tokens[i].Is(")") && --depth == 0) return i;
            }

            throw new FormatException("unbalanced parentheses");
        }

        private static List<Token> RewriteTokens(List<Token> input)
        {
            var tokens = input.Select(t => new Token(t.Kind, t.Text)).ToList();
            ForXmlPath(tokens);
            for (int i = 0; i < tokens.Count; i++)
            {
                Token t = tokens[i];
                if (t.Kind == TokenKind.Quoted)
                {
                    // [name] names are case-insensitive in SQL Server: fold them as PostgreSQL folds plain names.
                    if (TypeWords.Contains(t.Text))
                    {
                        t.Kind = TokenKind.Identifier;
                    }
                    else
                    {
                        t.Text = "\"" + t.Text.ToLowerInvariant().Replace("\"", "\"\"") + "\"";
                        if (i > 0 && tokens[i - 1].Kind != TokenKind.Space && !tokens[i - 1].Is(".") && !tokens[i - 1].Is("(") && !tokens[i - 1].Is(","))
                        {
                            t.Text = " " + t.Text;
                        }
                    }
                }

                if (t.Kind == TokenKind.Identifier)
                {
                    RewriteWord(tokens, i);
                }
                else if (t.Kind == TokenKind.String && i > 0 && tokens[i - 1].Kind == TokenKind.Identifier && tokens[i - 1].Text.Length > 0)
                {
                    t.Text = " " + t.Text;
                }
            }

            return tokens;
        }

        private static int Next(List<Token> tokens, int i)
        {
            for (int j = i + 1; j < tokens.Count; j++)
            {
                if (tokens[j].Kind != TokenKind.Space) return j;
            }

            return -1;
        }

        private static int Previous(List<Token> tokens, int i)
        {
            for (int j = i - 1; j >= 0; j--)
            {
                if (tokens[j].Kind != TokenKind.Space) return j;
            }

            return -1;
        }

        private static void RewriteWord(List<Token> tokens, int i)
        {
            Token t = tokens[i];
            int next = Next(tokens, i);
            Token after = next >= 0 ? tokens[next] : null;
            string word = t.Text.ToLowerInvariant();

            // bom_report.dbo.name: one database a PostgreSQL database, so the database part goes.
            int n2 = after != null && after.Is(".") ? Next(tokens, next) : -1;
            int n3 = n2 >= 0 ? Next(tokens, n2) : -1;
            if (n3 >= 0 && tokens[n3].Is(".") && word != "dbo"
                && string.Equals(tokens[n2].Text.Trim('"', ' '), "dbo", StringComparison.OrdinalIgnoreCase))
            {
                t.Text = string.Empty;
                after.Text = string.Empty;
                return;
            }

            switch (word)
            {
                case "nvarchar":
                case "varchar":
                case "nchar":
                    if (after != null && after.Is("("))
                    {
                        int close = Matching(tokens, next);
                        if (tokens.Skip(next).Take(close - next).Any(x => x.Is("max")))
                        {
                            t.Text = "text";
                            for (int k = next; k <= close; k++) tokens[k].Text = string.Empty;
                            return;
                        }
                    }

                    t.Text = word == "nchar" ? "char" : "varchar";
                    return;
                case "ntext":
                    t.Text = "text";
                    return;
                case "datetime":
                case "datetime2":
                    // SQL Server keeps datetime2 to 100 ns by default and rounds datetime to steps
                    // of .000, .003 and .007 seconds. Both become timestamp(3) here, kept to whole
                    // milliseconds.
                    t.Text = "timestamp(3)";
                    return;
                case "tinyint":
                    // SQL Server's tinyint holds only 0 to 255. As smallint, negative values and
                    // values up to 32767 are taken without error.
                    t.Text = "smallint";
                    return;
                case "uniqueidentifier":
                    t.Text = "uuid";
                    return;
                case "bit":
                    t.Text = "boolean";
                    return;
                case "identity":
                    if (after != null && after.Is("("))
                    {
                        int close = Matching(tokens, next);
                        for (int k = next; k <= close; k++) tokens[k].Text = string.Empty;
                    }

                    // The seed and increment of IDENTITY(seed, increment) are blanked, so
                    // numbering starts at 1 and steps by 1 whatever they were. BY DEFAULT also
                    // accepts explicit values in the column, which SQL Server refuses unless
                    // IDENTITY_INSERT is on.
                    t.Text = "GENERATED BY DEFAULT AS IDENTITY";
                    return;
                case "count":
                    if (after != null && after.Is("("))
                    {
                        // count() is bigint in PostgreSQL and int in SQL Server.
                        int close = Matching(tokens, next);
                        tokens[close].Text = ")::int";
                    }

                    return;
                case "like":
                    Like(tokens, i, next);
                    return;
                case "limit":
                case "offset":
                    // Plain names in SQL Server, reserved words in PostgreSQL.
                    t.Text = "\"" + word + "\"";
                    return;
                case "primary":
                    // SQL Server takes a table's PRIMARY KEY (...) without the comma before it.
                    int prev = Previous(tokens, i);
                    int key = Next(tokens, next);
                    if (after != null && after.Is("KEY") && key >= 0 && tokens[key].Is("(") && prev >= 0 && !tokens[prev].Is(",") && !tokens[prev].Is("("))
                    {
                        t.Text = ", PRIMARY";
                    }

                    return;
            }
        }

        /// <summary>
        /// LIKE is case-insensitive in SQL Server. A pattern with [...] classes becomes a regular
        /// expression; any other becomes ILIKE.
        /// </summary>
        private static void Like(List<Token> tokens, int i, int next)
        {
            Token pattern = next >= 0 ? tokens[next] : null;
            if (pattern == null || pattern.Kind != TokenKind.String || !pattern.Text.Contains('['))
            {
                tokens[i].Text = "ILIKE";
                return;
            }

            char escape = '\0';
            int esc = Next(tokens, next);
            if (esc >= 0 && tokens[esc].Is("ESCAPE"))
            {
                int lit = Next(tokens, esc);
                escape = tokens[lit].Text.Trim('\'')[0];
                for (int k = next + 1; k <= lit; k++) tokens[k].Text = string.Empty;
            }

            string body = pattern.Text.Substring(1, pattern.Text.Length - 2).Replace("''", "'");
            var regex = new StringBuilder("^");
            for (int k = 0; k < body.Length; k++)
            {
                char c = body[k];
                if (escape != '\0' && c == escape && k + 1 < body.Length)
                {
                    regex.Append(Regex.Escape(body[++k].ToString()));
                }
                else if (c == '%') regex.Append(".*");
                else if (c == '_') regex.Append('.');
                else if (c == '[')
                {
                    int end = body.IndexOf(']', k + 1);
                    regex.Append(body, k, end - k + 1);
                    k = end;
                }
                else regex.Append(Regex.Escape(c.ToString()));
            }

            int prev = Previous(tokens, i);
            bool not = prev >= 0 && tokens[prev].Is("NOT");
            if (not) tokens[prev].Text = string.Empty;
            tokens[i].Text = not ? "!~*" : "~*";
            pattern.Text = " '" + regex.Append('$').ToString().Replace("'", "''") + "'";
        }

        /// <summary>
        /// SQL Server unions an int column with a string column by converting the strings;
        /// PostgreSQL refuses to. For a statement it refused, every column of every union branch
        /// is made text, keeping its name.
        /// </summary>
        private static List<Token> UnionsAsText(List<Token> input)
        {
            var tokens = input.Select(t => new Token(t.Kind, t.Text)).ToList();
            var depth = new int[tokens.Count];
            for (int i = 0, d = 0; i < tokens.Count; i++)
            {
                if (tokens[i].Is("(")) d++;
                depth[i] = d;
                if (tokens[i].Is(")")) d--;
            }

            var selects = new SortedSet<int>();
            for (int i = 0; i < tokens.Count; i++)
            {
                if (!tokens[i].Is("UNION")) continue;
                int prev = Previous(tokens, i);
                int left = tokens[prev].Is(")")
                    ? tokens.FindIndex(OpenOf(tokens, prev), t => t.Is("SELECT"))
                    : tokens.FindLastIndex(i, k => k.Is("SELECT") && depth[tokens.IndexOf(k)] == depth[i]);
                int next = Next(tokens, i);
                if (tokens[next].Is("ALL")) next = Next(tokens, next);
                int right = tokens[next].Is("(") ? tokens.FindIndex(next, t => t.Is("SELECT")) : next;
                if (left >= 0) selects.Add(left);
                if (right >= 0) selects.Add(right);
            }

            foreach (int select in selects.Reverse())
            {
                int d = depth[select];
                int start = Next(tokens, select);
                if (tokens[start].Is("DISTINCT") || tokens[start].Is("ALL")) start = Next(tokens, start);
                int end = start;
                while (end < tokens.Count && !(depth[end] == d && (tokens[end].Is("FROM") || tokens[end].Is("UNION") || tokens[end].Is("WHERE") || tokens[end].Is(")"))))
                {
                    end++;
                }

                var items = new List<List<Token>>();
                var item = new List<Token>();
                for (int k = start; k < end; k++)
                {
                    if (tokens[k].Is(",") && depth[k] == d) { items.Add(item); item = new List<Token>(); }
                    else item.Add(tokens[k]);
                }

                items.Add(item);
                var list = new List<Token>();
                foreach (var it in items)
                {
                    if (list.Count > 0) list.Add(new Token(TokenKind.Punct, ","));
                    list.AddRange(CastToText(it));
                }

                list.Add(new Token(TokenKind.Space, " "));
                tokens.RemoveRange(start, end - start);
                tokens.InsertRange(start, list);
                // Depths after the change are no longer needed: branches are done from the back.
                var shifted = new int[tokens.Count];
                Array.Copy(depth, shifted, Math.Min(start, depth.Length));
                for (int k = start; k < start + list.Count; k++) shifted[k] = d;
                Array.Copy(depth, end, shifted, start + list.Count, depth.Length - end);
                depth = shifted;
            }

            return tokens;
        }

        private static int OpenOf(List<Token> tokens, int close)
        {
            int depth = 0;
            for (int k = close; k >= 0; k--)
            {
                if (tokens[k].Is(")")) depth++;
                if (tokens[k].Is("(") && --depth == 0) return k;
            }

            return 0;
        }

        private static List<Token> CastToText(List<Token> item)
        {
            var words = item.Where(t => t.Kind != TokenKind.Space).ToList();
            if (words.Count == 0) return item;
            List<Token> expr;
            Token alias = null;
            int asAt = words.FindLastIndex(t => t.Is("AS"));
            if (asAt > 0)
            {
                expr = words.Take(asAt).ToList();
                alias = words[asAt + 1];
            }
            else if (words.Count > 1 && (words[^1].Kind == TokenKind.Quoted || words[^1].Kind == TokenKind.Identifier) && !words[^2].Is("."))
            {
                expr = words.Take(words.Count - 1).ToList();
                alias = words[^1];
            }
            else
            {
                expr = words;
                alias = words.Count > 0 && (words[^1].Kind == TokenKind.Quoted || words[^1].Kind == TokenKind.Identifier) && !words[^1].Is("null") ? words[^1] : null;
            }

            var result = new List<Token> { new Token(TokenKind.Space, " "), new Token(TokenKind.Punct, "(") };
            foreach (Token t in expr)
            {
                result.Add(t);
                result.Add(new Token(TokenKind.Space, " "));
            }

            result.Add(new Token(TokenKind.Punct, ")"));
            result.Add(new Token(TokenKind.Punct, "::text"));
            if (alias != null)
            {
                result.Add(new Token(TokenKind.Identifier, " AS"));
                result.Add(new Token(TokenKind.Space, " "));
                result.Add(new Token(alias.Kind, alias.Text));
            }

            return result;
        }

        /// <summary>
        /// (SELECT expr [AS [data()]] FROM ... FOR XML PATH('')) joins the values into one string:
        /// with spaces for data(), else with nothing between them.
        /// </summary>
        private static void ForXmlPath(List<Token> tokens)
        {
            for (int i = 0; i < tokens.Count; i++)
            {
                int x = Next(tokens, i);
                if (!tokens[i].Is("FOR") || x < 0 || !tokens[x].Is("XML"))
                {
                    continue;
                }

                int path = Next(tokens, x);
                int close = Matching(tokens, Next(tokens, path));
                // The enclosing parenthesis, then its SELECT and that SELECT's FROM.
                int depth = 0, open = -1;
                for (int k = i - 1; k >= 0; k--)
                {
                    if (tokens[k].Is(")")) depth++;
                    if (tokens[k].Is("(") && depth-- == 0) { open = k; break; }
                }

                int select = Next(tokens, open);
                int from = -1;
                depth = 0;
                for (int k = select + 1; k < i; k++)
                {
                    if (tokens[k].Is("(")) depth++;
                    if (tokens[k].Is(")")) depth--;
                    if (depth == 0 && tokens[k].Is("FROM")) { from = k; break; }
                }

                var list = tokens.Skip(select + 1).Take(from - select - 1).ToList();
                int alias = list.FindLastIndex(t => t.Kind == TokenKind.Quoted && t.Text == "data()");
                string separator = alias >= 0 ? "' '" : "''";
                if (alias >= 0)
                {
                    int asWord = list.FindLastIndex(alias, t => t.Is("AS"));
                    list = list.Take(asWord >= 0 ? asWord : alias).ToList();
                }

                for (int k = i; k <= close; k++) tokens[k].Text = string.Empty;
                tokens.RemoveRange(select + 1, from - select - 1);
                tokens.Insert(select + 1, new Token(TokenKind.Punct, " string_agg(("));
                tokens.InsertRange(select + 2, list);
                tokens.Insert(select + 2 + list.Count, new Token(TokenKind.Punct, ")::text, " + separator + ") "));
                i = select + 3 + list.Count;
            }
        }
    }
}
