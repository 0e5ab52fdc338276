namespace selraria.aspx
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using Microsoft.Web.UI.WebControls;
	public class department:pagebase
	{	public string msg;
        csqlcon con = new csqlcon();
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lblDepartment;
		protected System.Web.UI.WebControls.Label lblSelectDepartment;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected Microsoft.Web.UI.WebControls.TreeView tvDepartment;
        public string ispwd {
            get {
                if (ViewState["ispwd"] == null) return "0";
                else return (string)ViewState["ispwd"];
            }
            set { ViewState["ispwd"] = value; }
        }
        protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{  
                ispwd = Request.Params["ispwd"];
				tvDepartment.Nodes.Clear();
				BuildTree(0,null);
			}
		}
		private void BuildTree(int intFather,TreeNode pNode)
		{
			string criteria="parent_id = "+intFather.ToString();
			string sortExp="sort_id";
			string sql="select * from t_system_department";
			DataSet DS1  = con.getdataset(sql);
			DataRow[] DR =DS1.Tables[0].Select(criteria,sortExp);
            foreach (DataRow DriCurrent in DR)
            {
                TreeNode newNode = new TreeNode();
                newNode.Text = DriCurrent["dept_Name"].ToString();
                newNode.NodeData = DriCurrent["ID"].ToString();

                if (pNode == null)
                { 
                    tvDepartment.Nodes.Add(newNode);
                    newNode.Expanded = true;
                }
                else
                {
                    pNode.Nodes.Add(newNode);
                    newNode.Expanded = false;
                }
                if (ispwd == "1") 
                {
                    newNode.NavigateUrl = "selectper_pwd.aspx?deptid=" + DriCurrent["ID"].ToString();
                }
                else if(ispwd=="3")
                {
                    newNode.NavigateUrl = "select_per.aspx?deptid=" + DriCurrent["ID"].ToString();
                }
                else
                {
                    newNode.NavigateUrl = "selectper.aspx?deptid=" + DriCurrent["ID"].ToString();
                }
                BuildTree(int.Parse(DriCurrent["id"].ToString()), newNode);
            }
		}
		protected void tvDepartment_SelectedNodeChanged(object sender, System.EventArgs e)
		{
		}
	}
}
