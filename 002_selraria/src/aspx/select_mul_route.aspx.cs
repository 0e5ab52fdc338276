using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace selraria.aspx
{
	/// <summary>
	/// select_mul_route: 选择多条巡检路线 for patrol/plan_edit.aspx (its btn_route, whose picker the
	/// code does not name); it returns ret.ID (ids) and ret.Name.
	/// </summary>
    public class select_mul_route : System.Web.UI.Page
	{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btn_chk;
        protected System.Web.UI.WebControls.Button btn_reset;
        protected System.Web.UI.WebControls.TreeView tvRoute;

        public string msg="";
        csqlcon con = new csqlcon();

        protected void Page_Load(object sender, EventArgs e)
		{
            if (!this.Page.IsPostBack)
            {
                tvRoute.Nodes.Clear();
                string sql = "select id,info_name from t_system_baseinfo where info_type='巡检路线' order by sort_id";
                DataSet ds = con.getdataset(sql);
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    TreeNode newnode = new TreeNode();
                    newnode.Text = dr["info_name"].ToString();
                    newnode.Value = dr["id"].ToString();
                    tvRoute.Nodes.Add(newnode);
                }
            }
		}

        protected void btn_chk_Click(object sender, EventArgs e)
        {
            string routeid = "", routename = "";
            foreach (TreeNode n in tvRoute.CheckedNodes)
            {
                routeid = routeid + "," + n.Value;
                routename = routename + "," + n.Text;
            }
            if (routeid.Length > 0)
            {
                routeid = routeid.Substring(1);
                routename = routename.Substring(1);
            }
            msg = "var ret = new Object();ret.ID='" + routeid + "';ret.Name='" + routename + "'; window.returnValue =ret;window.top.close();";
        }

        protected void btn_reset_Click(object sender, EventArgs e)
        {
            msg = "var ret = new Object();ret.ID='';ret.Name=''; window.returnValue =ret;window.top.close();";
        }
    }
}
