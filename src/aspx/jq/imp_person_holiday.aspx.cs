/*
 * Imports employee holiday quotas from an uploaded Excel sheet into t_person_holiday. The button
 * handler saves the upload under upfile with a timestamp prefix and opens it through OLE DB, using
 * Jet for .xls and ACE for .xlsx. It requires the first sheet to be named Sheet1 and reads it into
 * a DataSet. Each data row is checked column by column, with employee and holiday type looked up
 * through csqlcon, and becomes one INSERT run on a separate SqlConnection. Rows that fail checks
 * or insertion are counted and listed by row number in the closing message.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Data.OleDb;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace selraria.aspx.jq
{
    /// <summary>
    /// 员工假期导入
    /// </summary>
    public partial class imp_person_holiday : pagebase
    {
        /// <summary>
        /// Serves the per-row employee and holiday-type lookups; the inserts themselves run on a
        /// separate SqlConnection opened for each import.
        /// </summary>
        csqlcon con = new csqlcon();

        private string id = "";
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 判断是否为数字
        /// </summary>
        private static bool isnumber(string value)
        {
            // Accepts whatever decimal.TryParse accepts under the current culture: "3" and "1.5"
            // pass, while "" and "abc" fail, so callers handle blank cells first where blank is
            // allowed.
            decimal number;
            return decimal.TryParse(value, out number);
        }

        /// <summary>
        /// 上传excel
        /// </summary>
        protected void btn_imp_Click(object sender, EventArgs e)
        {
            string hd_name = "";
            try
            {
                #region 文件上传

                // FileName can hold a full client path, so Path.GetFileName cuts it down to the
                // bare name before the extension check and the server path are built.
                string file = fileup.PostedFile.FileName;
                file = Path.GetFileName(file);
                string extension = Path.GetExtension(file);
                // The comparison is case-sensitive, so a name ending in .XLS is rejected.
                if ((extension != ".xls") && (extension != ".xlsx"))
                {
                    ShowMessage("上传文件扩展名必须是xls或xlsx!");
                    return;
                }
                // The timestamp prefix gives uploads of the same file name in different seconds
                // distinct server paths; the saved copy is the file the OLE DB connection opens
                // below.
                string get_datetime = DateTime.Now.ToString("yyyyMMddHHmmss");
                //服务器端文件路径 
                string serPath = Server.MapPath("../../upfile/") + get_datetime + file;
                try
                {
                    fileup.PostedFile.SaveAs(serPath);

                }
                catch
                {
                    ShowMessage("上传文件失败，请修改upfile目录的完全访问权限!");
                    return;
                }
                #endregion

                #region 读取上传的excel数据 然后update或add进dataset
                string strCon = "";
                // Jet 4.0 reads only the older .xls format, so .xlsx needs ACE 12.0; HDR=Yes
                // treats the first sheet row as column headers rather than data, and IMEX=1 reads
                // mixed-type columns as text.
                if (extension == ".xls")
                {
                    strCon = "Provider = Microsoft.Jet.OLEDB.4.0 ; Data Source ='" + serPath + "';Extended Properties='Excel 8.0;HDR=Yes;IMEX=1'";
                }
                else
                {
                    strCon = "Provider = Microsoft.ACE.OLEDB.12.0 ; Data Source ='" + serPath + "';Extended Properties='Excel 12.0;HDR=Yes;IMEX=1'";
                }
                //创建数据连接
                OleDbConnection conn = new OleDbConnection(strCon);
                try
                {
                    conn.Open();
                }
                catch
                {
                    ShowMessage("1、请另存文件为标准Excel2003格式 2、请检查电脑中是否安装Excel2003或2007");
                    return;
                }

                //验证工作表是否存在
                DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                // Closing here does not block the read below, because OleDbDataAdapter.Fill opens
                // a closed connection itself and closes it again.
                conn.Close();
                // Only the first entry of the schema table is checked, and OLE DB names sheets
                // with a trailing $, so Sheet1 is accepted in any letter case; an empty schema
                // table throws here and reaches the outer catch.
                if (dt.Rows[0]["TABLE_NAME"].ToString().ToLower() != "sheet1$")
                {
                    ShowMessage("Excel工作表名称必须为‘sheet1’");
                    return;
                }
                // Loads Sheet1's used range into myDataSet.Tables[0], one DataRow per line below
                // the header.
                OleDbDataAdapter myCommand = new OleDbDataAdapter("select * from [Sheet1$]", conn);
                DataSet myDataSet = new DataSet();
                try
                {
                    myCommand.Fill(myDataSet);
                }
                catch (Exception Err)
                {
                    ShowMessage("上传文件格式错误，请检查Excel工作表名称或有效数据区域!");
                    return;
                }
                #endregion

                #region 处理Excel取出的数据
                // An empty sheet inserts nothing and shows no message.
                if (myDataSet.Tables[0].Rows.Count > 0)
                {
                    string strSql = "";
                    SqlConnection sqlcon = new SqlConnection(ConfigurationSettings.AppSettings["SqlConn"]);
                    sqlcon.Open();

                    SqlCommand Cmd = null;
                    int cols = myDataSet.Tables[0].Columns.Count;
                    string cell_value = "";
                    // flg records whether the current row passed every column check; it is set
                    // back to true after each rejected row so the next row is judged on its own.
                    bool flg = true;
                    try
                    {
                        int i = 0;
                        int fail_num = 0;
                        string fail_row = "";
                        // Values are appended in a fixed order, so sheet columns must be: employee
                        // number, name, year, holiday name, days, times, used days, used times,
                        // start date, end date.
                        for (int j = 0; j < myDataSet.Tables[0].Rows.Count; j++)
                        {
                            strSql = "insert into t_person_holiday(per_id,nian,hd_id,hd_days,hd_times,use_days,use_times,s_date,e_date) values(";
                            // Columns past index 9 match no case and are ignored; with fewer than
                            // ten columns the values list comes out short and the INSERT fails in
                            // the catch below.
                            for (int k = 0; k < cols; k++)
                            {
                                cell_value = myDataSet.Tables[0].Rows[j].ItemArray[k].ToString().Trim();
                                switch (k)
                                {
                                    // The employee number is the first value and takes no leading
                                    // comma; an unknown number clears flg so the row is skipped.
                                    case 0://员工编号
                                        string per_id = cell_value.Replace("'", "''");
                                        string strsql = string.Format("select * from t_system_person where per_id='{0}'", per_id);
                                        DataTable per_id_table = con.getdatatable(strsql, "a");
                                        if (per_id_table.Rows.Count == 0)
                                        {
                                            flg = false;
                                        }
                                        else
                                        {
                                            strSql = strSql + "'" + per_id + "'";
                                        }
                                        break;

                                    // The name column is read but never written; the table stores
                                    // only the employee number.
                                    case 1://姓名不处理
                                        break;

                                    case 2://年份
                                        // int.Parse only validates here; the unchanged cell text
                                        // goes into the SQL, so "5" passes and "5.5" clears flg.
                                        int year;
                                        try
                                        {
                                            year = int.Parse(cell_value);
                                            strSql = strSql + "," + cell_value + "";
                                        }
                                        catch
                                        {

                                            flg = false;

                                        }

                                        break;

                                    case 3://假期名称
                                        hd_name = cell_value;
                                        // hdid stays 0 when the name is not found; it is still
                                        // appended, but the row never runs because flg is cleared.
                                        int hdid = 0;
                                        string strc = string.Format("select id from t_system_baseinfo where info_type='假期类型' and info_name='{0}'", hd_name.Replace("'", "''"));
                                        DataTable t1 = con.getdatatable(strc, "a");
                                        if (t1.Rows.Count > 0)
                                        {
                                            // If the same holiday name appears twice in base info,
                                            // the first returned row's id is used.
                                            hdid = int.Parse(t1.Rows[0]["id"].ToString());
                                        }
                                        else
                                        {
                                            flg = false;
                                        }
                                        strSql = strSql + "," + hdid + "";

                                        break;
                                    // Days and times are required: a blank cell fails isnumber and
                                    // rejects the row, unlike the used-days and used-times columns
                                    // below.
                                    case 4://天数
                                        if (isnumber(cell_value))
                                        {
                                            strSql = strSql + "," + cell_value + "";
                                        }
                                        else
                                        {
                                            flg = false;
                                        }
                                        break;
                                    case 5://次数
                                        if (isnumber(cell_value))
                                        {
                                            strSql = strSql + "," + cell_value + "";
                                        }
                                        else
                                        {
                                            flg = false;
                                        }
                                        break;
                                    case 6://已使用天数
                                        // A blank used-days cell is written as 0, so a quota can
                                        // be imported with no usage recorded.
                                        if (cell_value == "")
                                        {
                                            strSql = strSql + "," + 0 + "";
                                        }
                                        else if (isnumber(cell_value))
                                        {
                                            strSql = strSql + "," + cell_value + "";
                                        }
                                        else
                                        {
                                            flg = false;
                                        }

                                        break;
                                    case 7://已使用次数
                                        if (cell_value == "")
                                        {
                                            strSql = strSql + "," + 0 + "";
                                        }
                                        else if (isnumber(cell_value))
                                        {
                                            strSql = strSql + "," + cell_value + "";
                                        }
                                        else
                                        {
                                            flg = false;
                                        }
                                        break;
                                    case 8://起始日期

                                        // Convert.ToDateTime only validates with the current
                                        // culture; the unchanged cell text is then quoted into the
                                        // SQL, leaving SQL Server to convert it.
                                        DateTime start_date;
                                        try
                                        {
                                            start_date = Convert.ToDateTime(cell_value);
                                            strSql = strSql + ",'" + cell_value + "'";
                                        }
                                        catch
                                        {
                                            flg = false;
                                        }
                                        break;

                                    case 9://结束日期
                                        DateTime end_date;
                                        try
                                        {
                                            end_date = Convert.ToDateTime(cell_value);
                                            strSql = strSql + ",'" + cell_value + "'";
                                        }
                                        catch
                                        {
                                            flg = false;
                                        }
                                        break;
                                }
                            }

                            // The closing parenthesis is added even to rejected rows, whose
                            // incomplete statement is never run.
                            strSql = strSql + ")";

                            i = i + 1;

                            //执行插入语句
                            try
                            {
                                // Rejected rows are collected in fail_row as a comma list, e.g.
                                // rows 2 and 4 give "2,4".
                                if (flg)
                                {
                                    Cmd = new SqlCommand(strSql, sqlcon);
                                    Cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    fail_num = fail_num + 1;
                                    if (fail_row == "")
                                    {
                                        fail_row = i.ToString();
                                    }
                                    else
                                    {
                                        fail_row = fail_row + "," + i.ToString();
                                    }
                                    flg = true;
                                }
                            }

                            catch
                            {
                                // An insert that SQL Server refuses is counted as a failure, and
                                // the loop moves on to the next row.
                                fail_num = fail_num + 1;
                                fail_row = fail_row + "," + i;
                            }
                        }
                        string msg = "";
                        // With 5 rows where rows 2 and 4 fail, fail_num is 2 and the message
                        // reports 3 uploaded and failures at rows 2,4; fail_num equal to i means
                        // nothing was inserted.
                        if (fail_num == 0)
                        {
                            msg = "数据成功上传" + i + "条,成功率为100%！";
                        }
                        else if (i == fail_num)
                        {
                            msg = "全部数据导入失败，请检查是否导入的数据在系统中是否存在";
                        }
                        else
                        {
                            msg = "数据成功上传" + (i - fail_num) + "条,有" + fail_num + "条失败！分别在第" + fail_row + "行,请整理出失败的数据重新导入！";
                        }
                        ShowMessage(msg);
                    }

                    catch
                    {
                        ShowMessage("上传失败！请检验Execl文件是否正确或数据是否正确");
                        return;
                    }
                    finally
                    {
                        // Runs after success and after failure, so the insert connection is
                        // released however the loop ends.
                        sqlcon.Close(); ;
                        sqlcon.Dispose();
                    }
                }
                #endregion
            }
            catch
            {
                // Catches whatever the inner handlers do not, such as a sheet check on a workbook
                // with no sheets.
                ShowMessage("Excel文件格式不正确或Excel文件占用,请检查!");
            }
        }
    }
}
