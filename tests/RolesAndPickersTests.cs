/*
 * Drives the role-member pages and the person, department, shift and card pickers through Site, a
 * cookie-keeping client that loads a page and then posts that page's own form back with the given
 * fields and the button pressed. Each test logs in, then creates fresh rows straight in the
 * database under unique names so that repeated runs do not clash. It checks the rendered HTML and,
 * for role members, the t_system_role_user table. Site.Post resubmits the last page fetched, so
 * each post here comes after a Get, or after an earlier post, of the page whose form it sends.
 * Grid and CheckBoxOf pull pieces out of that HTML with regular expressions.
 */
using System.Text.RegularExpressions;

namespace selraria.tests;

// Jobs 7 and 13: role members (rolelist/role, roleusers in frm_role_user) and the pickers that
// hand a choice back to the page that opened them (window.returnValue, then window.top.close()).
public class RolesAndPickersTests
{
    /// <summary>
    /// Appends the first 8 hex digits of a new Guid. For example, Unique("r") gives something like
    /// "r3f9a0c1b", so rows made by one run do not clash with those left by earlier runs.
    /// </summary>
    static string Unique(string p) => p + Guid.NewGuid().ToString("N")[..8];

    // A new person (per_id = name) in a department; returns the per_id.
    static string NewPerson(int dept = 1)
    {
        var per = Unique("r");
        // per_name is set to the same value as per_id, so a search by name for the returned id
        // finds this person. dept defaults to 1.
        Site.Sql("insert into t_system_person(per_id,per_name,pwd,dept_id,duty) values(@p,@p,'pw',@d,'职员')", ("p", per), ("d", dept));
        return per;
    }

    /// <summary>
    /// ExecuteScalar hands back the value of "returning id", which is unboxed to int for use in
    /// query strings.
    /// </summary>
    static int NewDepartment(string name) =>
        (int)Site.Sql("insert into t_system_department(parent_id,dept_name,sort_id) values(0,@n,'0') returning id", ("n", name));

    /// <summary>
    /// count(*) is bigint in PostgreSQL, so the scalar unboxes as long: 1 means the person is in
    /// the role, 0 means they are not.
    /// </summary>
    static long Members(int role, string per) =>
        (long)Site.Sql("select count(*) from t_system_role_user where role_id=@r and per_id=@p", ("r", role), ("p", per));

    // The text of the grid (its table only), or "" when it has no rows.
    static string Grid(string html, string id) =>
        Regex.Match(html, "<table[^>]*id=\"" + id + "\".*?</table>", RegexOptions.Singleline).Value;

    /// <summary>
    /// Opens the member page of role 2 by default, under a fixed role name. Loading it also makes
    /// it the form that the next Site.Post sends back.
    /// </summary>
    static string RoleUsers(Site site, int role = 2) => site.Get("/aspx/sys/roleusers.aspx?roleid=" + role + "&rolename=审批人");

    [Fact]
    public void RoleMemberIsAddedAndRemovedThroughRoleUsers()
    {
        var site = Site.LoggedIn();
        var per = NewPerson();
        // The new person starts outside the role, in the gv_otheruser grid.
        Assert.Contains(per, Grid(RoleUsers(site), "gv_otheruser"));

        var html = site.Post(new() { ["tbhSelectID"] = per }, "btnAdd");
        Assert.Contains("操作成功!", html);
        Assert.Equal(1, Members(2, per));
        Assert.Contains(per, Grid(html, "gv_groupuser"));
        Assert.DoesNotContain(per, Grid(html, "gv_otheruser"));

        // This post resubmits the page that btnAdd returned, with hdnRecentKey naming the member
        // to remove.
        html = site.Post(new() { ["hdnRecentKey"] = per }, "btnDelete");
        Assert.Contains("删除成功!", html);
        Assert.Equal(0, Members(2, per));
        Assert.DoesNotContain(per, Grid(html, "gv_groupuser"));
    }

    [Fact]
    public void RoleListTreeAndGridShowTheSeededRolesAndOpenTheirMembers()
    {
        var site = Site.LoggedIn();
        var frames = site.Get("/aspx/sys/frm_role_user.aspx");
        Assert.Contains("src=\"rolelist.aspx?type=user\"", frames);
        Assert.Contains("name=\"user\" src=\"roleusers.aspx\"", frames);
        Assert.Contains("请从左边列表选择角色", site.Get("/aspx/sys/roleusers.aspx"));
        // A role name with angle brackets is escaped for the URL and must come back HTML-encoded,
        // as &lt; and &gt;, in the page.
        Assert.Contains(">审批人&lt;一级&gt;<", site.Get("/aspx/sys/roleusers.aspx?roleid=2&rolename=" + Uri.EscapeDataString("审批人<一级>")));

        var tree = site.Get("/aspx/sys/rolelist.aspx?type=user");
        // target="user" matches the frame name checked above, so tree links open the members in
        // that frame.
        Assert.Contains("href=\"roleusers.aspx?roleid=1&amp;rolename=系统管理员\" target=\"user\"", tree);
        Assert.Contains("审批人", tree);

        var grid = site.Get("/aspx/sys/role.aspx");
        Assert.Contains("部门负责人", grid);
        // role.aspx writes the link inside a script call with encoded quotes (&#39;) and
        // ampersands (&amp;), and the group captures the relative URL for role 1.
        var link = Regex.Match(grid, @"parent\.frames\.rightFrame,&#39;(RoleUsers\.aspx\?[^&]*&amp;roleid=1)&#39;").Groups[1].Value;
        // Regex.Match yields "" when nothing matched, so this checks that the link was found.
        Assert.NotEqual("", link);
        // RoleUsers.aspx as role.aspx spells it reaches roleusers.aspx, for that role.
        Assert.Contains("admin", Grid(site.Get("/aspx/sys/" + link.Replace("&amp;", "&")), "gv_groupuser"));
    }

    [Fact]
    public void AddingOrRemovingWithNobodySelectedIsRefused()
    {
        var site = Site.LoggedIn();
        // Loads the page only so that the posts below have its form and view state to send back.
        RoleUsers(site);
        Assert.Contains("请选择人员!", site.Post(new() { ["tbhSelectID"] = "" }, "btnAdd"));
        Assert.Contains("请选择人员!", site.Post(new() { ["hdnRecentKey"] = "" }, "btnDelete"));
    }

    [Fact]
    public void RoleUsersSearchNeedsTextAndFiltersByTheChosenField()
    {
        var site = Site.LoggedIn();
        var per = NewPerson();
        RoleUsers(site);
        // An empty search text is refused with a message instead of listing everyone.
        Assert.Contains("请输入条件!", site.Post(new() { ["dropListChosen"] = "p.per_name", ["txtChosen"] = "" }, "btnSearch"));

        var html = site.Post(new() { ["dropListChoosing"] = "p.per_name", ["txtChoosing"] = per }, "btnQuery");
        var others = Grid(html, "gv_otheruser");
        Assert.Contains(per, others);
        // The unique name matches one person only, so the grid must hold exactly one checkbox row.
        Assert.Single(Regex.Matches(others, "type=\"checkbox\""));
    }

    [Fact]
    public void SelectPerInFrmDeptSelPerHandsBackTheClickedPerson()
    {
        var site = Site.LoggedIn();
        var dept = NewDepartment(Unique("选人"));
        var per = NewPerson(dept);
        var html = site.Get("/aspx/selectper.aspx?deptid=" + dept);
        // The new department holds only the person just made, so the count label reads 1.
        Assert.Contains("<span id=\"lblNumber\">1</span>", html);
        // The row's script sets returnValue to an object with ID and Name and then closes the top
        // window. Its quotes appear as &#39; because the script is HTML-encoded in the page.
        Assert.Contains("ret.ID=&#39;" + per + "&#39;;ret.Name=&#39;" + per + "&#39;; window.returnValue =ret;;window.top.close();", html);
    }

    [Fact]
    public void SelectPerInFrmDeptMulPerListsTheDepartmentsPeopleForTheList()
    {
        var site = Site.LoggedIn();
        var dept = NewDepartment(Unique("多选"));
        var per = NewPerson(dept);
        var html = site.Get("/aspx/select_per.aspx?deptid=" + dept);
        Assert.Contains("<input type=\"checkbox\" value='" + per + "' title='" + per + "' />", html);
    }

    [Fact]
    public void SelectMulPerListsTheDepartmentsPeopleWithWinOk()
    {
        var site = Site.LoggedIn();
        var dept = NewDepartment(Unique("多人"));
        var per = NewPerson(dept);
        var html = site.Get("/aspx/selectmulper.aspx?deptid=" + dept);
        Assert.Contains("<span id=\"lblNumber\">1</span>", html);
        Assert.Contains("<input type=\"checkbox\" value='" + per + "' title='" + per + "' />", html);
    }

    [Fact]
    public void SelectMulPerSearchesEveryoneAndCancelHandsBackNothing()
    {
        var site = Site.LoggedIn();
        var per = NewPerson();
        site.Get("/aspx/select_mul_per.aspx");
        // No deptid is given, so the search runs over every person, and the unique name narrows it
        // to one row.
        var grid = Grid(site.Post(new() { ["ddl_tj"] = "p.per_name", ["tb_value"] = per }, "btnSearch"), "gv");
        Assert.Contains("value='" + per + "' title='" + per + "'", grid);
        Assert.Single(Regex.Matches(grid, "type=\"checkbox\""));
        // btn_close posts the search result page back with nothing chosen and gets a script that
        // returns an empty ID and Name.
        Assert.Contains("<script>var ret = new Object();ret.ID='';ret.Name=''; window.returnValue =ret;window.top.close();</script>",
            site.Post(new(), "btn_close"));
    }

    [Fact]
    public void SelectMulCardListsThePersonsOpenCardsWithinTheDates()
    {
        var site = Site.LoggedIn();
        var per = NewPerson();
        // This card has no apply_id and must be listed, while the next one, with apply_id set,
        // must not be.
        var open = Site.Sql("insert into t_kq_log(per_id,log_date,eq_desc,flag) values(@p,'2024-03-05 08:01:00','门禁',0) returning id", ("p", per)).ToString();
        var used = Site.Sql("insert into t_kq_log(per_id,log_date,eq_desc,flag,apply_id) values(@p,'2024-03-06 08:01:00','门禁',0,1) returning id", ("p", per)).ToString();
        var html = site.Get("/aspx/select_mul_card.aspx?perid=" + per);
        Assert.Contains("value='" + open + "' title='2024-03-05 08:01:00'", html);
        Assert.DoesNotContain("value='" + used + "'", html);

        // A range starting on 03-06 leaves out the card logged on 03-05.
        html = site.Post(new() { ["txtsdate"] = "2024-03-06", ["txtedate"] = "2024-03-31" }, "btnSearch");
        Assert.DoesNotContain("value='" + open + "'", html);
        // An end date of 03-05 still includes the card logged at 08:01 that day, so the end date
        // covers the whole day.
        html = site.Post(new() { ["txtsdate"] = "2024-03-01", ["txtedate"] = "2024-03-05" }, "btnSearch");
        Assert.Contains("value='" + open + "'", html);
    }

    // The index of the tree checkbox (tvDept_cs_N) shown before the node text.
    static string CheckBoxOf(string html, string text) =>
        Regex.Match(html, "name=\"(tvDept_cs_\\d+)\"[^>]*/><a[^>]*>" + Regex.Escape(text) + "<").Groups[1].Value;

    [Fact]
    public void SelectMulDepartmentHandsBackTheCheckedDepartments()
    {
        var site = Site.LoggedIn();
        var name = Unique("部门");
        var dept = NewDepartment(name);
        // CheckBoxOf gives the tree checkbox name, such as tvDept_cs_4. An empty result means the
        // new department is missing from the tree.
        var box = CheckBoxOf(site.Get("/aspx/select_mul_department.aspx"), name);
        Assert.NotEqual("", box);
        // Posting "on" under that name is what a browser sends for a ticked box. Site.Inputs
        // leaves unchecked boxes out, so only this department is chosen.
        Assert.Contains("ret.ID='" + dept + "';ret.Name='" + name + "'; window.returnValue =ret;window.top.close();",
            site.Post(new() { [box] = "on" }, "btn_chk"));
    }

    [Fact]
    public void SelectMulClassHandsBackTheCheckedShiftsAndResetHandsBackNone()
    {
        var site = Site.LoggedIn();
        var html = site.Get("/aspx/select_mul_class.aspx");
        var form = new Dictionary<string, string> { [CheckBoxOf(html, "白班")] = "on", [CheckBoxOf(html, "夜班")] = "on" };
        // Checked shifts come back as comma-joined ids and names, in the order asserted here.
        Assert.Contains("ret.ID='61,62';ret.Name='白班,夜班'; window.returnValue =ret;", site.Post(form, "btn_chk"));
        // a name with an apostrophe is handed back as it is
        var name = Unique("O'Neil");
        // Adds a shift with an apostrophe in its name. The Get that follows reloads the page so
        // that the form contains the new shift's checkbox.
        var id = Site.Sql("insert into t_system_baseinfo(info_type,info_name,sort_id) values('班次',@n,'9') returning id", ("n", name));
        html = site.Get("/aspx/select_mul_class.aspx");
        Assert.Contains($"ret.ID='{id}';ret.Name='{name.Replace("'", "\\u0027")}';", site.Post(new() { [CheckBoxOf(html, name)] = "on" }, "btn_chk"));
        // Reloading gives btn_reset a fresh form. With no boxes posted, an empty ID and Name come
        // back.
        site.Get("/aspx/select_mul_class.aspx");
        Assert.Contains("ret.ID='';ret.Name=''; window.returnValue =ret;", site.Post(new(), "btn_reset"));
    }
}
