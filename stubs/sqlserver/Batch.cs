// Part of the TDS stand-in for SQL Server (see Program.cs): runs one T-SQL batch (or the text of
// an sp_executesql call, or a stored procedure) on PostgreSQL and writes its results as TDS tokens.
// begin/commit/rollback tran, if, declare/set of @variables and return are carried out here;
// every other statement goes to PostgreSQL after SqlRewriter.Rewrite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;
using Npgsql;

namespace SqlServerStandIn
{
    sealed class Batch
    {
        readonly Session s;
        readonly Tds w;
        readonly bool rpc;                                     // inside an RPC: DONEINPROC, no closing DONE
        public readonly Dictionary<string, object> Params = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, object> vars = new(StringComparer.OrdinalIgnoreCase);
        bool batchTran;                                        // a transaction this batch began
        string current = "";
        public bool Failed;
        bool pending;                                          // a DONE waiting to know whether more follows
        int pStatus, pCmd;
        long pCount;

        public Batch(Session s, Tds w, bool rpc) { this.s = s; this.w = w; this.rpc = rpc; }

        public void Run(string sql)
        {
            current = sql;
            try
            {
                var st = SqlRewriter.Split(SqlRewriter.Tokenize(sql));
                // The first statement that fails ends the whole batch here, whereas SQL Server,
                // for most class 16 errors, ends only that statement and goes on with the rest of
                // the batch.
                for (int i = 0; i < st.Count;) i = Step(st, i);
            }
            catch (Exception e) { Fail(e); }
            Finish();
        }

        // The pages' stored procedures are PostgreSQL functions returning void (db/schema.sql).
        public void RunProc(string name, List<KeyValuePair<string, object>> ps)
        {
            try
            {
                current = "select " + name + "(" + string.Join(", ", ps.Select(p => p.Key.TrimStart('@').ToLowerInvariant() + " => " + SqlRewriter.Literal(p.Value))) + ")";
                // Any rows the function returns are read but never sent, unlike SQL Server, which
                // sends a procedure's result sets to the client.
                Query(current, false);
            }
            catch (Exception e) { Fail(e); }
            Finish();
        }

        static string First(List<Tok> t) => t.First(x => x.Kind != K.Space).Low;

        static bool BlockBegin(List<Tok> t)
        {
            var sig = t.Where(x => x.Kind != K.Space).ToList();
            return sig[0].Is("begin") && !(sig.Count > 1 && (sig[1].Is("tran") || sig[1].Is("transaction")));
        }

        // Index after the statement or begin...end block at j (with an if's else branch).
        static int Skip(List<List<Tok>> st, int j)
        {
            if (j >= st.Count) return j;
            if (BlockBegin(st[j]))
            {
                for (int d = 0; j < st.Count; j++)
                {
                    if (BlockBegin(st[j])) d++;
                    else if (First(st[j]) == "end" && --d == 0) return j + 1;
                }
                return j;
            }
            if (First(st[j]) == "if")
            {
                j = Skip(st, j + 1);
                return j < st.Count && First(st[j]) == "else" ? Skip(st, j + 1) : j;
            }
            return j + 1;
        }

        int Step(List<List<Tok>> st, int i)
        {
            var t = st[i];
            var sig = t.Where(x => x.Kind != K.Space).ToList();
            current = SqlRewriter.Text(t);
            switch (sig[0].Low)
            {
                case "begin":
                    if (!BlockBegin(t)) { s.Execute("begin"); s.InTran = batchTran = true; }
                    return i + 1;
                case "end":
                    return i + 1;
                case "commit": case "rollback":
                    s.InTran = batchTran = false;
                    s.Execute(sig[0].Low);
                    return i + 1;
                case "return":
                    // Any value after return is ignored here, while in SQL Server it becomes the
                    // return status.
                    return st.Count;
                case "else":                                   // reached after the if branch ran
                    return Skip(st, i + 1);
                case "if":
                    {
                        var cond = new List<Tok> { new Tok(K.Raw, "select case when ") };
                        cond.AddRange(t.Skip(t.IndexOf(sig[0]) + 1));
                        cond.Add(new Tok(K.Raw, " then 1 else 0 end"));
                        if (System.Convert.ToInt32(Scalar(cond)) == 1) return i + 1;
                        int j = Skip(st, i + 1);
                        return j < st.Count && First(st[j]) == "else" ? j + 1 : j;
                    }
                case "declare":
                    foreach (var (a, b) in SqlRewriter.Parts(sig, 1, sig.Count))
                    {
                        int eq = sig.FindIndex(a, b - a, x => x.Kind == K.Op && x.Text == "=");
                        // The declared type is ignored and the value is kept as PostgreSQL returns
                        // it, whereas SQL Server converts it to the declared type.
                        vars[sig[a].Text] = eq < 0 ? null : Scalar(Expr(sig, eq + 1, b));
                    }
                    return i + 1;
                case "set":
                    if (sig.Count > 2 && sig[1].Kind == K.Var && sig[2].Text == "=")
                        vars[sig[1].Text] = Scalar(Expr(sig, 3, sig.Count));
                    return i + 1;                              // other SET options do not apply here
            }
            current = SqlRewriter.Rewrite(t, Resolve);
            Query(current, true);
            return i + 1;
        }

        static List<Tok> Expr(List<Tok> sig, int from, int to)
        {
            var r = new List<Tok> { new Tok(K.Raw, "select ") };
            for (int k = from; k < to; k++) { r.Add(sig[k]); r.Add(new Tok(K.Space, " ")); }
            return r;
        }

        object Scalar(List<Tok> q)
        {
            current = SqlRewriter.Rewrite(q, Resolve);
            using var cmd = new NpgsqlCommand(current, s.Pg());
            object v = cmd.ExecuteScalar();
            return v is DBNull ? null : v;
        }

        string Resolve(Tok v)
        {
            if (v.Kind == K.Global)
            {
                // @@error is always 0 here, unlike SQL Server, where it holds the error number of
                // the last statement.
                if (v.Low == "@@error") return "0";            // a failed statement ends the batch
                // Any other @@global ends the batch with an error, while SQL Server supplies
                // values such as @@rowcount.
                throw new Exception(v.Text + " is not supported by the stand-in.");
            }
            if (vars.TryGetValue(v.Text, out var o) || Params.TryGetValue(v.Text, out o)) return SqlRewriter.Literal(o);
            throw new Exception("Must declare the scalar variable \"" + v.Text + "\".");
        }

        void Done(int status, int cmd, long count)
        {
            if (pending) w.Done(rpc ? 0xFF : 0xFD, pStatus | 0x01, pCmd, pCount);
            pending = true;
            pStatus = status; pCmd = cmd; pCount = count;
        }

        void Fail(Exception e)
        {
            string msg = e is PostgresException pe ? pe.MessageText : e.Message;
            Console.Error.WriteLine("[tds] error: " + msg + "\n[tds]   in: " + current.Trim());
            // A transaction this batch began is rolled back on any error, whereas SQL Server,
            // unless XACT_ABORT is on, leaves it open after a statement error.
            if (batchTran && s.InTran)
            {
                s.InTran = false;
                try { s.Execute("rollback"); } catch (Exception) { }
            }
            if (pending) { w.Done(rpc ? 0xFF : 0xFD, pStatus | 0x01, pCmd, pCount); pending = false; }
            w.Error(msg);
            Failed = true;
        }

        void Finish()
        {
            if (rpc) { if (pending) w.Done(0xFF, pStatus | 0x01, pCmd, pCount); }
            else if (pending && !Failed) w.Done(0xFD, pStatus, pCmd, pCount);
            else w.Done(0xFD, Failed ? 0x02 : 0, 0, 0);
            pending = false;
        }

        enum Col { I4, I8, F8, Dec, Date, Str }

        /// <summary>
        /// Only int, bigint, float, decimal and datetime get a TDS type of their own. Every other
        /// .NET type, bool and short included, goes out as nvarchar(max) text, where SQL Server
        /// would send bit, smallint and so on.
        /// </summary>
        static Col ColOf(Type t) =>
            t == typeof(int) ? Col.I4 : t == typeof(long) ? Col.I8 : t == typeof(double) ? Col.F8 :
            t == typeof(decimal) ? Col.Dec : t == typeof(DateTime) ? Col.Date : Col.Str;

        // Runs one statement; rows go back as COLMETADATA + ROW tokens, then a DONE with its count.
        void Query(string sql, bool sendRows)
        {
            using var rd = Execute(ref sql);
            if (rd.FieldCount == 0 || !sendRows)
            {
                int n = rd.RecordsAffected;
                string verb = sql.TrimStart().Split(' ', '\n', '\t', '\r')[0].ToLowerInvariant();
                int code = verb == "insert" ? 0xC3 : verb == "delete" ? 0xC4 : verb == "update" ? 0xC5 : 0;
                if (code != 0 && n >= 0) Done(0x10, code, n); else Done(0, 0, 0);
                return;
            }
            int nc = rd.FieldCount;
            var cols = new Col[nc];
            var scale = new int[nc];
            for (int i = 0; i < nc; i++) cols[i] = ColOf(rd.GetFieldType(i));
            var rows = new List<object[]>();
            while (rd.Read())
            {
                var r = new object[nc];
                for (int i = 0; i < nc; i++)
                {
                    if (rd.IsDBNull(i)) continue;
                    object v = rd.GetValue(i);
                    if (cols[i] == Col.Str) v = System.Convert.ToString(v, CultureInfo.InvariantCulture);
                    else if (v is DateTime d && d.Kind == DateTimeKind.Utc) v = d.ToLocalTime();
                    else if (v is decimal m) scale[i] = Math.Max(scale[i], (decimal.GetBits(m)[3] >> 16) & 0xFF);
                    r[i] = v;
                }
                rows.Add(r);
            }

            w.Byte(0x81);                                      // COLMETADATA
            w.U16(nc);
            for (int i = 0; i < nc; i++)
            {
                w.U32(0);                                      // user type
                w.U16(0x0001);                                 // nullable
                switch (cols[i])
                {
                    case Col.I4: w.Byte(0x26); w.Byte(4); break;
                    case Col.I8: w.Byte(0x26); w.Byte(8); break;
                    case Col.F8: w.Byte(0x6D); w.Byte(8); break;
                    // Precision is always sent as 38 and scale as the largest seen in the rows,
                    // whereas SQL Server sends the column's declared precision and scale.
                    case Col.Dec: w.Byte(0x6A); w.Byte(17); w.Byte(38); w.Byte(scale[i]); break;
                    case Col.Date: w.Byte(0x6F); w.Byte(8); break;
                    default: w.Byte(0xE7); w.U16(0xFFFF); w.Bytes(Tds.Collation); break;
                }
                string name = rd.GetName(i);
                w.Bytes(Tds.BVarchar(name == "?column?" ? "" : name));
            }
            foreach (var r in rows)
            {
                w.Byte(0xD1);                                  // ROW
                for (int i = 0; i < nc; i++) Value(cols[i], r[i], scale[i]);
            }
            Done(0x10, 0xC1, rows.Count);
        }

        // SQL Server reads '' as 0 where an integer is expected (where id='', values('', ...));
        // PostgreSQL refuses it, so the literal its error points at becomes '0' and the statement runs again.
        NpgsqlDataReader Execute(ref string sql)
        {
            while (true)
            {
                var cmd = new NpgsqlCommand(sql, s.Pg());
                try { return cmd.ExecuteReader(); }
                catch (PostgresException e) when (!s.InTran && e.SqlState == "22P02" && e.Position > 0
                    && e.MessageText is "invalid input syntax for type integer: \"\"" or "invalid input syntax for type smallint: \"\""
                        or "invalid input syntax for type bigint: \"\""
                    && string.CompareOrdinal(sql, e.Position - 1, "''", 0, 2) == 0)
                {
                    cmd.Dispose();
                    sql = sql.Substring(0, e.Position - 1) + "'0'" + sql.Substring(e.Position + 1);
                    current = sql;
                }
            }
        }

        void Value(Col c, object v, int scale)
        {
            if (v == null)
            {
                if (c == Col.Str) w.U64(-1); else w.Byte(0);
                return;
            }
            switch (c)
            {
                case Col.I4: w.Byte(4); w.U32((int)v); break;
                case Col.I8: w.Byte(8); w.U64((long)v); break;
                case Col.F8: w.Byte(8); w.Bytes(BitConverter.GetBytes((double)v)); break;
                case Col.Dec:
                    {
                        decimal d = (decimal)v;
                        var mag = BigInteger.Parse(Math.Abs(d).ToString("F" + scale, CultureInfo.InvariantCulture).Replace(".", "")).ToByteArray();
                        w.Byte(17);
                        w.Byte(d < 0 ? 0 : 1);
                        for (int k = 0; k < 16; k++) w.Byte(k < mag.Length ? mag[k] : 0);
                        break;
                    }
                case Col.Date:
                    {
                        var d = (DateTime)v;
                        int days = (d.Date - new DateTime(1900, 1, 1)).Days;
                        long t = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                        if (t >= 25920000) { days++; t -= 25920000; }
                        w.Byte(8); w.U32(days); w.U32(t);
                        break;
                    }
                default:
                    {
                        byte[] b = Encoding.Unicode.GetBytes((string)v);
                        w.U64(b.Length);
                        if (b.Length > 0) { w.U32(b.Length); w.Bytes(b); }
                        w.U32(0);
                        break;
                    }
            }
        }
    }
}
