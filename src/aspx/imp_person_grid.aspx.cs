/*
 * Imports people from an uploaded Excel sheet into t_system_person. The click handler saves the
 * upload under upfile with a timestamp prefix and reads Sheet1 through the Jet OLE DB provider
 * into a DataSet. It then builds one insert per data row and runs it on a single SQL Server
 * connection taken from the SqlConn app setting. The department column is turned into an id
 * through the csqlcon helper, which also creates the department when the name is new. A failing
 * row is counted and does not stop the import, and the result is reported through ShowMessage.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;
using System.IO;
using System.Data.SqlClient;

namespace selraria.aspx
{
    public class imp_person_grid : pagebase
    {
        protected HtmlForm form1;
        protected HyperLink HyperLink1;
        protected Label Label1;
        protected HtmlInputFile fileup;
        protected Button btn_imp;
        protected Button Button1;

        /// <summary>
        /// Helper connection used only for department lookups and inserts; the person inserts go
        /// through the separate connection opened in btn_imp_Click.
        /// </summary>
        csqlcon con = new csqlcon();
        public string msg = "";
        protected void Page_Load(object sender, EventArgs e)
        {
        }


        protected void btn_imp_Click(object sender, EventArgs e)
        {
            try
            {
                string oldfilename = "";
                // FileName may carry a client-side path; GetFileName strips it, so
                // C:\data\staff.xls becomes staff.xls.
                oldfilename = fileup.PostedFile.FileName;
                //得到文件全名
                oldfilename = Path.GetFileName(oldfilename);

                // The 14-digit timestamp prefix keeps repeated uploads of the same file from
                // overwriting each other, unless two arrive within the same second.
                string name = DateTime.Now.ToString("yyyyMMddHHmmss");
                string relpath = Server.MapPath("../upfile/") + name + oldfilename;
                //保存到绝对路径里
                fileup.PostedFile.SaveAs(relpath);
                // HDR=Yes makes the first sheet row the column headers, so that row is not
                // imported; IMEX=1 reads mixed-type columns as text, which the cell ToString calls
                // below then trim.
                string strcon = "Provider = Microsoft.Jet.OLEDB.4.0 ; Data Source = '" + relpath + "';Extended Properties='Excel 8.0;HDR=Yes;IMEX=1;'";
                OleDbConnection scon = new OleDbConnection(strcon);
                OleDbDataAdapter sda = new OleDbDataAdapter("select * from [Sheet1$]", scon);
                DataSet ds = new DataSet();
                sda.Fill(ds);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    string strsql = "";
                    string connstr = System.Configuration.ConfigurationSettings.AppSettings["SqlConn"];
                    SqlConnection scon1 = new SqlConnection(connstr);
                    scon1.Open();
                    SqlCommand cmd = null;
                    // Cells map by position to the six insert columns, so the sheet's column count
                    // must match. A sheet with more or fewer columns yields an insert with a
                    // mismatched value count, and SQL Server rejects it for every row.
                    int filed = ds.Tables[0].Columns.Count;
                    string cell_value = "";
                    try
                    {
                        int n = 0, n_error = 0;
                        string error_row = "";

                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            // The insert text and parameter list are rebuilt for each row; a fresh
                            // list is needed because a SqlParameter can belong to only one
                            // command's collection.
                            strsql = "insert into t_system_person(per_id,per_name,dept_id,tel,duty,pwd) values(";
                            List<SqlParameter> parms = new List<SqlParameter>();
                            for (int j = 0; j < filed; j++)
                            {
                                // Empty Excel cells come back as DBNull, whose ToString is empty,
                                // so they take the null branches below.
                                cell_value = ds.Tables[0].Rows[i].ItemArray[j].ToString();
                                cell_value = cell_value.Trim();
                                if (j == 0)
                                {
                                    if (cell_value == "" || cell_value == null)
                                        strsql = strsql + "null";
                                    else
                                    {
                                        // Parameter names carry the column index, so gaps appear
                                        // where a cell was empty or held the department. With
                                        // department id 7 and an empty tel, the row becomes
                                        // values(@p0,@p1,7,null,@p4,@p5).
                                        strsql = strsql + "@p" + j;
                                        parms.Add(new SqlParameter("@p" + j, cell_value));
                                    }
                                }
                                else if (j == 2)
                                {
                                    int department_id = 0;
                                    // The department name is written into the SQL text, so single
                                    // quotes are doubled first. An empty cell looks up, and if
                                    // needed creates, a department with an empty name.
                                    string dept_name = cell_value.Replace("'", "''");
                                    string sql = string.Format("select id from t_system_department where dept_name='{0}'", dept_name);
                                    DataTable dt = con.getdatatable(sql, "a");
                                    if (dt.Rows.Count > 0)
                                    {
                                        department_id = int.Parse(dt.Rows[0]["id"].ToString());
                                    }
                                    else
                                    {
                                        // An unknown name creates a top-level department
                                        // (parent_id 0), and the largest id in the table is then
                                        // taken as its id.
                                        con.executesql("insert into t_system_department(parent_id,dept_name) values(0,'" + dept_name + "')");
                                        dt = con.getdatatable("select max(id) id from t_system_department", "b");
                                        department_id = int.Parse(dt.Rows[0]["id"].ToString());
                                    }
                                    // The id is written in as a number, not as a parameter. A
                                    // failed lookup or int.Parse here is outside the per-row try,
                                    // so it ends the whole loop in the catch below, and rows
                                    // inserted before it stay inserted.
                                    strsql += "," + department_id;
                                }
                                else
                                {
                                    if (cell_value == "" || cell_value == null)
                                        strsql = strsql + ",null";
                                    else
                                    {
                                        strsql = strsql + ",@p" + j;
                                        parms.Add(new SqlParameter("@p" + j, cell_value));
                                    }
                                }
                            }
                            strsql += ")";
                            // n is the 1-based data-row number; the header sits on spreadsheet row
                            // 1, so n = 1 is spreadsheet row 2.
                            n++;
                            try
                            {
                                cmd = new SqlCommand(strsql, scon1);
                                cmd.Parameters.AddRange(parms.ToArray());
                                cmd.ExecuteNonQuery();
                            }
                            catch
                            {
                                // A failing insert is counted and its number appended, so failures
                                // on rows 2 and 5 leave error_row as ",2,5", and the loop goes on.
                                n_error++;
                                error_row = error_row + "," + n.ToString();
                            }
                        }
                        string message = "";
                        if (n_error == 0)
                        {
                            message = "数据成功上传" + n + "条,成功率为100%！";
                        }
                        else if (n == n_error)
                        {
                            message = "全部数据导入失败，请检查是否导入的数据在系统中是否存在！";
                        }
                        else
                        {
                            message = "数据成功上传" + (n - n_error) + "条,有" + n_error + "条失败！分别在第" + error_row + "行,请整理出失败的数据重新导入！";
                        }
                        ShowMessage(message);
                        
                    }
                    catch
                    {
                        ShowMessage("上传失败，请检验Execl文件是否正确或数据是否正确！");
                        return;
                    }
                    finally
                    {
                        scon1.Close();
                        scon1.Dispose();
                    }
                }


            }
            catch (Exception ee)
            {
                // Errors from saving, opening or reading the workbook land here, and the full
                // exception text is appended to the message.
                ShowMessage("Excel文件格式不正确或Excel文件占用,请检查!" + ee.ToString());
                return;
            }
        }
    }
}
