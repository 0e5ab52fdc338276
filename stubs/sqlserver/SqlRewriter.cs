// Part of the TDS stand-in for SQL Server (see Program.cs): splits a T-SQL batch into statements
// and changes each only where PostgreSQL cannot take it as written. It works on tokens, so string
// literals and quoted names are never touched.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    enum K { Space, Word, Var, Global, Str, QIdent, Num, Op, LParen, RParen, Comma, Semi, Raw }

    sealed class Tok
    {
        public readonly K Kind;
        public readonly string Text;
        public Tok(K kind, string text) { Kind = kind; Text = text; }
        public string Low => Text.ToLowerInvariant();
        public bool Is(string word) => Kind == K.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
    }

    static class SqlRewriter
    {
        static bool IdentStart(char c) => char.IsLetter(c) || c == '_' || c == '#';
        static bool IdentChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '#' || c == '$';

        public static List<Tok> Tokenize(string s)
        {
            var list = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                int st = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < n && char.IsWhiteSpace(s[i])) i++;
                    list.Add(new Tok(K.Space, s.Substring(st, i - st)));
                }
                else if (c == '-' && i + 1 < n && s[i + 1] == '-')
                {
                    while (i < n && s[i] != '\n') i++;
                    list.Add(new Tok(K.Space, " "));
                }
                else if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? n : e + 2;
                    list.Add(new Tok(K.Space, " "));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
                {
                    if (c != '\'') st = ++i;               // N'...' is an ordinary string here
                    i++;
                    while (i < n && !(s[i] == '\'' && (i + 1 >= n || s[i + 1] != '\''))) i += s[i] == '\'' ? 2 : 1;
                    i = Math.Min(i + 1, n);
                    list.Add(new Tok(K.Str, s.Substring(st, i - st)));
                }
                else if (c == '"')
                {
                    i++;
                    while (i < n && !(s[i] == '"' && (i + 1 >= n || s[i + 1] != '"'))) i += s[i] == '"' ? 2 : 1;
                    i = Math.Min(i + 1, n);
                    list.Add(new Tok(K.QIdent, s.Substring(st, i - st)));
                }
                else if (c == '[')
                {
                    var name = new StringBuilder();
                    for (i++; i < n; i++)
                    {
                        if (s[i] == ']') { if (i + 1 < n && s[i + 1] == ']') { name.Append(']'); i++; continue; } i++; break; }
                        name.Append(s[i]);
                    }
                    string nm = name.ToString();
                    // [name] becomes a plain name (PostgreSQL folds it like the others); other names are quoted
                    if (nm.Length > 0 && IdentStart(nm[0]) && nm.All(IdentChar)) list.Add(new Tok(K.Word, nm));
                    else list.Add(new Tok(K.QIdent, "\"" + nm.ToLowerInvariant().Replace("\"", "\"\"") + "\""));
                }
                else if (c == '@')
                {
                    i++;
                    bool global = i < n && s[i] == '@';
                    if (global) i++;
                    while (i < n && IdentChar(s[i])) i++;
                    list.Add(new Tok(global ? K.Global : K.Var, s.Substring(st, i - st)));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '+' || s[i + 1] == '-') && i + 2 < n && char.IsDigit(s[i + 2]))))
                    {
                        i += 2;
                        while (i < n && char.IsDigit(s[i])) i++;
                    }
                    // A hex literal such as 0x1F is not read as one token here, while SQL Server
                    // reads it as a binary constant.
                    list.Add(new Tok(K.Num, s.Substring(st, i - st)));
                }
                else if (IdentStart(c))
                {
                    while (i < n && IdentChar(s[i])) i++;
                    list.Add(new Tok(K.Word, s.Substring(st, i - st)));
                }
                else if (c == '(') { i++; list.Add(new Tok(K.LParen, "(")); }
                else if (c == ')') { i++; list.Add(new Tok(K.RParen, ")")); }
                else if (c == ',') { i++; list.Add(new Tok(K.Comma, ",")); }
                else if (c == ';') { i++; list.Add(new Tok(K.Semi, ";")); }
                else
                {
                    string two = i + 1 < n ? s.Substring(i, 2) : "";
                    i += two is "<>" or "!=" or ">=" or "<=" or "||" or "::" or "!<" or "!>" ? 2 : 1;
                    list.Add(new Tok(K.Op, s.Substring(st, i - st)));
                }
            }
            return list;
        }

        // Splits a batch into statements: at ';' and where T-SQL starts a new statement without one.
        public static List<List<Tok>> Split(List<Tok> toks)
        {
            var res = new List<List<Tok>>();
            var cur = new List<Tok>();
            int depth = 0, caseDepth = 0;
            string first = null, prev = null;
            bool values = false;
            for (int i = 0; i < toks.Count; i++)
            {
                var t = toks[i];
                if (t.Kind == K.Space) { if (first != null) cur.Add(t); continue; }
                bool boundary = false;
                if (depth == 0 && t.Kind == K.Semi) boundary = true;
                else if (t.Kind == K.Word)
                {
                    string w = t.Low;
                    bool inCase = caseDepth > 0;
                    if (w == "case") caseDepth++;
                    else if (w == "end" && caseDepth > 0) caseDepth--;
                    if (!inCase && depth == 0 && first != null && Starts(w, first, prev, values, toks, i)) boundary = true;
                }
                if (boundary)
                {
                    if (first != null) res.Add(cur);
                    cur = new List<Tok>();
                    first = null; prev = null; values = false;
                    if (t.Kind == K.Semi) continue;
                }
                if (t.Kind == K.LParen) depth++;
                else if (t.Kind == K.RParen) depth--;
                if (t.Is("values")) values = true;
                cur.Add(t);
                first ??= t.Low;
                prev = t.Low;
            }
            if (first != null) res.Add(cur);
            return res;
        }

        static bool Starts(string w, string first, string prev, bool values, List<Tok> toks, int i)
        {
            switch (w)
            {
                case "select":
                    return !(prev is "union" or "all" or "except" or "intersect" or "(") && !(first == "insert" && !values);
                case "set":
                    int nx = NextSig(toks, i);
                    return first != "update" || (nx >= 0 && toks[nx].Kind == K.Var);
                case "insert": case "update": case "delete": case "begin": case "end": case "commit": case "rollback":
                case "declare": case "if": case "else": case "return":
                    return true;
            }
            return false;
        }

        public static int NextSig(List<Tok> t, int i)
        {
            for (i++; i < t.Count; i++) if (t[i].Kind != K.Space) return i;
            return -1;
        }

        static int PrevSig(List<Tok> t, int i)
        {
            for (i--; i >= 0; i--) if (t[i].Kind != K.Space) return i;
            return -1;
        }

        static int Match(List<Tok> t, int open)
        {
            int d = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].Kind == K.LParen) d++;
                else if (t[i].Kind == K.RParen && --d == 0) return i;
            }
            return t.Count;
        }

        public static string Text(IEnumerable<Tok> t) => string.Concat(t.Select(x => x.Text));

        // Ranges [start, end) of the depth-0 comma-separated parts of t[from..to).
        public static List<(int s, int e)> Parts(List<Tok> t, int from, int to)
        {
            var res = new List<(int, int)>();
            int d = 0, st = from;
            for (int i = from; i < to; i++)
            {
                if (t[i].Kind == K.LParen) d++;
                else if (t[i].Kind == K.RParen) d--;
                else if (d == 0 && t[i].Kind == K.Comma) { res.Add((st, i)); st = i + 1; }
            }
            res.Add((st, to));
            return res;
        }

        static readonly HashSet<string> ListEnd = new() { "from", "into", "where", "group", "order", "having", "union", "except", "intersect", "for", "option" };

        // End of the select list that starts after t[sel] (a depth-0 FROM/WHERE/..., the closing paren or the end).
        static int SelectListEnd(List<Tok> t, int sel)
        {
            for (int j = sel + 1, d = 0; j < t.Count; j++)
            {
                var x = t[j];
                if (x.Kind == K.LParen) d++;
                else if (x.Kind == K.RParen) { if (d == 0) return j; d--; }
                else if (d == 0 && (x.Kind == K.Semi || (x.Kind == K.Word && ListEnd.Contains(x.Low)))) return j;
            }
            return t.Count;
        }

        // Rewrites one statement for PostgreSQL. resolve turns @variables/@@globals into SQL literals.
        public static string Rewrite(List<Tok> input, Func<Tok, string> resolve)
        {
            var t = input.Select(x => x.Kind is K.Var or K.Global ? new Tok(K.Raw, resolve(x)) : x).ToList();
            int f = NextSig(t, -1);
            if (f >= 0 && t[f].Is("delete"))
            {
                int g = NextSig(t, f);          // T-SQL's "delete t where ..." has no FROM
                if (g >= 0 && !t[g].Is("from")) t.Insert(g, new Tok(K.Raw, "from "));
            }
            SelectLists(t);
            DerivedTableAliases(t);
            Converts(t);
            return Text(t);
        }

        // "alias = expr" in a select list -> "expr as alias".
        static void SelectLists(List<Tok> t)
        {
            for (int i = t.Count - 1; i >= 0; i--)
            {
                if (!t[i].Is("select")) continue;
                int end = SelectListEnd(t, i);
                int k = NextSig(t, i);
                if (k < 0 || k >= end) continue;
                if (t[k].Is("distinct") || t[k].Is("all")) k = NextSig(t, k);
                var parts = Parts(t, k, end);
                for (int p = parts.Count - 1; p >= 0; p--)
                {
                    var (s, e) = parts[p];
                    int a = NextSig(t, s - 1), b = a < 0 ? -1 : NextSig(t, a);
                    if (a < 0 || b < 0 || b >= e || t[b].Kind != K.Op || t[b].Text != "=") continue;
                    string alias;
                    if (t[a].Kind is K.Word or K.QIdent) alias = t[a].Text;
                    else if (t[a].Kind == K.Str) alias = "\"" + t[a].Text.Substring(1, t[a].Text.Length - 2).Replace("''", "'").Replace("\"", "\"\"") + "\"";
                    else continue;
                    t.Insert(e, new Tok(K.Raw, " as " + alias + " "));
                    t.RemoveRange(a, b - a + 1);
                }
            }
        }

        static readonly HashSet<string> AfterDerived = new() { "where", "group", "order", "having", "union", "except", "intersect", "limit", "join", "inner", "left", "right", "full", "cross", "on" };

        // A derived table needs an alias in PostgreSQL 15: "from (select ...) where" -> "from (select ...) _t1 where".
        static void DerivedTableAliases(List<Tok> t)
        {
            int n = 0;
            for (int i = t.Count - 1; i >= 0; i--)
            {
                if (t[i].Kind != K.LParen) continue;
                int p = PrevSig(t, i), q = NextSig(t, i);
                if (p < 0 || q < 0 || !(t[p].Is("from") || t[p].Is("join")) || !t[q].Is("select")) continue;
                int m = Match(t, i);
                if (m >= t.Count) continue;
                int r = NextSig(t, m);
                // A derived table without an alias gets one, so these statements run here although
                // SQL Server rejects them for the missing alias.
                if (r < 0 || t[r].Kind is K.RParen or K.Semi or K.Comma || (t[r].Kind == K.Word && AfterDerived.Contains(t[r].Low)))
                    t.Insert(m + 1, new Tok(K.Raw, " _t" + (++n)));
            }
        }


        // convert(type, x[, style]) -> cast(x as pgtype), or to_char for style 121 (ODBC canonical
        // with milliseconds) into a string type.
        static void Converts(List<Tok> t)
        {
            for (int i = t.Count - 1; i >= 0; i--)
            {
                if (!t[i].Is("convert")) continue;
                int a = NextSig(t, i);
                if (a < 0 || t[a].Kind != K.LParen) continue;
                int b = Match(t, a);
                if (b >= t.Count) continue;
                var args = Parts(t, a + 1, b).Select(r => Text(t.Skip(r.s).Take(r.e - r.s)).Trim()).ToList();
                if (args.Count < 2) continue;
                string repl = Convert(args[0], args[1], args.Count > 2 ? args[2].Trim('\'', ' ') : null);
                t.RemoveRange(i, b - i + 1);
                t.Insert(i, new Tok(K.Raw, repl));
            }
        }

        static string Convert(string type, string expr, string style)
        {
            var m = Regex.Match(Regex.Replace(type.ToLowerInvariant(), @"\s+", ""), @"^(\w+)(?:\((.*)\))?$");
            string bt = m.Groups[1].Value, len = m.Groups[2].Value;
            bool str = bt == "varchar";
            // A style is honoured only for 121 into varchar and every other style is dropped,
            // while SQL Server formats by styles such as 103 or 112.
            if (str && style == "121")
            {
                string s = "to_char((" + expr + ")::timestamp,'YYYY-MM-DD HH24:MI:SS.MS')";
                return len is "" or "max" ? s : "substr(" + s + ",1," + len + ")";
            }
            string pg = bt switch
            {
                "float" => "double precision",
                "decimal" => len == "" ? "numeric" : "numeric(" + len + ")",
                "datetime" => "timestamp",
                "varchar" => len is "" or "max" ? "text" : "varchar(" + len + ")",
                _ => type,
            };
            return "cast(" + expr + " as " + pg + ")";
        }

        // A value as a PostgreSQL literal. Strings, dates and whole numbers within int range are
        // literals of unknown type, so that they convert to the column's type the way SQL Server
        // converts a parameter ('5' works for an int and for a varchar column); other numbers stay
        // numbers, so that an int column compares with them as with a bigint or decimal parameter.
        public static string Literal(object o)
        {
            switch (o)
            {
                case null: case DBNull: return "NULL";
                case bool b: return b ? "'1'" : "'0'";
                case long or decimal or double or float when !(o is long l && l >= int.MinValue && l <= int.MaxValue):
                    string num = ((IFormattable)o).ToString(null, CultureInfo.InvariantCulture);
                    return !double.IsFinite(System.Convert.ToDouble(o)) ? Quote(num) : num.StartsWith("-") ? "(" + num + ")" : num;
                case DateTime d: return "'" + d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
                case IFormattable f: return Quote(f.ToString(null, CultureInfo.InvariantCulture));
                default: return Quote(o.ToString());
            }
        }

        /// <summary>
        /// NUL characters are removed from strings, while SQL Server keeps them.
        /// </summary>
        static string Quote(string s) => "'" + s.Replace("\0", "").Replace("'", "''") + "'";
    }
}
