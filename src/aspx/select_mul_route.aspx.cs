namespace selraria.aspx
{
	/// <summary>
	/// select_mul_route: 选择多条巡检路线 for patrol/plan_edit.aspx (its btn_route, whose picker the
	/// code does not name); select_mul_eq's picker over the routes, it returns ret.ID (ids) and ret.Name.
	/// </summary>
    public class select_mul_route : select_mul_eq
	{
        protected override string ListSql { get { return "select id,info_name from t_system_baseinfo where info_type='巡检路线' order by sort_id"; } }
    }
}
