// Stand-in for System.Data.OleDb with the Jet/ACE provider reading an uploaded Excel workbook
// (Mono has no OleDb: it throws "OleDb is not implemented"). Only the members the import pages
// call: OleDbConnection (Data Source of its connection string, Open, Close, GetOleDbSchemaTable
// for the sheet names), OleDbSchemaGuid.Tables, and OleDbDataAdapter filling a DataSet with
// "select * from [Sheet1$]". The workbook (.xls or .xlsx) is read with ExcelDataReader (NuGet);
// as Jet does with HDR=Yes, each sheet is a table named "<sheet>$" whose first row gives the
// column names (an empty or repeated one becomes F<n>); cells keep their types (double,
// string, DateTime, bool, DBNull); rows with no value are left out. Sheet names come in
// alphabetical order, as Jet lists them. These types in the site assembly take precedence over
// the ones of the same name in System.Data, so the pages bind to them (warning CS0436, silenced
// in selraria.csproj). Under Mono, .xls needs no code-page provider registered.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public sealed class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    public sealed class OleDbConnection
    {
        private readonly string connectionString;

        public OleDbConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public void Open()
        {
            ReadWorkbook();
        }

        public void Close()
        {
        }

        // One row per sheet: TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME ("Sheet1$"), TABLE_TYPE ("TABLE").
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            DataTable t = new DataTable("Tables");
            foreach (string c in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" })
                t.Columns.Add(c);
            foreach (DataTable sheet in ReadWorkbook())
                t.Rows.Add(null, null, sheet.TableName, "TABLE");
            return t;
        }

        internal List<DataTable> ReadWorkbook()
        {
            string file = Regex.Match(connectionString, @"Data Source\s*=\s*'?([^';]*)", RegexOptions.IgnoreCase).Groups[1].Value.Trim();
            List<DataTable> sheets = new List<DataTable>();
            using (FileStream stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    DataTable t = new DataTable(reader.Name + "$");
                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                            values[i] = reader.GetValue(i);
                        if (t.Columns.Count == 0)
                        {
                            for (int i = 0; i < values.Length; i++)
                            {
                                string name = Convert.ToString(values[i]).Trim();
                                t.Columns.Add(name == "" || t.Columns.Contains(name) ? "F" + (i + 1) : name, typeof(object));
                            }
                        }
                        else if (Array.Exists(values, v => v != null && Convert.ToString(v) != ""))
                        {
                            DataRow row = t.NewRow();
                            for (int i = 0; i < values.Length && i < t.Columns.Count; i++)
                                row[i] = values[i] ?? DBNull.Value;
                            t.Rows.Add(row);
                        }
                    }
                    sheets.Add(t);
                } while (reader.NextResult());
            }
            sheets.Sort((a, b) => string.Compare(a.TableName, b.TableName, StringComparison.OrdinalIgnoreCase));
            return sheets;
        }
    }

    public sealed class OleDbDataAdapter
    {
        private string selectCommandText;
        private OleDbConnection connection;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            this.selectCommandText = selectCommandText;
            connection = selectConnection;
        }

        // "select * from [Sheet1$]": the rows of that sheet into a new table "Table" of the DataSet.
        public int Fill(DataSet dataSet)
        {
            string name = Regex.Match(selectCommandText, @"\[([^\]]*)\]").Groups[1].Value;
            DataTable sheet = connection.ReadWorkbook().Find(s => string.Equals(s.TableName, name, StringComparison.OrdinalIgnoreCase));
            if (sheet == null)
                throw new InvalidOperationException("The Microsoft Jet database engine could not find the object '" + name + "'.");
            sheet.TableName = "Table";
            dataSet.Tables.Add(sheet);
            return sheet.Rows.Count;
        }
    }
}
