/*
 * A web service that runs SQL text sent by its callers against the database named by the SqlConn
 * setting. It returns the results as a DataSet, a DataTable or a JSON string, and it stores
 * base64-encoded uploads in the upfile folder. The methods that query share one SqlConnection
 * field and close it in a finally block after each call. The JSON helper writes every value as a
 * string, and uploads go through StringToFile, which creates the file before writing the decoded
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using  System.Data.SqlClient;
using System.Data;
using System.Text;
using System.Drawing;
using System.IO;

namespace selraria.syrolin
{
    [WebService(Namespace = "http://syrolin/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class Service1 : System.Web.Services.WebService
    {
        /// <summary>
        /// Connection built from the SqlConn app setting; each service instance has its own.
        /// </summary>
        public SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConn"]);   
        [WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }

        [WebMethod]
        public DataSet getdataset(string sql)
        {
            try
            {
                // The adapter opens the closed connection for Fill and closes it again; the
                // finally block closes it as well.
                SqlDataAdapter sqlda = new SqlDataAdapter(sql, sqlcon);
                DataSet ds = new DataSet();
                sqlda.Fill(ds);
                return ds;
            }
            catch (Exception ee)
            {
                throw ee;
            }
            finally { sqlcon.Close(); }
        }

        [WebMethod]
        public string getdatatable( string sql,string strtable)
        {
             
            try
            {
                SqlDataAdapter sqlda = new SqlDataAdapter(sql, sqlcon);
                DataSet ds = new DataSet();
                sqlda.Fill(ds, strtable);
                // Fill names the table strtable so it can be fetched by that name and turned into
                // a JSON array of row objects.
                return DataTable2Json2(ds.Tables[strtable]);

            }
            catch (Exception ee)
            {
                throw ee;
            }
            finally {sqlcon.Close();}
        }

        [WebMethod]
        public DataTable getdatatable1(string sql, string strtable)
        {

            try
            {
                SqlDataAdapter sqlda = new SqlDataAdapter(sql, sqlcon);
                DataSet ds = new DataSet();
                sqlda.Fill(ds, strtable);               
                return ds.Tables[strtable];

            }
            catch (Exception ee)
            {
                throw ee;
            }
            finally { sqlcon.Close(); }
        }

        [WebMethod]
        public void executesql(string sql)
        {

            try
            {
                SqlCommand comm = new SqlCommand(sql, sqlcon);
                // Unlike Fill, ExecuteNonQuery needs the connection to be opened explicitly.
                sqlcon.Open();
                comm.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { sqlcon.Close();}

        }

        /// <summary>
        /// Overwrites a.txt in the upfile folder with s and a line break, using the system default
        /// encoding.
        /// </summary>
        private void writefile(string s)
        {
            string filename = Server.MapPath("../upfile/") + "a.txt";
            System.IO.StreamWriter SWReader = new System.IO.StreamWriter(filename, false, Encoding.Default);
            SWReader.WriteLine(s);
            SWReader.Close();
        }

        /// <summary>
        /// Builds a JSON array with one object per row, keyed by column name. Each value is
        /// converted with ToString and then serialised, so numbers and dates come out as strings
        /// and DBNull as "". A row with id 5 and name A gives [{"id":"5","name":"A"}].
        /// </summary>
        public string DataTable2Json2(DataTable dt)
        {
            StringBuilder jsonBuilder = new StringBuilder();
            System.Web.Script.Serialization.JavaScriptSerializer json = new System.Web.Script.Serialization.JavaScriptSerializer();
            jsonBuilder.Append("[");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                jsonBuilder.Append("{");
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    jsonBuilder.Append("\"");
                    jsonBuilder.Append(dt.Columns[j].ColumnName);
                    jsonBuilder.Append("\":");
                    jsonBuilder.Append(json.Serialize(dt.Rows[i][j].ToString()));
                    jsonBuilder.Append(",");
                }
                // Removes the comma after the last field; a table with no columns gives {} for
                // each row.
                if (dt.Columns.Count > 0)
                {
                    jsonBuilder.Remove(jsonBuilder.Length - 1, 1);
                }
                jsonBuilder.Append("},");
            }
            // Removes the comma after the last row object; an empty table yields [].
            if (dt.Rows.Count > 0)
            {
                jsonBuilder.Remove(jsonBuilder.Length - 1, 1);
            }

            jsonBuilder.Append("]");
            return jsonBuilder.ToString();
        }

        private void InitializeComponent()
        {

        }

        [WebMethod]
        public string uploadfile(string bytestr, string filename)
        {
            // A blank string returns the failure message without touching the disk.
            if (bytestr.Trim() == "")
            {
                return "文件上传失败！";
            }
            
            string ret = "";
            try
            {
                // Backslashes become slashes so that Path.GetFileName keeps only the last segment:
                // C:\dir\x.jpg is saved as x.jpg in the upfile folder.
                StringToFile(bytestr, Server.MapPath("../upfile/") + Path.GetFileName(filename.Replace('\\', '/')));

            }
            catch (Exception ee)
            {
                ret = ee.Message;
            }
            // Any failure, such as invalid base64, is reported only as "error".
            if (ret != "")
            {
                return "error";
            }
            else
            {
                return "success";
            }
            
        }
        /// <summary>
        /// Decodes the base64 text into bytes and loads them as an image; decoding and image errors
        /// are rethrown.
        /// </summary>
        protected System.Drawing.Image Base64StringToImage(string strbase64)
        {
            try
            {
                byte[] arr = Convert.FromBase64String(strbase64);

                MemoryStream ms = new MemoryStream(arr);
                ms.Write(arr, 0, arr.Length);
                System.Drawing.Image images = System.Drawing.Image.FromStream(ms);
                ms.Close();
                return images;
            }
            catch (Exception ee)
            {
                throw ee;
            }
        }

        public static bool StringToFile(string base64String, string fileName)
        {

            // FileMode.Create creates the file or empties an existing one, so File.Exists is
            // already true and the check depends only on the string being non-empty; an empty
            // string leaves an empty file.
            FileStream fs = new FileStream(fileName, FileMode.Create);
            BinaryWriter w = new BinaryWriter(fs);
            if (!string.IsNullOrEmpty(base64String) && File.Exists(fileName))
            {
                w.Write(Convert.FromBase64String(base64String));
            }
            w.Close();
            fs.Close();
            // The result is true in every case that does not throw.
            return true;
        }
    }
}
