/*
 * Answers requests chosen by the method parameter and writes raw text back. "getlist" returns one
 * page of persons joined with their departments as JSON. "getdept" returns the department tree as
 * nested JSON. "deluser" deletes persons by a comma-separated id list and replies "success" or
 * "error". getlist filters and sorts in SQL but pages in memory, and GetTreeJsonByTable builds its
 * output through the shared result and sb buffers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

namespace selraria.aspx.sys_html
{
    public class users_data : pagebase
    {
        /// <summary>
        /// result collects finished JSON text, while sb holds the fragment still being built; sb is
        /// repeatedly flushed into result and emptied.
        /// </summary>
        csqlcon con=new csqlcon();
        StringBuilder result=new StringBuilder();
        StringBuilder sb=new StringBuilder();
    

        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.Params["method"];
            
            if (method == "getlist")
            {
                string str = getlist();
                Response.Write(str);
                Response.End();
            }
            if (method == "getdept")
            {
                string sql = "select * from t_system_department";
                DataTable tb = con.getdatatable(sql, "a");

                // Roots are rows whose parent_id is "0", and the whole tree ends up in result.
                GetTreeJsonByTable(tb, "id", "dept_name", "parent_id", "0");
                
                string str1 = result.ToString();
                Response.Write(str1);
                Response.End();


            }
            if (method == "deluser")
            {
                string id = Request.Params["id"];
                string ret = "";
                // With no id, nothing is written back.
                if (!string.IsNullOrEmpty(id))
                {
                    try
                    {
                        // Only digit lists such as "3" or "3, 7,12" pass, and only then are they
                        // placed into the delete statement; anything else, or a database error,
                        // answers "error".
                        if (Regex.IsMatch(id, @"^\s*\d+\s*(,\s*\d+\s*)*$"))
                        {
                            con.executesql("delete from t_system_person where id in (" + id + ")");
                            ret = "success";
                        }
                        else { ret = "error"; }
                    }
                    catch { ret = "error"; }

                    Response.Write(ret); Response.End();
                }
            }

        }

        /// <summary>
        /// Recursively writes the children of pId as a JSON array. Each call first flushes sb into
        /// result and opens "[". For each child it writes the id, text and open state; if the child
        /// has children of its own, it appends "children": and recurses, so the nested array lands
        /// in result before the parent's closing brace. For row 1 (parent 0, text A) and row 2
        /// (parent 1, text B), the output is
        /// [{"id":"1","text":"A","state":"open","children":[{"id":"2","text":"B","state":"open"}]}].
        /// An empty table adds nothing, and no matching rows give "[]".
        /// </summary>
        private void GetTreeJsonByTable(DataTable tabel, string idCol, string txtCol, string rela, object pId)
        {
            result.Append(sb.ToString());
            sb.Append("");
            sb.Length = 0;
            if (tabel.Rows.Count > 0)
            {
                sb.Append("[");

                // Parent ids are compared as quoted values in the DataTable filter, for example
                // parent_id='0'.
                string filterExpression = string.Format("{0}='{1}'", rela, pId);
                DataRow[] rows = tabel.Select(filterExpression);
                if (rows.Length > 0)
                {
                    foreach (DataRow row in rows)
                    {
                        sb.Append("{\"id\":\"" + row[idCol] + "\",\"text\":\"" + row[txtCol] + "\",\"state\":\"open\"");
                        if (tabel.Select(string.Format("{0}='{1}'", rela, row[idCol])).Length > 0)
                        {
                            sb.Append(",\"children\":");
                            GetTreeJsonByTable(tabel, idCol, txtCol, rela, row[idCol]);
                            result.Append(sb.ToString());
                            sb.Append("");
                            sb.Length = 0;                        
                        }
                        result.Append(sb.ToString());
                        sb.Append("");
                        sb.Length = 0;
                        sb.Append("},");
                    }

                    // Drops the comma after the last "}".
                    sb = sb.Remove(sb.Length - 1, 1);
                }
                sb.Append("]");
                result.Append(sb.ToString());
                sb.Append("");
                sb.Length = 0;
            }
        }

        /// <summary>
        /// Doubles single quotes; null passes through unchanged.
        /// </summary>
        private static string sqlstr(string s)
        {
            return s == null ? s : s.Replace("'", "''");
        }

        private string getlist()
        {
            // Convert.ToInt32 turns a missing value into 0, so with no rows parameter the page is
            // empty while total still counts every match.
            int currentPage = Convert.ToInt32(Request["page"]);   
            int intPageSize = Convert.ToInt32(Request["rows"]);   

            string sort = Request["sort"];
            string order = Request["order"];            
            string valuetxt = Request["value1"];
            string tj = Request.Params["tj"];
            string deptid = Request["deptid"];
            string swhere = "";
            if (!string.IsNullOrEmpty(deptid))
            {
                // int.Parse throws on a non-numeric deptid.
                swhere = swhere + " and p.dept_id="+int.Parse(deptid);
            }
            // The tj column name and the sort column must consist of letters, digits, underscores
            // or dots, because they are placed into the SQL unquoted; the search text is
            // quote-escaped and matched anywhere in the column.
            if (!string.IsNullOrEmpty(tj) && Regex.IsMatch(tj, @"^[\w\.]+$"))
            {
                swhere = swhere + " and "+tj+" like '%" + sqlstr(valuetxt) + "%'";
            }
            string sort1 = "";
            if (!string.IsNullOrEmpty(sort) && Regex.IsMatch(sort, @"^[\w\.]+$"))
            {
                // Any order other than "desc" (case ignored) sorts ascending; without a valid
                // sort, the list is ordered by per_id.
                sort1 = " order by " + sort + " " + (string.Equals(order, "desc", StringComparison.OrdinalIgnoreCase) ? "desc" : "asc");
            }
            else { sort1 = " order by per_id asc"; }

            string sql = " select p.*,d.dept_name from t_system_person p,t_system_department d where p.dept_id=d.id " + swhere+sort1;

            DataTable tb = con.getdatatable(sql, "a");

            // Paging happens in memory after every match is fetched: page 2 with 10 rows copies
            // rows 10 to 19.
            int startIndex = (currentPage - 1) * intPageSize;   
            int endIndex = startIndex + intPageSize;           
            DataRow dr;
            DataTable tb1 = new DataTable();   
            tb1 = tb.Clone();          
            for (int i = 0; i < tb.Rows.Count; i++)
            {
                dr = tb.Rows[i];
                if (dr == null)
                    continue;
                if (startIndex <= i && i < endIndex)
                {
                    tb1.Rows.Add(dr.ItemArray);
                }
            }

            DataView dv = tb1.DefaultView;
            // The page's rows are cached for 20 minutes under the current user's id, with no
            // sliding expiry.
            Context.Cache.Insert(per.Userid, dv, null, DateTime.Now.AddMinutes(20), TimeSpan.Zero);
            int iTotalRecords = tb.Rows.Count;
            return Datatable2Json1(tb1, iTotalRecords);
        }

        /// <summary>
        /// Produces an object with total and rows, where total is the match count before paging.
        /// </summary>
        private string Datatable2Json1(DataTable data, int total)
        {
            Hashtable json = new Hashtable();
            json["total"] = total;
            json["rows"] = DataTable2ArrayList(data);
            return new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(json);
        }

        private ArrayList DataTable2ArrayList(DataTable data)
        { 
            ArrayList list=new ArrayList(); 
            for(int i=0;i<data.Rows.Count; i++) 
            { 
                DataRow dataRow=data.Rows[i]; 
                Hashtable record=new Hashtable(); 
                for(int j=0;j<data.Columns.Count; j++) 
                { 
                    object v=dataRow[j]; 
                    // DBNull becomes null so that it serialises as JSON null.
                    if(v.GetType()==typeof(DBNull)) v=null; 
                     record[data.Columns[j].ColumnName] = v;
                    
                } 
                list.Add(record); 
            } 
            return list; 
        }

    }
}
