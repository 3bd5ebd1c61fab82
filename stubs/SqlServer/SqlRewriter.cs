// Stands in for Microsoft SQL Server: splits a T-SQL batch into statements and rewrites the T-SQL
// that the project sends and SQLite lacks (TOP n, RIGHT, ISNULL, SCOPE_IDENTITY, [brackets], N'..', date
// literals, CREATE TABLE types and IDENTITY), and gives SQLite the T-SQL functions GETDATE and LEN.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Mono.Data.Sqlite;

namespace SqlServer
{
    /// <summary>
    /// One statement of a T-SQL batch, rewritten for SQLite.
    /// </summary>
    internal sealed class SqlStatement
    {
        /// <summary>The SQLite text of the statement.</summary>
        public string Text;

        /// <summary>Its first keyword in upper case (SELECT, INSERT, UPDATE, DELETE, CREATE ...).</summary>
        public string Verb;

        /// <summary>The parameters it uses, each once, upper case with their '@' (as in <see cref="Text"/>).</summary>
        public List<string> Parameters = new List<string>();
    }

    /// <summary>
    /// Turns T-SQL into SQLite SQL, statement by statement.
    /// </summary>
    internal static class SqlRewriter
    {
        /// <summary>How datetime values are stored in SQLite: text that sorts and compares as time does.</summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private static readonly string[] s_DateFormats =
        {
            DateFormat, "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss",
            "yyyy/M/d H:mm:ss", "yyyy/M/d", "M/d/yyyy h:mm:ss tt", "M/d/yyyy H:mm:ss", "M/d/yyyy"
        };

        private static readonly HashSet<string> s_TextTypes = new HashSet<string>
        {
            "NVARCHAR", "VARCHAR", "NCHAR", "CHAR", "NTEXT", "TEXT"
        };

        #region Tokens

        private enum TokenKind { Word, Quoted, String, Number, Parameter, Symbol }

        private sealed class Token
        {
            public TokenKind Kind;
            public string Pre;   // white space and comments before the token
            public string Text;
            public string Upper { get { return Text.ToUpperInvariant(); } }
            public bool Is(string text) { return Kind == TokenKind.Symbol && Text == text; }
        }

        private static bool IsWordStart(char c)
        {
            return char.IsLetter(c) || c == '_' || c == '#' || c > 127;
        }

        private static bool IsWordChar(char c)
        {
            return IsWordStart(c) || char.IsDigit(c) || c == '$';
        }

        private static List<Token> Tokenize(string sql)
        {
            List<Token> tokens = new List<Token>();
            StringBuilder pre = new StringBuilder();
            int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                char next = i + 1 < n ? sql[i + 1] : '\0';
                if (char.IsWhiteSpace(c))
                {
                    pre.Append(c);
                    i++;
                    continue;
                }
                if (c == '-' && next == '-' || c == '/' && next == '*')
                {
                    int end = c == '-' ? sql.IndexOf('\n', i) : sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    end = end < 0 ? n : (c == '-' ? end : end + 2);
                    pre.Append(sql, i, end - i);
                    i = end;
                    continue;
                }
                int start = i;
                TokenKind kind;
                string text = null;
                if (c == '\'' || (c == 'N' || c == 'n') && next == '\'')
                {
                    // N'..' is the same text to SQLite.
                    if (c != '\'') start = ++i;
                    for (i++; i < n; i++)
                    {
                        if (sql[i] != '\'') continue;
                        if (i + 1 < n && sql[i + 1] == '\'') i++;
                        else break;
                    }
                    i = Math.Min(i + 1, n);
                    kind = TokenKind.String;
                }
                else if (c == '[' || c == '"')
                {
                    int end = sql.IndexOf(c == '[' ? ']' : '"', i + 1);
                    if (end < 0) end = n - 1;
                    text = "\"" + sql.Substring(i + 1, end - i - 1).Replace("\"", "\"\"") + "\"";
                    i = end + 1;
                    kind = TokenKind.Quoted;
                }
                else if (c == '@')
                {
                    for (i++; i < n && (IsWordChar(sql[i]) || sql[i] == '@'); i++) { }
                    kind = TokenKind.Parameter;
                }
                else if (IsWordStart(c))
                {
                    for (; i < n && IsWordChar(sql[i]); i++) { }
                    kind = TokenKind.Word;
                }
                else if (char.IsDigit(c) || c == '.' && char.IsDigit(next))
                {
                    for (; i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '.'); i++) { }
                    kind = TokenKind.Number;
                }
                else
                {
                    i++;
                    if ("<>=!|".IndexOf(c) >= 0 && i < n && "<>=|".IndexOf(sql[i]) >= 0) i++;
                    kind = TokenKind.Symbol;
                }
                tokens.Add(new Token { Kind = kind, Pre = pre.ToString(), Text = text ?? sql.Substring(start, i - start) });
                pre.Clear();
            }
            return tokens;
        }

        #endregion

        #region Splitting

        /// <summary>
        /// Splits a T-SQL batch into its statements, rewritten for SQLite. Statements end at ';', at a
        /// line "GO", and also where the next statement starts without ';' (INSERT ... SELECT ...).
        /// </summary>
        public static List<SqlStatement> Split(string sql)
        {
            List<SqlStatement> statements = new List<SqlStatement>();
            List<Token> current = new List<Token>();
            int depth = 0;
            bool hasValues = false;
            foreach (Token token in Tokenize(sql))
            {
                if (token.Is("(")) depth++;
                else if (token.Is(")")) depth--;
                if (depth == 0)
                {
                    string upper = token.Kind == TokenKind.Word ? token.Upper : null;
                    bool isGo = upper == "GO" && (token.Pre.Contains("\n") || statements.Count + current.Count == 0);
                    if (token.Is(";") || isGo)
                    {
                        Flush(current, statements);
                        hasValues = false;
                        continue;
                    }
                    if (upper != null && current.Count > 0 && StartsStatement(upper, current, hasValues))
                    {
                        Flush(current, statements);
                        hasValues = false;
                    }
                    if (upper == "VALUES") hasValues = true;
                }
                current.Add(token);
            }
            Flush(current, statements);
            return statements;
        }

        private static bool StartsStatement(string word, List<Token> current, bool hasValues)
        {
            switch (word)
            {
                case "INSERT":
                case "UPDATE":
                case "DELETE":
                case "CREATE":
                case "DROP":
                case "ALTER":
                    return true;
                case "SELECT":
                    string previous = current[current.Count - 1].Upper;
                    if (previous == "UNION" || previous == "ALL" || previous == "EXCEPT" || previous == "INTERSECT" || previous == "AS") return false;
                    // INSERT INTO t (...) SELECT ... is one statement.
                    return current[0].Upper != "INSERT" || hasValues;
                default:
                    return false;
            }
        }

        private static void Flush(List<Token> tokens, List<SqlStatement> statements)
        {
            if (tokens.Count == 0) return;
            statements.Add(Rewrite(tokens));
            tokens.Clear();
        }

        #endregion

        #region Rewriting

        private static SqlStatement Rewrite(List<Token> tokens)
        {
            SqlStatement statement = new SqlStatement();
            statement.Verb = tokens[0].Kind == TokenKind.Word ? tokens[0].Upper : "";
            bool isCreateTable = statement.Verb == "CREATE" && tokens.Count > 1 && tokens[1].Upper == "TABLE";
            for (int i = 0; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                bool isCall = i + 1 < tokens.Count && tokens[i + 1].Is("(");
                switch (token.Kind)
                {
                    case TokenKind.Parameter:
                        // T-SQL variable names ignore case.
                        token.Text = token.Upper;
                        if (!statement.Parameters.Contains(token.Text)) statement.Parameters.Add(token.Text);
                        break;
                    case TokenKind.String:
                        if (!isCreateTable) token.Text = NormalizeDateLiteral(token.Text);
                        break;
                    case TokenKind.Word:
                        string upper = token.Upper;
                        if (upper == "ISNULL" && isCall) token.Text = "IFNULL";
                        else if (upper == "SCOPE_IDENTITY" && isCall) token.Text = "last_insert_rowid";
                        else if (upper == "RIGHT" && isCall) token.Text = "TSQL_RIGHT";
                        else if (upper == "TOP" && IsSelectHead(tokens, i)) RewriteTop(tokens, i);
                        else if (isCreateTable) RewriteColumnType(tokens, i);
                        break;
                }
            }
            StringBuilder text = new StringBuilder(tokens[0].Text);
            for (int i = 1; i < tokens.Count; i++) text.Append(tokens[i].Pre).Append(tokens[i].Text);
            statement.Text = text.ToString();
            return statement;
        }

        private static bool IsSelectHead(List<Token> tokens, int i)
        {
            if (i < 1) return false;
            string previous = tokens[i - 1].Upper;
            return previous == "SELECT" || (previous == "DISTINCT" || previous == "ALL") && i > 1 && tokens[i - 2].Upper == "SELECT";
        }

        /// <summary>
        /// SELECT TOP n ... becomes SELECT ... LIMIT n, the LIMIT placed at the end of that SELECT:
        /// before the ')' that closes its sub-query, or at the end of the statement.
        /// </summary>
        private static void RewriteTop(List<Token> tokens, int i)
        {
            tokens[i].Text = "";
            int k = i + 1;
            bool parenthesized = k < tokens.Count && tokens[k].Is("(");
            if (parenthesized) tokens[k++].Text = "";
            string count = tokens[k].Text;
            tokens[k].Text = "";
            if (parenthesized) tokens[++k].Text = "";
            int depth = 0;
            for (k++; k < tokens.Count; k++)
            {
                if (tokens[k].Is("(")) depth++;
                else if (tokens[k].Is(")") && depth-- == 0) break;
            }
            tokens[k - 1].Text += " LIMIT " + count;
        }

        /// <summary>
        /// Column types of CREATE TABLE: "(max)" is dropped, text types compare without case
        /// (COLLATE NOCASE), and "int IDENTITY(1,1)" becomes SQLite's auto-numbered "INTEGER".
        /// </summary>
        private static void RewriteColumnType(List<Token> tokens, int i)
        {
            string upper = tokens[i].Upper;
            if (upper == "IDENTITY" && i + 1 < tokens.Count && tokens[i + 1].Is("("))
            {
                tokens[i - 1].Text = "INTEGER";
                for (int k = i; k < tokens.Count; k++)
                {
                    bool isEnd = tokens[k].Is(")");
                    tokens[k].Text = "";
                    if (isEnd) break;
                }
                return;
            }
            // A type follows a column name that follows '(' or ','.
            if (i < 2 || tokens[i - 1].Kind != TokenKind.Word && tokens[i - 1].Kind != TokenKind.Quoted) return;
            if (!tokens[i - 2].Is("(") && !tokens[i - 2].Is(",")) return;
            int last = i;
            if (i + 3 < tokens.Count && tokens[i + 1].Is("(") && tokens[i + 3].Is(")"))
            {
                if (tokens[i + 2].Upper == "MAX") tokens[i + 1].Text = tokens[i + 2].Text = tokens[i + 3].Text = "";
                last = i + 3;
            }
            if (s_TextTypes.Contains(upper)) tokens[last].Text += " COLLATE NOCASE";
        }

        /// <summary>
        /// A quoted date, as DateTime.ToString() writes it under the invariant or en-US culture or in
        /// ISO form, is rewritten in the stored form so that it compares with datetime columns.
        /// </summary>
        private static string NormalizeDateLiteral(string literal)
        {
            DateTime value;
            string body = literal.Substring(1, literal.Length - 2);
            if (TryParseDate(body, out value)) return "'" + value.ToString(DateFormat, CultureInfo.InvariantCulture) + "'";
            return literal;
        }

        /// <summary>Reads a date in one of the forms the project pastes into SQL or stores.</summary>
        public static bool TryParseDate(string text, out DateTime value)
        {
            value = DateTime.MinValue;
            return text.Length >= 8 && char.IsDigit(text[0]) &&
                DateTime.TryParseExact(text.Trim(), s_DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }

        #endregion

        #region T-SQL functions for SQLite

        /// <summary>Gives every SQLite connection opened afterwards GETDATE(), LEN(x) and TSQL_RIGHT(x,n).</summary>
        public static void RegisterFunctions()
        {
            SqliteFunction.RegisterFunction(typeof(GetDateFunction));
            SqliteFunction.RegisterFunction(typeof(LenFunction));
            SqliteFunction.RegisterFunction(typeof(RightFunction));
        }

        /// <summary>GETDATE(): the local time in the stored form.</summary>
        [SqliteFunction(Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
        private sealed class GetDateFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>LEN(x): the length of x without trailing blanks.</summary>
        [SqliteFunction(Name = "LEN", Arguments = 1, FuncType = FunctionType.Scalar)]
        private sealed class LenFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] == null || args[0] is DBNull) return null;
                return (long)Convert.ToString(args[0], CultureInfo.InvariantCulture).TrimEnd(' ').Length;
            }
        }

        /// <summary>RIGHT(x, n): the last n characters of x.</summary>
        [SqliteFunction(Name = "TSQL_RIGHT", Arguments = 2, FuncType = FunctionType.Scalar)]
        private sealed class RightFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] == null || args[0] is DBNull || args[1] == null || args[1] is DBNull) return null;
                string text = Convert.ToString(args[0], CultureInfo.InvariantCulture);
                int count = Math.Max(0, Convert.ToInt32(args[1], CultureInfo.InvariantCulture));
                return count >= text.Length ? text : text.Substring(text.Length - count);
            }
        }

        #endregion
    }
}
