// Stand-in for Microsoft SQL Server: a TDS (protocol 7.x) server that runs the site's SQL on
// PostgreSQL through Npgsql. It listens on 127.0.0.1:TDS_PORT (default 1433) and connects to
// PostgreSQL with the Npgsql connection string in PG_CONN. It answers PRELOGIN (encryption not
// supported), LOGIN7 (any login), SQL batches, RPCs (sp_executesql with its parameters and stored
// procedures by name) and attention, sending rows back with the TDS
// types SQL Server would use and PostgreSQL errors as TDS errors. SqlRewriter.cs changes the T-SQL
// only where PostgreSQL cannot take it as written; Batch.cs runs it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Npgsql;

namespace SqlServerStandIn
{
    static class Program
    {
        static void Main()
        {
            int port = int.TryParse(Environment.GetEnvironmentVariable("TDS_PORT"), out var p) ? p : 1433;
            string conn = Environment.GetEnvironmentVariable("PG_CONN") ?? "Host=127.0.0.1;Port=55432;Username=selraria;Database=selraria";
            var source = NpgsqlDataSource.Create(conn);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("TDS stand-in for SQL Server listening on 127.0.0.1:" + port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(() => new Session(client, source).Run()) { IsBackground = true }.Start();
            }
        }
    }

    // One client connection.
    sealed class Session
    {
        readonly TcpClient client;
        readonly Stream net;
        readonly NpgsqlDataSource source;
        NpgsqlConnection pg;
        int packetSize = 4096;
        byte packetId;
        uint tdsVersion = 0x74000004;
        public bool InTran;

        public Session(TcpClient client, NpgsqlDataSource source)
        {
            this.client = client;
            this.source = source;
            net = client.GetStream();
        }

        // The PostgreSQL connection, held only while a request runs or a transaction is open.
        public NpgsqlConnection Pg() => pg ??= source.OpenConnection();

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte[] msg = ReadMessage(out byte type, out byte status);
                    if (msg == null) break;
                    var w = new Tds();
                    try
                    {
                        if ((status & 0x08) != 0) Reset();     // connection taken from the client's pool
                        switch (type)
                        {
                            case 0x12: PreLogin(w); break;
                            case 0x10: Login(msg, w); break;
                            case 0x01: Batch(msg, w); break;
                            case 0x03: Rpc(msg, w); break;
                            // Attention is only acknowledged. Each request runs to its end before
                            // the next message is read, so nothing is cancelled here as SQL Server
                            // would cancel it.
                            case 0x06: w.Done(0xFD, 0x20, 0, 0); break;    // attention: acknowledge
                            default: return;
                        }
                    }
                    catch (Exception e) when (e is not IOException)
                    {
                        Console.Error.WriteLine("[tds] " + e.Message);
                        w = new Tds();
                        w.Error(e.Message);
                        w.Done(0xFD, 0x02, 0, 0);
                    }
                    Send(w);
                    if (type == 0x10) packetSize = loginPacketSize;
                    if (!InTran && pg != null) { pg.Dispose(); pg = null; }
                }
            }
            catch (IOException) { }
            catch (Exception e) { Console.Error.WriteLine("[tds] " + e); }
            finally
            {
                try { if (InTran) Execute("rollback"); } catch (Exception) { }
                pg?.Dispose();
                client.Close();
            }
        }

        public void Execute(string sql)
        {
            using var cmd = new NpgsqlCommand(sql, Pg());
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Only an open transaction is rolled back here, while SQL Server's connection reset also
        /// clears session state such as temporary tables and SET options.
        /// </summary>
        void Reset()
        {
            if (InTran) { InTran = false; Execute("rollback"); }
        }

        byte[] ReadMessage(out byte type, out byte status)
        {
            type = 0; status = 0;
            var body = new MemoryStream();
            var hdr = new byte[8];
            for (bool first = true; ; first = false)
            {
                if (!ReadExact(hdr)) return null;
                if (first) { type = hdr[0]; status = hdr[1]; }
                var data = new byte[((hdr[2] << 8) | hdr[3]) - 8];
                if (!ReadExact(data)) return null;
                body.Write(data, 0, data.Length);
                if ((hdr[1] & 0x01) != 0) return body.ToArray();
            }
        }

        bool ReadExact(byte[] b)
        {
            for (int off = 0; off < b.Length;)
            {
                int n = net.Read(b, off, b.Length - off);
                if (n <= 0) return false;
                off += n;
            }
            return true;
        }

        void Send(Tds w)
        {
            byte[] data = w.ToArray();
            var o = new MemoryStream();
            int max = packetSize - 8, off = 0;
            do
            {
                int n = Math.Min(max, data.Length - off);
                bool last = off + n >= data.Length;
                o.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0x33, ++packetId, 0 }, 0, 8);
                o.Write(data, off, n);
                off += n;
            } while (off < data.Length);
            net.Write(o.GetBuffer(), 0, (int)o.Length);
        }

        void PreLogin(Tds w)
        {
            byte[] opts = { 0, 1, 2, 3, 4 };              // VERSION, ENCRYPTION, INSTOPT, THREADID, MARS
            int[] lens = { 6, 1, 1, 0, 1 };
            int off = opts.Length * 5 + 1;
            for (int i = 0; i < opts.Length; i++) { w.Byte(opts[i]); w.BE16(off); w.BE16(lens[i]); off += lens[i]; }
            w.Byte(0xFF);
            w.Bytes(new byte[] { 12, 0, 0x07, 0xD0, 0, 0 });
            w.Byte(2);                                        // ENCRYPT_NOT_SUP
            w.Byte(0);                                        // instance name matches
            w.Byte(0);                                        // no MARS
        }

        int loginPacketSize = 4096;

        /// <summary>
        /// Any login is accepted without checking the user or password, unlike SQL Server.
        /// </summary>
        void Login(byte[] m, Tds w)
        {
            uint v = BitConverter.ToUInt32(m, 4);
            if (v is 0x71000001 or 0x72090002 or 0x730A0003 or 0x730B0003 or 0x74000004) tdsVersion = v;
            int size = BitConverter.ToInt32(m, 8);
            loginPacketSize = size >= 512 && size <= 32767 ? size : 4096;
            string db = "master";
            int dbOff = BitConverter.ToUInt16(m, 68), dbLen = BitConverter.ToUInt16(m, 70);
            if (dbLen > 0) db = Encoding.Unicode.GetString(m, dbOff, dbLen * 2);

            // The requested database is only echoed back and every query still goes to the one
            // PostgreSQL database, whereas SQL Server switches to that database or refuses the
            // login.
            w.EnvChange(1, Tds.BVarchar(db), Tds.BVarchar("master"));
            w.EnvChange(7, Tds.BVarbyte(Tds.Collation), Tds.BVarbyte(new byte[0]));
            w.EnvChange(4, Tds.BVarchar(loginPacketSize.ToString()), Tds.BVarchar("4096"));
            var ack = new Tds();
            ack.Byte(1);
            ack.Bytes(new[] { (byte)(tdsVersion >> 24), (byte)(tdsVersion >> 16), (byte)(tdsVersion >> 8), (byte)tdsVersion });
            ack.Bytes(Tds.BVarchar("Microsoft SQL Server"));
            ack.Bytes(new byte[] { 12, 0, 0x07, 0xD0 });
            w.Token(0xAD, ack);
            w.Done(0xFD, 0, 0, 0);
        }

        bool Headers => tdsVersion >= 0x72000000;          // ALL_HEADERS lead each request from TDS 7.2 on

        void Batch(byte[] m, Tds w)
        {
            int off = Headers ? BitConverter.ToInt32(m, 0) : 0;
            new Batch(this, w, false).Run(Encoding.Unicode.GetString(m, off, m.Length - off));
        }

        void Rpc(byte[] m, Tds w)
        {
            var r = new Reader(m, Headers);
            while (r.More)
            {
                int nameLen = r.U16();
                // Of the procedure ids, only sp_executesql's is known; any other id gives the name
                // "?", where SQL Server would run sp_prepare, sp_execute and the like.
                string name = nameLen == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "?") : r.Ucs2(nameLen);
                r.U16();                                       // option flags
                var ps = new List<KeyValuePair<string, object>>();
                while (r.More && r.Peek() is not (0x80 or 0xFE or 0xFF))
                {
                    string pn = r.Ucs2(r.U8());
                    // Output parameters are read like inputs and never sent back, while SQL Server
                    // returns their values in RETURNVALUE tokens.
                    r.U8();                                    // status flags
                    ps.Add(new KeyValuePair<string, object>(pn, r.Value()));
                }
                bool last = !r.More;
                if (!last) r.U8();                             // batch separator
                var b = new Batch(this, w, true);
                if (name == "sp_executesql")
                {
                    for (int i = 2; i < ps.Count; i++) b.Params[ps[i].Key] = ps[i].Value;
                    b.Run(ps.Count > 0 ? ps[0].Value as string ?? "" : "");
                }
                else b.RunProc(name, ps);
                w.Byte(0x79);                                  // RETURNSTATUS
                // The return status is always 0, unlike SQL Server, which sends the procedure's
                // return value.
                w.U32(0);
                w.Done(0xFE, (b.Failed ? 0x02 : 0) | (last ? 0 : 0x01), 0, 0);
            }
        }
    }

    // Reads the values of a request.
    sealed class Reader
    {
        readonly byte[] b;
        int p;
        public Reader(byte[] b, bool headers) { this.b = b; if (headers) p = BitConverter.ToInt32(b, 0); }
        public bool More => p < b.Length;
        public int Peek() => b[p];
        public int U8() => b[p++];
        public int U16() { int v = BitConverter.ToUInt16(b, p); p += 2; return v; }
        public int I32() { int v = BitConverter.ToInt32(b, p); p += 4; return v; }
        public byte[] Take(int n) { var r = new byte[n]; Array.Copy(b, p, r, 0, n); p += n; return r; }
        public string Ucs2(int chars) => Encoding.Unicode.GetString(Take(chars * 2));

        byte[] Short() { int n = U16(); return n == 0xFFFF ? null : Take(n); }

        byte[] Plp()
        {
            long total = BitConverter.ToInt64(b, p);
            p += 8;
            if (total == -1) return null;
            var ms = new MemoryStream();
            for (int n; (n = I32()) != 0;) ms.Write(Take(n), 0, n);
            return ms.ToArray();
        }

        // TYPE_INFO followed by the value.
        public object Value()
        {
            int type = U8();
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F:    // intn, bitn, floatn, datetimen
                    {
                        U8();
                        int n = U8();
                        return n == 0 ? null : Fixed(type, n);
                    }
                case 0x6A: case 0x6C:
                    {
                        U8(); U8();
                        int scale = U8(), n = U8();
                        if (n == 0) return null;
                        var d = Take(n);
                        var mag = new byte[12];
                        Array.Copy(d, 1, mag, 0, Math.Min(12, n - 1));
                        return new decimal(BitConverter.ToInt32(mag, 0), BitConverter.ToInt32(mag, 4), BitConverter.ToInt32(mag, 8), d[0] == 0, (byte)scale);
                    }
                case 0xE7:                                     // nvarchar
                    {
                        int max = U16();
                        Take(5);
                        var d = max == 0xFFFF ? Plp() : Short();
                        return d == null ? null : Encoding.Unicode.GetString(d);
                    }
                default:
                    // Only the parameter types above are accepted, while SQL Server accepts every
                    // TDS type.
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported by the stand-in.");
            }
        }

        object Fixed(int type, int n)
        {
            var d = Take(n);
            switch (type)
            {
                case 0x26: return n == 1 ? d[0] : n == 2 ? BitConverter.ToInt16(d, 0) : n == 4 ? BitConverter.ToInt32(d, 0) : (object)BitConverter.ToInt64(d, 0);
                case 0x68: return d[0] != 0;
                case 0x6D: return n == 4 ? BitConverter.ToSingle(d, 0) : (object)BitConverter.ToDouble(d, 0);
                default:
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(d, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(d, 4) * (TimeSpan.TicksPerSecond / 300.0)));
            }
        }
    }

    // Builds the tokens of a response.
    sealed class Tds
    {
        // SQL_Latin1_General_CP1_CI_AS
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        readonly MemoryStream m = new MemoryStream();
        public byte[] ToArray() => m.ToArray();
        public void Byte(int b) => m.WriteByte((byte)b);
        public void Bytes(byte[] b) => m.Write(b, 0, b.Length);
        public void U16(int v) { Byte(v); Byte(v >> 8); }
        public void BE16(int v) { Byte(v >> 8); Byte(v); }
        public void U32(long v) { for (int i = 0; i < 4; i++) Byte((int)(v >> (8 * i))); }
        public void U64(long v) { U32(v); U32(v >> 32); }
        public static byte[] BVarchar(string s)
        {
            if (s.Length > 255) s = s.Substring(0, 255);
            var r = new byte[1 + s.Length * 2];
            r[0] = (byte)s.Length;
            Encoding.Unicode.GetBytes(s, 0, s.Length, r, 1);
            return r;
        }
        public static byte[] BVarbyte(byte[] b) { var r = new byte[b.Length + 1]; r[0] = (byte)b.Length; b.CopyTo(r, 1); return r; }

        public void Token(int token, Tds body)
        {
            var b = body.ToArray();
            Byte(token);
            U16(b.Length);
            Bytes(b);
        }

        public void EnvChange(int type, byte[] newValue, byte[] oldValue)
        {
            var b = new Tds();
            b.Byte(type);
            b.Bytes(newValue);
            b.Bytes(oldValue);
            Token(0xE3, b);
        }

        public void Done(int token, int status, int cmd, long count)
        {
            Byte(token);
            U16(status);
            U16(cmd);
            U64(count);
        }

        public void Error(string msg)
        {
            if (msg.Length > 4000) msg = msg.Substring(0, 4000);
            var b = new Tds();
            // Number, state and line are fixed here, whereas SQL Server sends the real error
            // number and state and the failing line of the batch.
            b.U32(50000);                                      // number
            b.Byte(1);                                         // state
            b.Byte(16);                                        // class: a user error, SqlClient throws
            b.U16(msg.Length);
            b.Bytes(Encoding.Unicode.GetBytes(msg));
            b.Bytes(BVarchar("selraria"));
            b.Bytes(BVarchar(""));
            b.U32(1);
            Token(0xAA, b);
        }
    }
}
