/*
 * Lists the role-type rows of t_system_baseinfo, ordered by sort_id, in the DataGrid dgrdRole on
 * first load. OnInit runs InitializeComponent, which attaches dgrdRole_ItemDataBound before any
 * binding. Each data row gets a sequence number in a hidden input of its first cell. It also gets
 * a click handler that loads either the role's menu page or its user page into the parent's right
 * frame, chosen by the FromPage query value.
 */
using System;
using System.Data;

namespace selraria.aspx.sys
{
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using selraria.modules;

    public partial class role : pagebase
    {
        private csqlcon con=new csqlcon();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if (!Page.IsPostBack)
                BindData();
        }

        private void BindData()
        {
            DataSet ds = con.getdataset("select * from t_system_baseinfo where info_type='角色类型' order by sort_id");
            dgrdRole.DataSource = ds;
            // ID becomes the DataKeys value that the item handler writes into the links.
            dgrdRole.DataKeyField = "ID";
            dgrdRole.DataBind();            
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.dgrdRole.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgrdRole_ItemDataBound);
        }
        #endregion

        private void dgrdRole_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // ItemIndex is -1 for header, footer and pager items, so only data rows are wired; the
            // hidden input at Controls[1] of the first cell gets the 1-based row number.
            if ( e.Item.ItemType != ListItemType.Header && e.Item.ItemIndex >= 0 )
            {
                if( Page.Request.QueryString["FromPage"]=="frm_role_menu.aspx")
                    e.Item.Attributes.Add("onclick", "OnTRClick('dgrdRole','hdnItemIndex','hdnEditMode',parent.frames.rightFrame,'menu.aspx?FromPage=frm_role_menu.aspx&GROUPID=" + dgrdRole.DataKeys[e.Item.ItemIndex].ToString() + "')");
                else    
                    e.Item.Attributes.Add("onclick", "OnTRClick('dgrdRole','hdnItemIndex','hdnEditMode',parent.frames.rightFrame,'RoleUsers.aspx?FromPage=frm_role_menu.aspx&roleid=" + dgrdRole.DataKeys[e.Item.ItemIndex].ToString() + "')");
                ((HtmlInputHidden)e.Item.Cells[0].Controls[1]).Value=(e.Item.ItemIndex+1).ToString();
            }
        }

        protected void dgv_Sorting(object sender, GridViewSortEventArgs e)
        {

        }

    }
}
