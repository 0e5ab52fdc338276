using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace selraria.aspx
{
	/// <summary>
	/// select_mul_eq: 选择多个设备 (patrol/route_eq_list.aspx opens it as ../showModal.aspx?url=select_mul_eq.aspx);
	/// it returns ret.ID (设备编号 eq_id) and ret.Name.
	/// </summary>
    public class select_mul_eq : System.Web.UI.Page
	{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btn_chk;
        protected System.Web.UI.WebControls.Button btn_reset;
        protected System.Web.UI.WebControls.TreeView tvEq;

        public string msg="";
        csqlcon con = new csqlcon();

        protected void Page_Load(object sender, EventArgs e)
		{
            if (!this.Page.IsPostBack)
            {
                tvEq.Nodes.Clear();
                string sql = "select eq_id,eq_name from t_eqbaseinfo order by eq_id";
                DataSet ds = con.getdataset(sql);
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    TreeNode newnode = new TreeNode();
                    newnode.Text = dr["eq_name"].ToString();
                    newnode.Value = dr["eq_id"].ToString();
                    tvEq.Nodes.Add(newnode);
                }
            }
		}

        protected void btn_chk_Click(object sender, EventArgs e)
        {
            string eqid = "", eqname = "";
            foreach (TreeNode n in tvEq.CheckedNodes)
            {
                eqid = eqid + "," + n.Value;
                eqname = eqname + "," + n.Text;
            }
            if (eqid.Length > 0)
            {
                eqid = eqid.Substring(1);
                eqname = eqname.Substring(1);
            }
            msg = "var ret = new Object();ret.ID='" + eqid + "';ret.Name='" + eqname + "'; window.returnValue =ret;window.top.close();";
        }

        protected void btn_reset_Click(object sender, EventArgs e)
        {
            msg = "var ret = new Object();ret.ID='';ret.Name=''; window.returnValue =ret;window.top.close();";
        }
    }
}
