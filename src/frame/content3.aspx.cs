/*
 * Shows a signed-in user four grids: their own holiday balances, plus overtime, overtime-to-rest
 * and other leave applications with approve_state 2 whose current approval role matches one of the
 * user's roles. Page_Load does its setup only on the first request. It stores the user, department
 * and role values in ViewState-backed properties, fills sid and manager_per_id, then calls
 * holiday_bind, jb_bind, rest_bind and qj_bind in that order. The three application binds each
 * rebuild the same role filter in the shared swhere0 field, wrap it in a query on
 * t_kq_holiday_apply, and hand the result to their grid and to Session. Paging handlers set the
 * new page index and rerun the matching bind. RowDataBound handlers attach client scripts that
 * pass each row's id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;

namespace selraria.frame
{
	public class content3 : pagebase
	{
		/// <summary>
		/// Runs every query on this page through getdataview, which returns a DataView.
		/// </summary>
		private csqlcon con = new csqlcon();
		public string swhere = "";
		/// <summary>
		/// Holds the OR-joined role clause for one application query. jb_bind, rest_bind and
		/// qj_bind each reset it to empty before building their own clause, so they never see each
		/// other's text.
		/// </summary>
		public string swhere0 = "";
		public string msg = "";
		/// <summary>
		/// Holds the text of the most recent query built by one of the bind methods.
		/// </summary>
		string sql = "";
		public string url;

		/// <summary>
		/// Each application grid is paired with a hidden input. The row click script receives that
		/// input's id so the selected row id can be kept on the client.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Image Image2;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.LinkButton LinkButton2;
		protected System.Web.UI.WebControls.GridView gv_jb;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd1;
		protected System.Web.UI.WebControls.Image Image1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.LinkButton LinkButton1;
		protected System.Web.UI.WebControls.GridView gv_rest;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd2;
		protected System.Web.UI.WebControls.Image Image3;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.LinkButton LinkButton3;
		protected System.Web.UI.WebControls.GridView gv_qj;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd3;
		protected System.Web.UI.WebControls.Image Image6;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.LinkButton LinkButton6;
		protected System.Web.UI.WebControls.GridView gv_holiday;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd_holiday;
		
		/// <summary>
		/// 判断是否已选部门
		/// </summary>
		public string curdeptid
		{
			// Returns an empty string instead of null when nothing has been stored yet, so callers
			// can compare against "" or call Length safely. The other ViewState properties below
			// follow the same pattern.
			get
			{
				if( this.ViewState["curdeptid"] == null )
					return "";
				else
					return ( string ) ( this.ViewState["curdeptid"] );
			}
			set
			{
				this.ViewState["curdeptid"] = value;
			}
		}
		public string kqdeptid
		{
			get
			{
				if( this.ViewState["kqdeptid"] == null )
					return "";
				else
					return ( string ) ( this.ViewState["kqdeptid"] );
			}
			set
			{
				this.ViewState["kqdeptid"] = value;
			}
		}
		
		/// <summary>
		/// The current user's id, which holiday_bind uses to pick that person's balance rows.
		/// </summary>
		public string curperid
		{
			get
			{
				if( this.ViewState["curperid"] == null )
					return "";
				else
					return ( string ) ( this.ViewState["curperid"] );
			}
			set
			{
				this.ViewState["curperid"] = value;
			}
		}
		
		/// <summary>
		/// 角色List
		/// </summary>
		public string rolelist
		{
			// The role codes of the current user, held as one string. The bind methods test it
			// with IndexOf rather than splitting it.
			get
			{
				if( this.ViewState["rolelist"] == null )
					return "";
				else
					return ( string ) ( this.ViewState["rolelist"] );
			}
			set
			{
				this.ViewState["rolelist"] = value;
			}
		}
		
		/// <summary>
		/// Ids placed directly inside a SQL IN list. Page_Load sets it to two single quotes when
		/// empty, so the list reads IN ('') instead of the invalid IN ().
		/// </summary>
		public string manager_per_id
		{
			get
			{
				if( this.ViewState["manager_per_id"] == null )
					return "";
				else
					return ( string ) ( this.ViewState["manager_per_id"] );
			}
			set
			{
				this.ViewState["manager_per_id"] = value;
			}
		}
		
		/// <summary>
		/// Runs its setup only on the first request. The user, department and role values go into
		/// ViewState, so later postbacks such as paging reuse them instead of reading per again.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			if( IsPostBack == false )
			{
				// Everything stored here lives in ViewState, so the paging handlers can rebuild
				// their queries on postback without this block running again.
				rolelist = get_role_list();
				curperid = per.Userid;
				curdeptid = per.Deptid;
				string mdepid = per.Managerdeptid;
				// sid is written raw into the IN lists of the department-scoped role clauses. It
				// joins the user's department with the managed departments using a comma. For
				// example, if the department is X and the managed departments are Y, sid becomes
				// "X,Y".
				sid = curdeptid;
				if( mdepid.Length > 0 )
				{
					sid = sid + "," + mdepid;
				}
				// With no department at all, sid becomes '' so the generated IN ('') is still
				// valid SQL and simply matches nothing.
				if( sid == "" )
					sid = "''";
				manager_per_id = per.Managerperid;
				if( manager_per_id == "" )
					manager_per_id = "''";
				// Each bind needs the properties set above, so these calls must come after them.
				holiday_bind();
				jb_bind();
				rest_bind();
				qj_bind();
			}
		}
		
		private void holiday_bind()
		{
			// Lists one row per holiday type for the current person. left_days is hd_days minus
			// use_days and left_times is hd_times minus use_times. For example, 10 allowed days
			// with 3 used gives left_days 7. Quotes in curperid are doubled before it is placed
			// inside the string literal.
			sql = "select h.id,h.per_id,p.per_name,h.hd_id,(select hd_name from t_kq_holiday_set where id=h.hd_id) hd_name,h.year,h.hd_days,h.hd_times,h.use_days,h.use_times,(h.hd_days-h.use_days) left_days"
						+ ",(h.hd_times-h.use_times) left_times"
						+ " from t_kq_person_holiday h,t_system_person p where h.per_id=p.per_id  and p.per_id='" + curperid.Replace( "'", "''" )
						+ "'";
			System.Data.DataView dv = new System.Data.DataView();
			// If the query throws, a message is shown and the method returns before binding. The
			// grid then keeps whatever it showed before.
			try
			{
				dv = con.getdataview(sql, "a");
			} 
			catch
			{
				ShowMessage("没有相关数据!" );
				return;
			}
			gv_holiday.DataSource = dv;
			// DataKeyNames must be set before DataBind so that gv_holiday_RowDataBound can read
			// the row id from DataKeys.
			gv_holiday.DataKeyNames = new string[]{"id"};
			gv_holiday.DataBind();
		}
		
		/// <summary>
		/// This handler has no body, so rows of any grid wired to it get no extra attributes.
		/// </summary>
		protected void gv_record_RowDataBound(object sender, GridViewRowEventArgs e)
		{
		}
		
		protected void gv_holiday_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if( e.Row.RowType == DataControlRowType.DataRow )
			{
				// The row's id is taken from DataKeys, which holiday_bind filled from the id
				// column.
				string thisvalue = gv_holiday.DataKeys[e.Row.RowIndex].Value.ToString();
				// Passes the grid id, the hidden field id and the row id to the page's client-side
				// OnRowClick function.
				e.Row.Attributes.Add( "onclick", "OnRowClick('gv_holiday','hd_holiday','" + thisvalue + "')" );
				e.Row.Attributes.Add( "onmouseover", "style.cursor='hand'" );
			}
		}
		
		protected void gv_record_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
		}
		
		/// <summary>
		/// Sets the new page and then requeries, because the grid keeps no data of its own across
		/// postbacks.
		/// </summary>
		protected void gv_holiday_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			gv_holiday.PageIndex = e.NewPageIndex;
			holiday_bind();
		}
		/// <summary>
		/// Builds the overtime list. The visible rows depend on rolelist, sid and manager_per_id.
		/// </summary>
		private void jb_bind()
		{
			swhere0 = "";
			// If rolelist contains "system", no clause is built. swhere0 stays empty and the grid
			// is later bound to null, so it shows no rows.
			if( rolelist.IndexOf( "system" ) < 0 )  // 不是管理员
			{
				// A role counts as held when IndexOf returns a position above zero. Each plain
				// role adds one condition on cur_approve_role. The first condition is added bare
				// and later ones are prefixed with "or", so the clause never starts with a
				// dangling or.
				if( rolelist.IndexOf( "gh_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='gh_approve') ";
					else
						swhere0 += " or (cur_approve_role ='gh_approve') ";
				}
				if( rolelist.IndexOf( "rl_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='rl_approve') ";
					else
						swhere0 += " or (cur_approve_role ='rl_approve') ";
				}
				if( rolelist.IndexOf( "rs_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='rs_approve') ";
					else
						swhere0 += " or (cur_approve_role ='rs_approve') ";
				}
				if( rolelist.IndexOf( "yw_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='yw_approve') ";
					else
						swhere0 += " or (cur_approve_role ='yw_approve') ";
				}
				if( rolelist.IndexOf( "wy_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='wy_approve') ";
					else
						swhere0 += " or (cur_approve_role ='wy_approve') ";
				}
				if( rolelist.IndexOf( "px_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='px_approve') ";
					else
						swhere0 += " or (cur_approve_role ='px_approve') ";
				}
				if( rolelist.IndexOf( "ld_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='ld_approve') ";
					else
						swhere0 += " or (cur_approve_role ='ld_approve') ";
				}
				// These department-scoped roles match only when the current approver's dept_id is
				// in sid, or the applicant's per_id is in manager_per_id. For example, holding
				// gh_approve and bz_approve yields "(cur_approve_role ='gh_approve') or
				// (cur_approve_role='bz_approve' and (... in (sid) or per_id in
				// (manager_per_id)))".
				if( rolelist.IndexOf( "bz_approve" ) > 0 || rolelist.IndexOf( "fb_approve" ) > 0 || rolelist.IndexOf( "bm_approve" ) > 0 || rolelist.IndexOf( "bm_master_approve" ) > 0 || rolelist.IndexOf( "fc_approve" ) > 0 )
				{
					if( rolelist.IndexOf( "bz_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='bz_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='bz_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
					if( rolelist.IndexOf( "fb_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='fb_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='fb_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
					if( rolelist.IndexOf( "bm_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='bm_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='bm_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
					if( rolelist.IndexOf( "bm_master_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='bm_master_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='bm_master_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
					if( rolelist.IndexOf( "fc_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='fc_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='fc_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
				}
			}
			DataView dv = new DataView();
			// An empty swhere0 means no matching role, so no query runs and the grid is bound to
			// null.
			if( swhere0 != "" )
			{
				// The inner select joins each application to its person's name and keeps only
				// holiday types named 加班. The outer select keeps approve_state 2. swhere0 is
				// wrapped in parentheses so its or terms do not escape the approve_state
				// condition.
				sql = "select id,per_name,(select hd_name from t_kq_holiday_set where id=hd_id) hd_name"
					+ ",approve_state,cur_approve_role,apply_days "
					+ " from "
					+ "(select a.*,p.per_name from t_kq_holiday_apply a,t_system_person p where a.per_id=p.per_id "
					+ "and a.hd_id in (select id from t_kq_holiday_set where hd_name in ('加班')))  "
					+ "where "
					+ " approve_state=2 and (" + swhere0 + ") ";
				try
				{
					// On failure the method returns early. In that case neither the grid nor
					// Session["jb"] is updated.
					dv = con.getdataview(sql, "a");
				} 
				catch
				{
					ShowMessage("没有相关数据!" );
					return;
				}
			}
			else
			{
				dv = null;
			}
			gv_jb.DataSource = dv;
			gv_jb.DataKeyNames = new string[]{"id"};
			gv_jb.DataBind();
			// Stores the same view, or null, in session under "jb". The next successful bind
			// replaces it.
			Session["jb"] = dv;
		}
		/// <summary>
		/// Builds the overtime-to-rest list. The role clause is built exactly as in jb_bind; only
		/// the holiday-type condition and the target grid and session key differ.
		/// </summary>
		private void rest_bind()
		{
			swhere0 = "";
			// Without "system" in rolelist the code below builds the clause. With it, the grid
			// ends up bound to null.
			if( rolelist.IndexOf( "system" ) < 0 )  // 不是管理员
			{
				if( rolelist.IndexOf( "gh_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='gh_approve') ";
					else
						swhere0 += " or (cur_approve_role ='gh_approve') ";
				}
				if( rolelist.IndexOf( "rl_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='rl_approve') ";
					else
						swhere0 += " or (cur_approve_role ='rl_approve') ";
				}
				if( rolelist.IndexOf( "rs_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='rs_approve') ";
					else
						swhere0 += " or (cur_approve_role ='rs_approve') ";
				}
				if( rolelist.IndexOf( "yw_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='yw_approve') ";
					else
						swhere0 += " or (cur_approve_role ='yw_approve') ";
				}
				if( rolelist.IndexOf( "wy_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='wy_approve') ";
					else
						swhere0 += " or (cur_approve_role ='wy_approve') ";
				}
				if( rolelist.IndexOf( "px_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='px_approve') ";
					else
						swhere0 += " or (cur_approve_role ='px_approve') ";
				}
				if( rolelist.IndexOf( "ld_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='ld_approve') ";
					else
						swhere0 += " or (cur_approve_role ='ld_approve') ";
				}
				// Department-scoped roles require the approver's department to be in sid or the
				// applicant to be in manager_per_id, the same as in jb_bind.
				if( rolelist.IndexOf( "bz_approve" ) > 0 || rolelist.IndexOf( "fb_approve" ) > 0 || rolelist.IndexOf( "bm_approve" ) > 0 || rolelist.IndexOf( "bm_master_approve" ) > 0 || rolelist.IndexOf( "fc_approve" ) > 0 )
				{
					if( rolelist.IndexOf( "bz_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='bz_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='bz_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
					if( rolelist.IndexOf( "fb_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='fb_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='fb_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
					if( rolelist.IndexOf( "bm_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='bm_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='bm_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
					if( rolelist.IndexOf( "bm_master_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='bm_master_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='bm_master_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
					if( rolelist.IndexOf( "fc_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='fc_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='fc_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
				}
			}
			DataView dv = new DataView();
			if( swhere0 != "" )
			{
				// This query uses = with a subquery on hd_name 加班转补休. If that name matches more
				// than one holiday type the query fails, and the catch below shows the message
				// instead.
				sql = "select id,per_name,(select hd_name from t_kq_holiday_set where id=hd_id) hd_name"
					+ ",approve_state,cur_approve_role,apply_days "
					+ " from "
					+ "(select a.*,p.per_name from t_kq_holiday_apply a,t_system_person p where a.per_id=p.per_id "
					+ "and a.hd_id=(select id from t_kq_holiday_set where hd_name='加班转补休'))  "
					+ "where "
					+ " approve_state=2 and (" + swhere0 + ") ";
				try
				{
					dv = con.getdataview(sql, "a");
				} 
				catch
				{
					ShowMessage("没有相关数据!" );
					return;
				}
			}
			else
			{
				dv = null;
			}
			gv_rest.DataSource = dv;
			gv_rest.DataKeyNames = new string[]{"id"};
			gv_rest.DataBind();
			// Stores the view, or null, in session under "rest".
			Session["rest"] = dv;
		}
		/// <summary>
		/// Builds the general leave list. The role clause is built as in jb_bind, but this query
		/// excludes holiday types instead of selecting them.
		/// </summary>
		private void qj_bind()
		{
			swhere0 = "";
			// If rolelist contains "system", swhere0 stays empty and gv_qj is bound to null.
			if( rolelist.IndexOf( "system" ) < 0 )  // 不是管理员
			{
				if( rolelist.IndexOf( "gh_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='gh_approve') ";
					else
						swhere0 += " or (cur_approve_role ='gh_approve') ";
				}
				if( rolelist.IndexOf( "rl_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='rl_approve') ";
					else
						swhere0 += " or (cur_approve_role ='rl_approve') ";
				}
				if( rolelist.IndexOf( "rs_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='rs_approve') ";
					else
						swhere0 += " or (cur_approve_role ='rs_approve') ";
				}
				if( rolelist.IndexOf( "yw_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='yw_approve') ";
					else
						swhere0 += " or (cur_approve_role ='yw_approve') ";
				}
				if( rolelist.IndexOf( "wy_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='wy_approve') ";
					else
						swhere0 += " or (cur_approve_role ='wy_approve') ";
				}
				if( rolelist.IndexOf( "px_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='px_approve') ";
					else
						swhere0 += " or (cur_approve_role ='px_approve') ";
				}
				if( rolelist.IndexOf( "ld_approve" ) > 0 )
				{
					if( swhere0 == "" )
						swhere0 += " (cur_approve_role ='ld_approve') ";
					else
						swhere0 += " or (cur_approve_role ='ld_approve') ";
				}
				// These roles add the same department-or-managed-person condition as in the other
				// binds.
				if( rolelist.IndexOf( "bz_approve" ) > 0 || rolelist.IndexOf( "fb_approve" ) > 0 || rolelist.IndexOf( "bm_approve" ) > 0 || rolelist.IndexOf( "bm_master_approve" ) > 0 || rolelist.IndexOf( "fc_approve" ) > 0 )
				{
					if( rolelist.IndexOf( "bz_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='bz_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='bz_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
					if( rolelist.IndexOf( "fb_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='fb_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='fb_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
					if( rolelist.IndexOf( "bm_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='bm_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='bm_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
					if( rolelist.IndexOf( "bm_master_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='bm_master_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='bm_master_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
					if( rolelist.IndexOf( "fc_approve" ) > 0 )
					{
						if( swhere0 == "" )
							swhere0 += " (cur_approve_role='fc_approve'"
										+ " and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
						else
							swhere0 += " or (cur_approve_role='fc_approve' and (((select dept_id from t_system_person where per_id=cur_approve_man) in (" + sid + ")) or (per_id in (" + manager_per_id + ")))) ";
					}
				}
			}
			DataView dv = new DataView();
			if( swhere0 != "" )
			{
				// Keeps every application whose holiday type is not one of 调班, 加班转补休, 加班 or 异常考勤.
				// Overtime and overtime-to-rest are therefore never listed here, since gv_jb and
				// gv_rest show them.
				sql = "select id,per_name,(select hd_name from t_kq_holiday_set where id=hd_id) hd_name"
					+ ",approve_state,cur_approve_role,apply_days "
					+ " from "
					+ "(select a.*,p.per_name from t_kq_holiday_apply a,t_system_person p where a.per_id=p.per_id "
					+ " and a.hd_id not in (select id from t_kq_holiday_set where hd_name in ('调班','加班转补休','加班','异常考勤')))  "
					+ "where "
					+ " approve_state=2 and (" + swhere0 + ") ";
				try
				{
					dv = con.getdataview(sql, "a");
				} 
				catch
				{
					ShowMessage("没有相关数据!" );
					return;
				}
			}
			else
			{
				dv = null;
			}
			gv_qj.DataSource = dv;
			gv_qj.DataKeyNames = new string[]{"id"};
			gv_qj.DataBind();
			// Stores the view, or null, in session under "qj".
			Session["qj"] = dv;
		}
		
		
		/// <summary>
		/// Moves to the requested page and requeries. The role clause is rebuilt from the ViewState
		/// values, so it matches the first load.
		/// </summary>
		protected void gv_jb_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			gv_jb.PageIndex = e.NewPageIndex;
			jb_bind();
		}
		
		protected void gv_rest_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			gv_rest.PageIndex = e.NewPageIndex;
			rest_bind();
		}
		
		protected void gv_qj_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			gv_qj.PageIndex = e.NewPageIndex;
			qj_bind();
		}
		
		/// <summary>
		/// This handler has no body, so any grid wired to it does not change page.
		/// </summary>
		protected void gv_tb_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
		}
		
		/// <summary>
		/// DataItem is only available while binding, which is why the status text and scripts are
		/// set here rather than later.
		/// </summary>
		protected void gv_jb_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if( e.Row.RowType == DataControlRowType.DataRow )
			{
				string thisvalue = gv_jb.DataKeys[e.Row.RowIndex].Value.ToString();
				DataRowView dr = ( DataRowView ) e.Row.DataItem;
				// Every row here has approve_state 2 because the query filters on it. The fourth
				// cell is therefore replaced with the role name from getrolename followed by 待审批.
				string approve_state = dr["approve_state"].ToString();
				string role_code = dr["cur_approve_role"].ToString();
				string role_name = getrolename( role_code );
				if( approve_state == "2" )
					e.Row.Cells[3].Text = role_name + "待审批";
				string url = "jq/overtime_apply_edit.aspx";
				// A double click passes the overtime edit page and the row id to Ondbclk. A single
				// click records the id through hd1.
				e.Row.Attributes.Add( "ondblclick", "Ondbclk('" + url + "','" + thisvalue + "')" );
				e.Row.Attributes.Add( "onclick", "OnRowClick('gv_jb','hd1','" + thisvalue + "')" );
				e.Row.Attributes.Add( "onmouseover", "style.cursor='hand'" );
			}
		}
		
		/// <summary>
		/// Works the same way as gv_jb_RowDataBound, but opens the rest edit page and uses hd2.
		/// </summary>
		protected void gv_rest_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if( e.Row.RowType == DataControlRowType.DataRow )
			{
				string thisvalue = gv_rest.DataKeys[e.Row.RowIndex].Value.ToString();
				DataRowView dr = ( DataRowView ) e.Row.DataItem;
				string approve_state = dr["approve_state"].ToString();
				string role_code = dr["cur_approve_role"].ToString();
				string role_name = getrolename( role_code );
				if( approve_state == "2" )
					e.Row.Cells[3].Text = role_name + "待审批";
				// Double-clicking a rest row passes this edit page and the row id to Ondbclk.
				string url = "jq/rest_apply_edit.aspx";
				e.Row.Attributes.Add( "ondblclick", "Ondbclk('" + url + "','" + thisvalue + "')" );
				e.Row.Attributes.Add( "onclick", "OnRowClick('gv_rest','hd2','" + thisvalue + "')" );
				e.Row.Attributes.Add( "onmouseover", "style.cursor='hand'" );
			}
		}
		
		/// <summary>
		/// Works the same way as gv_jb_RowDataBound, but opens the holiday edit page and uses hd3.
		/// </summary>
		protected void gv_qj_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if( e.Row.RowType == DataControlRowType.DataRow )
			{
				string thisvalue = gv_qj.DataKeys[e.Row.RowIndex].Value.ToString();
				DataRowView dr = ( DataRowView ) e.Row.DataItem;
				string approve_state = dr["approve_state"].ToString();
				string role_code = dr["cur_approve_role"].ToString();
				string role_name = getrolename( role_code );
				if( approve_state == "2" )
					e.Row.Cells[3].Text = role_name + "待审批";
				// Double-clicking a leave row passes this edit page and the row id to Ondbclk.
				string url = "jq/holiday_apply_edit.aspx";
				e.Row.Attributes.Add( "ondblclick", "Ondbclk('" + url + "','" + thisvalue + "')" );
				e.Row.Attributes.Add( "onclick", "OnRowClick('gv_qj','hd3','" + thisvalue + "')" );
				e.Row.Attributes.Add( "onmouseover", "style.cursor='hand'" );
			}
		}
		
		/// <summary>
		/// This handler has no body, so it adds nothing to rows of any grid wired to it.
		/// </summary>
		protected void gv_tb_RowDataBound(object sender, GridViewRowEventArgs e)
		{
		}
	}
}
