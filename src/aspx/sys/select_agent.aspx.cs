/*
 * Lists people who may be picked as agents: members of the current user's department and every
 * department below it. The user and anyone already named in t_kq_authorize_agent as person or
 * creator are left out. On first load allid walks the department tree and collects quoted ids in
 * did, which BindData2 reuses on every rebind, so the tree is read once per page visit. Search,
 * sorting and Pager2 navigation all end in BindData2. Filter and sort live in ViewState, while
 * page size and page number live in Session.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using selraria.modules;
using System.Data.SqlClient;
using Microsoft.Web.UI.WebControls;

namespace selraria.aspx.sys
{
    public partial class select_agent : pagebase
    {
        /// <summary>
        /// Rebuilt by every BindData2 call from dropValue and txtConVal.
        /// </summary>
        private string condition = "";   //分页查询时用到SQL的条件句
        csqlcon con = new csqlcon();
        

        /// <summary>
        /// Set only during the first load; on postbacks it is empty again and did carries the
        /// department list instead.
        /// </summary>
        public string curdeptid = "";   //定义类全局变量，记录当前登录人的部门id 

        /// <summary>
        /// Comma-separated quoted department ids, kept in ViewState so they survive postbacks;
        /// empty when never set.
        /// </summary>
        public string did 
        {
            get
            {
                object obj = this.ViewState["did"];
                if (obj == null)
                    return "";
                else
                    return (string)obj;
            }
            set
            {
                this.ViewState["did"] = value;
            }
        }

        /// <summary>
        /// Column and text of the last accepted query, kept across postbacks; both read as empty
        /// when unset.
        /// </summary>
        public string dropValue
        {
            get
            {
                object obj = this.ViewState["dropValue"];
                if (obj == null)
                    return "";
                else
                    return (string)obj;
            }
            set
            {
                this.ViewState["dropValue"] = value;
            }
        }
 
        public string txtConVal
        {
            get
            {
                object obj = this.ViewState["txtConVal"];
                if (obj == null)
                    return "";
                else
                    return (string)obj;
            }
            set
            {
                this.ViewState["txtConVal"] = value;
            }
        }
         
        /// <summary>
        /// Kept in Session, so the chosen page size outlives this page's postbacks; stored as a
        /// string and parsed where used.
        /// </summary>
        public string rownum
        {
            get
            {
                object val = Session["rownum"];
                if (val == null)
                    return "5"; //返回缺省的rownum
                else return (string)val;
            }
            set
            {
                Session["rownum"] = value;
            }
        }
        /// <summary>
        /// 1-based page number, also in Session; 1 when unset.
        /// </summary>
        public int currentPage
        {
            get
            {
                object val = Session["currentPage"];
                if (val == null)
                    return 1;  //返回缺省的currentPage
                else
                    return (int)val;
            }
            set
            {
                Session["currentPage"] = value;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            Pager2.NavigationClick += new EventHandler(Pager2_NavigationClick);
                    Pager2.btn_add.Visible = false;
                    Pager2.btn_del.Visible = false;
                    Pager2.btn_modify.Visible = false;
                    Pager2.lb_num.Visible = false;
            if (!Page.IsPostBack)
            {
                ViewState["SortOrder"] = "id";
                ViewState["OrderDire"] = "Desc";


                curdeptid = per.Deptid;

                // allid appends descendants depth first and the user's own department is appended
                // last: for department D with children C1 (which has child G) and C2, did becomes
                // 'C1','G','C2','D'.
                allid(curdeptid);
                
                if (did == "")
                {
                    did = "'" + curdeptid + "'";
                }
                else
                {
                    did = did +",'" + curdeptid + "'";
                }                

                BindData2();      //绑定gridview  函数  
            }
        }

        /// <summary>
        /// Runs one query per department visited; each child id is appended before that child's own
        /// children are searched.
        /// </summary>
        private void allid(string id)
        {
            string sqlstr = "select * from t_system_department where parent_id='" + id + "'";
            DataSet ds1 = con.getdataset(sqlstr);
            for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
            {
                string id1 = ds1.Tables[0].Rows[i]["id"].ToString();
                if (did == "")
                {
                    did = "'" + id1 + "'";
                }
                else
                {
                    did = did + ",'" + id1 + "'";
                }                
                allid(id1);

            }
        }
                   //gridview的绑定工作
        protected void BindData2()
        {
            // The filter applies only when text exists and dropValue is an item of the list;
            // quotes in the text are doubled.
            if (txtConVal == "" || txtConVal == null || dropListChoosing.Items.FindByValue(dropValue) == null) //如果输入的条件为空
            {
                condition = "";
            }
           else  condition = " and "+dropValue+ " like '%"+txtConVal.Replace("'", "''") + "%'";
           

            // Joins people to departments, keeps those whose department is in did, and leaves out
            // the current user and anyone present in t_kq_authorize_agent as per_id or creater.
            string lsql = "select p.id,p.per_id,p.per_name,d.dept_name,p.duty from t_system_person p,t_system_department d" +
                " where p.dept_id=d.id and p.per_id<>'"+per.Userid+"' and p.per_id in (select per_id from t_system_person where dept_id in ("+did+")) and p.per_id not in (select per_id from t_kq_authorize_agent) and p.per_id not in (select distinct creater from t_kq_authorize_agent)"+condition ;
         

            DataView GridViewdv = con.getdataview(lsql, "a");
            string sortExpression = (string)ViewState["SortOrder"] + " " + (string)ViewState["OrderDire"];
            GridViewdv.Sort = sortExpression;
            // RecordCount goes in before page size and index so the index is clamped against the
            // new page count.
            Pager2.RecordCount = GridViewdv.Count;

            Pager2.PageSize = Int32.Parse(rownum);
            Pager2.CurrentPageIndex = currentPage;

            // Maps the 1-based pager page to the grid's 0-based PageIndex.
            Pager2.SetPageGridView(gv_otheruser);
            gv_otheruser.DataSource = GridViewdv;
            gv_otheruser.DataKeyNames = new string[] { "id" };
            gv_otheruser.DataBind();
        }


        /// <summary>
        /// Every Pager2 event is handled the same way: the selections go into Session and the grid
        /// is rebound.
        /// </summary>
        private void Pager2_NavigationClick(object sender, EventArgs e)
        {
            //根据Pager分页控件获得一页的行数，以及当前的页码
            rownum = Pager2.listRowNum.SelectedValue;
            currentPage = Int32.Parse(Pager2.ddl_page.SelectedValue);
            // Get the page size from the pager
            Pager2.PageSize = Int32.Parse(rownum);

            // Set the CurrentPageIndex from Pager
            Pager2.CurrentPageIndex = currentPage;//page

            //重新绑定gridview,切换完页码时候，需要根据页码重新绑定gridview
            BindData2();
        }



        /// <summary>
        /// The choices are stored before the check, so a rejected query still replaces the saved
        /// filter values, but the grid is not rebound until text is given.
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            dropValue = dropListChoosing.SelectedValue;//根据选择条件查找 
            txtConVal = txtChoosing.Text;
            if (dropValue != "" && dropValue != null)     //如果下拉框需选择查找条件则必填
            {
                if (txtConVal == "" || txtConVal == null)    //如果条件为空则弹出提示
                {
                    ShowMessage("请输入条件!");
                    return;
                }
            }
            BindData2(); 
        }



        /// <summary>
        /// The same column flips direction; a new column keeps the current direction. Headers lose
        /// all arrows and only the sorted column gets one back.
        /// </summary>
        protected void gv_otheruser_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortColumn = e.SortExpression;
            if (this.ViewState["SortOrder"].ToString() == sortColumn)
            {
                if ((string)this.ViewState["OrderDire"] == "Desc")
                    this.ViewState["OrderDire"] = "ASC";
                else
                    this.ViewState["OrderDire"] = "Desc";
            }
            else
            {
                this.ViewState["SortOrder"] = e.SortExpression;
            }

            foreach (DataControlField field in gv_otheruser.Columns)
            {

                field.HeaderText = field.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (field.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        field.HeaderText = field.HeaderText + "▼";
                    else
                        field.HeaderText = field.HeaderText + "▲";
                }
            }

            BindData2(); //从新绑定gridview
        }
    }
}
