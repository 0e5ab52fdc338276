/*
 * A modal picker that, on the first load, fills a flat TreeView with one node per row of ListSql,
 * taking the first column as the value and the second as the text. On confirm it puts into msg a
 * script that returns the checked values and texts as comma-joined strings and closes the window.
 * Reset returns both empty. Subclasses change only ListSql.
 */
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
	/// it returns ret.ID (设备编号 eq_id) and ret.Name. select_mul_route lists routes the same way.
	/// </summary>
    public class select_mul_eq : System.Web.UI.Page
	{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btn_chk;
        protected System.Web.UI.WebControls.Button btn_reset;
        protected System.Web.UI.WebControls.TreeView tvList;

        public string msg="";
        csqlcon con = new csqlcon();

        // what the picker lists: the value, then the text of each node
        protected virtual string ListSql { get { return "select eq_id,eq_name from t_eqbaseinfo order by eq_id"; } }

        protected void Page_Load(object sender, EventArgs e)
		{
            if (!this.Page.IsPostBack)
            {
                tvList.Nodes.Clear();
                DataSet ds = con.getdataset(ListSql);
                // Column order matters: dr[0] becomes the node value and dr[1] the text.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    TreeNode newnode = new TreeNode();
                    newnode.Text = dr[1].ToString();
                    newnode.Value = dr[0].ToString();
                    tvList.Nodes.Add(newnode);
                }
            }
		}

        protected void btn_chk_Click(object sender, EventArgs e)
        {
            string id = "", name = "";
            foreach (TreeNode n in tvList.CheckedNodes)
            {
                // Each value gets a leading comma that is stripped afterwards. Checking 3 and 8
                // gives ",3,8" and then "3,8". With nothing checked, both strings stay empty.
                id = id + "," + n.Value;
                name = name + "," + n.Text;
            }
            if (id.Length > 0)
            {
                id = id.Substring(1);
                name = name.Substring(1);
            }
            msg = "var ret = new Object();ret.ID='" + id + "';ret.Name='" + name + "'; window.returnValue =ret;window.top.close();";
        }

        protected void btn_reset_Click(object sender, EventArgs e)
        {
            // Empty ID and Name let the caller clear a previous choice.
            msg = "var ret = new Object();ret.ID='';ret.Name=''; window.returnValue =ret;window.top.close();";
        }
    }
}
