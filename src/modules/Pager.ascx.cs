/*
 * User control that tracks paging state and raises one NavigationClick event for both page moves
 * and command buttons. CurrentPageIndex and RecordCount live in ViewState, page size is read from
 * listRowNum, and PageCount is derived from them. The grid pages bind by setting RecordCount, then
 * PageSize and CurrentPageIndex, then calling SetPageGridView. Navigation handlers change the
 * index, refresh the controls through SetEnable and then raise the event. btn_Click only records
 * its CommandArgument in msg, which handlers read to tell commands apart.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace selraria.modules
{
	public partial class Pager : System.Web.UI.UserControl
    {
        /// <summary>
        /// Set only by btn_Click; otherwise empty, since the field starts empty on each request,
        /// which is how handlers tell page moves from commands.
        /// </summary>
        public string msg = "";
        /// <summary>
        /// Writes ViewState directly; the values stay between 1 and PageCount. With 3 pages at page
        /// 3, Next stays on 3; at page 1, Prev stays on 1.
        /// </summary>
        protected void btnGo_Click(object sender, System.EventArgs e)
        {
            System.Web.UI.WebControls.Button button = sender as System.Web.UI.WebControls.Button;
            if (null != button)
            {
                string cmd = button.CommandArgument.Trim();
                switch(cmd)
                {
                    case ("First"):
                        this.ViewState["CurrentPageIndex"] = 1;
                        break;
                    case ("Prev"):
                        this.ViewState["CurrentPageIndex"] = (CurrentPageIndex <= 1 ? 1 : CurrentPageIndex - 1);
                        break;
                    case ("Next"):
                        this.ViewState["CurrentPageIndex"] = (PageCount > CurrentPageIndex ? CurrentPageIndex + 1 : PageCount);
                        break;
                    
                    case ("Last"):
                        this.ViewState["CurrentPageIndex"] = PageCount;
                        break;
                    default:
                        break;
                }
            }
            // SetEnable runs before the event so ddl_page already shows the new page, because
            // handlers read the page number back from ddl_page.SelectedValue.
            SetEnable();

            if (null != NavigationClick)
            {
                NavigationClick(sender, e);
            }
        }
        /// <summary>
        /// The 0 written here is clamped to 1 by the setter; the page list is not rebuilt in this
        /// handler.
        /// </summary>
        protected void listRowNum_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            //修改每页显示行数、强制跳回第一页
            CurrentPageIndex = 0;//赋值时强制为1
            if (null != NavigationClick)
            {
                NavigationClick(sender, e);
            }
        }
        private void listWidth_SelectedIndexChanged(object sender, System.EventArgs e)
        {            
            if (null != NavigationClick)
            {
                NavigationClick(sender, e);
            }
        }
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if (!IsPostBack)
            {
                // Styles, page list and the delete confirmation are set up only on the first
                // request.
                SetStyle();
                SetEnable();
                btn_del.Attributes.Add("onclick", "javascript:return window.confirm('确定要删除吗?');");
            }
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

        }        
        void SetStyle()
        {
            btnFirstPage.Attributes["style"] = "CURSOR: hand";
            btnLastPage.Attributes["style"] = "CURSOR: hand";
            btnNextPage.Attributes["style"] = "CURSOR: hand";
            btnPrevPage.Attributes["style"] = "CURSOR: hand";
        }
        /// <summary>
        /// Rebuilds ddl_page with 1 to PageCount and selects the current page, then enables First
        /// and Prev only after page 1 and Next and Last only before the last page; with one page
        /// all four are off.
        /// </summary>
        void SetEnable()
        {
            lblTotal.Text = PageCount.ToString() ;

            ddl_page.Items.Clear();
            for (int i = 1; i <= PageCount; i++)
            {
                ddl_page.Items.Add(Convert.ToString(i));
            }
            ddl_page.SelectedValue = CurrentPageIndex.ToString();

            btnPrevPage.Enabled = false;
            btnNextPage.Enabled = false;

            if (PageCount > 1)
            {
                btnFirstPage.Enabled = btnPrevPage.Enabled = CurrentPageIndex > 1;
                btnNextPage.Enabled = btnLastPage.Enabled = CurrentPageIndex < PageCount;
            }
            else
            {
                btnFirstPage.Enabled = false;
                btnLastPage.Enabled = false;
                btnPrevPage.Enabled = false;
                btnNextPage.Enabled = false;
            }
        }
        /// <summary>
        /// 获取或设置当前显示页数
        /// </summary>
        public int CurrentPageIndex
        {
            get 
            {
                // Defaults to 1 and is clamped to 1..PageCount on read, so an index left too high
                // after the record count shrinks still reads as a valid page.
                object cpi = this.ViewState["CurrentPageIndex"];
                int i = cpi == null ? 1 : (int)cpi;
                if (i > PageCount && PageCount > 0)
                    return PageCount;
                else if (i < 1)
                    return 1;
                else
                    return i;
            }
            set
            {
                int i = value;
                // With 3 pages, setting 7 stores 3 and setting 0 stores 1.
                if (i < 1) i = 1; else if (i > PageCount) i = PageCount;
                this.ViewState["CurrentPageIndex"] = i;
            }
        }
        /// <summary>
        /// 获取或设置当前总记录数
        /// </summary>
        public int RecordCount
        {
            get 
            {
                object oRC = this.ViewState["Recordcount"];
                return oRC == null ? 0 : (int)oRC;
            }
            set
            {
                // Each new count rebuilds the page list and button states through SetEnable.
                this.ViewState["Recordcount"] = value;
                SetEnable();

            }
        }
        /// <summary>
        /// 获取当前剩余页数
        /// </summary>
        public int PagesRemain
        {
            get 
            {
                // With 5 pages at page 2 this gives 3.
                return PageCount - CurrentPageIndex;
            }
        }
        /// <summary>
        /// 获取或设置每页显示行
        /// </summary>
        public int PageSize
        {
            get 
            {
                // Comes from the selected list item, so it follows the size the user picked.
                return Int32.Parse(listRowNum.SelectedItem.Value);
            }
            set 
            {
                // Selects the item with this value, then sets that item's text to the same number.
                listRowNum.SelectedValue = Convert.ToString(value);   
                listRowNum.SelectedItem.Text = Convert.ToString(value);
            }
        }
        /// <summary>
        /// 获取当前剩余行数
        /// </summary>
        public int RecordsRemain
        {
            get 
            {
                // 23 records, 10 per page, on page 1 gives 13; the last page gives 0.
                if (CurrentPageIndex < PageCount)
                {
                    return RecordCount - CurrentPageIndex * this.PageSize;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 获取总页数
        /// </summary>
        public int PageCount
        {
            get 
            {
                // Rounds up: 23 records at 10 per page give 3; with no records it is 1, so page 1
                // always exists.
                return RecordCount > 0 ? (int)Math.Ceiling((double)RecordCount / (double)PageSize) : 1;
            }
        }
        /// <summary>
        /// 设置每页显示行选择列表
        /// </summary>
        /// <param name="v">显示列表值，升序排序，首值必须大于0</param>
        /// <param name="index">缺省显示索引</param>
        public void SetPageSizeList(int[] v, int index)
        {
            // Leaves the list unchanged for an empty array or an index past its end.
            if (v.Length < 1) return;
            if (index > v.Length - 1) return;
            listRowNum.Items.Clear();
            for (int i = 0; i < v.Length;i++)
            {
                listRowNum.Items.Add(new System.Web.UI.WebControls.ListItem(v[i].ToString(), v[i].ToString()));
            }
            listRowNum.Items[index].Selected = true;
        }
        /// <summary>
        /// 系统DataGrid数据网格分页控件，使用数据源必须为视图
        /// </summary>
        /// <param name="dg">数据网格</param>
        public void SetPageGrid(System.Web.UI.WebControls.DataGrid dg)
        {
            // DataGrid pages count from 0 while this control counts from 1.
            dg.CurrentPageIndex = this.CurrentPageIndex - 1;
            dg.PageSize = this.PageSize;
            rec.Text = System.Convert.ToString(this.RecordCount);
        }
        /// <summary>
        /// 系统GridView数据网格分页控件，使用数据源必须为视图
        /// </summary>
        /// <param name="gv">数据网格</param>
        public void SetPageGridView(System.Web.UI.WebControls.GridView gv)
        {
            gv.PageIndex = this.CurrentPageIndex - 1;
            gv.PageSize = this.PageSize;
            // rec shows the total record count.
            rec.Text = System.Convert.ToString(this.RecordCount);
        }
        /// <summary>
        /// Raised for page moves, row-count changes and command buttons.
        /// </summary>
        public event System.EventHandler NavigationClick;

        protected void btn_Click(object sender, EventArgs e)
        {

            System.Web.UI.WebControls.Button button = sender as System.Web.UI.WebControls.Button;
             // Only the argument is recorded; the page index is left as it is.
             msg = button.CommandArgument.Trim();
            if (null != NavigationClick)
            {
                NavigationClick(sender, e);
            }
        }
        protected void ddl_page_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An unparsable or out-of-range choice is ignored without raising the event.
            int i = -1;
            try
            {
                i = Int32.Parse(ddl_page.SelectedValue);
            }
            catch
            {
                i = -1;
            }
            if (i > 0 && i <= PageCount)
            {
                this.ViewState["CurrentPageIndex"] = i;
            }
            else
            {
                return;
            }
            SetEnable();
            if (null != NavigationClick)
            {
                NavigationClick(sender, e);
            }
        }
        #endregion
    }
}
