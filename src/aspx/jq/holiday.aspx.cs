/*
 * Builds the annual leave records for one year when called with method=nxj and a year in nian. The
 * leave rules are loaded from t_nxj. The leave type's id is read from t_system_baseinfo, and that
 * year's existing records of that type are deleted. Then every person except admin is read from
 * t_system_person, their years of service are worked out, and one t_person_holiday row per person
 * is inserted. The inserts run on a second connection because the person reader keeps con's
 * connection busy. The reply is a small JSON text with a type and a message.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;

namespace selraria.aspx.jq
{
    public class holiday : System.Web.UI.Page
    {
        /// <summary>
        /// Shared query helper; after each reader is used, both the reader and con.sqlcon must be
        /// closed before con runs another query.
        /// </summary>
        csqlcon con = new csqlcon();

        /// <summary>
        /// 用于保存sqlserver连接。
        /// </summary>
        public SqlConnection tempcon = new SqlConnection(ConfigurationManager.AppSettings["SqlConn"].ToString());


        //定义返回结构体
        public struct Result
        {
            public string stype;
            public string smsg;
        }

        //定义年休假计算  的规则的结构在。
        public struct Type_nxj
        {
            /// <summary>
            /// get_nxj tests ngl &gt;= min1 and ngl &lt; max1, so min1 is inclusive and max1
            /// exclusive; with rules [0,10) and [10,20), a service of exactly 10 years gets the
            /// second rule.
            /// </summary>
            public double min1; //工龄小于这个时。
            public double max1;//最大工龄
            /// <summary>
            /// Days of leave granted to anyone whose service falls in this rule's range.
            /// </summary>
            public double jq_days;
        }

        /// <summary>
        /// 请求处理方法。进入程序首先到这里 
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            // Only method "nxj" is handled; any other value leaves the response empty.
            string method = Request.Params["method"];
            string nian = Request.Params["nian"];

            string strResult = "";
            if (method == "nxj")
            {
                strResult = get_nxj(nian);
                Response.Write(strResult);
                // Ends the response so nothing more is written after the JSON text.
                Response.End();
                return;
            }

        }

        //通过自动为员工生成年休假。
        private string get_nxj(string nian)
        {
            string st = "";
            StringBuilder sb = new StringBuilder();

            // Every field is assigned before each Add, so the one struct variable can be reused;
            // Add stores a copy of the struct value.
            Type_nxj nxj;
            List<Type_nxj> arynxj = new List<Type_nxj>();

            //给数组赋值。
          SqlDataReader dr=  con.getdatareader("select * from t_nxj");
            while (dr.Read())
            {
                nxj.min1 = Convert.ToDouble(dr["min1"].ToString());
                nxj.max1 = Convert.ToDouble(dr["max1"].ToString());
                nxj.jq_days = Convert.ToDouble(dr["jq_days"].ToString());
                arynxj.Add(nxj);
                }
            dr.Close();
            // The connection is closed here because con is queried again right below.
            con.sqlcon.Close();

            

            string temp_nxj_id = "";
            //先获取年休假的id ，假如没定义年休假，这里则获取不到
            DataTable dt = con.getdatatable("select id from t_system_baseinfo where info_name='年休假' ","a");
            // With no leave type defined, the method returns the error before anything is deleted.
            if (dt.Rows.Count > 0)
            {
                temp_nxj_id = dt.Rows[0]["id"].ToString();
            }
            else
            {
                sb.Append("{\"type\":\"error\",\"msg\":\"基础信息中的年休假没有定义\"}");
                return sb.ToString();
            }

            //先删除当年修理假记录
            try
            {
                // Old rows for this year and leave type are removed first, so running the method
                // again replaces them rather than adding duplicates; a null nian becomes an empty
                // string.
                con.executesql("delete from t_person_holiday where nian='" + (nian ?? "").Replace("'", "''") + "' and hd_id='" + temp_nxj_id + "'");
            }
            catch
            {
                sb.Append("{\"type\":\"error\",\"msg\":\"删除当年年休假错误，请联系管理员！\"}");
                return sb.ToString();
                
            }

            //定义相关要用到的变量
            string sjm = "";
            int ngl = 0;//年工龄
            double jq = 0.0;//假期
            string s_date = "";//开始日期
            string e_data ="";//结束日期
            string sql = "select per_id,work_time from t_system_person where per_id<>'admin'";
            string temp_per_id = "";

            // sum counts every person read; fail_num counts only the inserts that threw.
            int sum = 0;
            int fail_num = 0;

            //开始插入数据
            SqlDataReader dr2 = con.getdatareader(sql);
            try
            {
                // dr2 stays open through the loop, which is why the inserts use tempcon and not
                // con.
                while (dr2.Read())
                {
                    //记录操作的次数，最后结果用
                    sum++;
                    //得到数据
                    if (string.IsNullOrEmpty(dr2["work_time"].ToString()))
                    {
                        // A blank work_time counts as the current year; for nian 2024 in 2024 this
                        // gives 0 years of service.
                        sjm = DateTime.Today.Year.ToString();
                    }
                    else
                    {
                        // The first four characters are taken as the year, so "2010-07-01" gives
                        // "2010".
                        sjm = dr2["work_time"].ToString().Substring(0, 4);
                    }
                    temp_per_id = dr2["per_id"].ToString();
                    //计算工龄
                    ngl = int.Parse(nian) - int.Parse(sjm);
                    jq = 0.0;
                    // The first rule whose range holds ngl wins. If none matches, jq stays 0 and a
                    // row with 0 days is still inserted.
                    for (int i = 0; i < arynxj.Count; i++)
                    {
                        if (ngl >= arynxj[i].min1 && ngl < arynxj[i].max1)
                        {
                            jq = arynxj[i].jq_days;
                            break;
                        }
                    }

                    //给日期赋值，年休假按自然年计算
                    s_date = nian + "-01-01";
                    e_data = nian + "-12-31";

                    sql = "insert into t_person_holiday(per_id,nian,hd_days,s_date,e_date,hd_id)  values(@per_id,@nian,@hd_days,@s_date,@e_date,@hd_id)";
                    //以关闭方式执行，得到是否成功。失败的记录最后总计数
                    try
                    {

                        try
                        {
                            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, tempcon);
                            cmd.Parameters.AddWithValue("@per_id", temp_per_id);
                            cmd.Parameters.AddWithValue("@nian", nian);
                            cmd.Parameters.AddWithValue("@hd_days", jq);
                            cmd.Parameters.AddWithValue("@s_date", s_date);
                            cmd.Parameters.AddWithValue("@e_date", e_data);
                            cmd.Parameters.AddWithValue("@hd_id", temp_nxj_id);
                            // The connection is opened once per person and closed in the finally
                            // below.
                            tempcon.Open();
                            cmd.ExecuteNonQuery();
                      

                        }
                        catch
                        {
                            //失败的记录总数加上
                            fail_num++;

                        }
                    }
                    finally
                    {
                        // Closing after every row lets the next Open succeed, including after a
                        // failed insert.
                        tempcon.Close();
                    }

                }
            }
            finally
            {
                dr2.Close();
                // Runs even when parsing throws, so the reader and con's connection are not left
                // open.
                con.sqlcon.Close();
            }
            //执行结束
            st = "共计 " + Convert.ToString(sum) + " 条记录," + Convert.ToString(fail_num) + " 条失败!";
            // st is added without escaping, which works because it is built only from fixed text
            // and two numbers.
            sb.Append("{\"type\":\"success\",\"msg\":\"" + st + "\"}");
            return sb.ToString();
           
        }

    }
}
