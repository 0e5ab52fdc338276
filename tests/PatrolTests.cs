/*
 * Covers the patrol pages and the handhelds' web service, driving pages through Site and checking
 * t_eq_type, t_eqbaseinfo, t_route_eq, t_plan, t_class and the patrol tables with direct SQL.
 * Pages open their editors through showModal scripts, so the tests rebuild the dialog URL and Get
 * it, and small regex helpers pull alert text, picker checkbox names and the pager's record count
 * out of the HTML. The reports rely on seeded data (route 71, shifts 61 and 62, equipment EQ001
 * and EQ002) plus records a test inserts for a new department. The service helper posts form
 * fields to the asmx methods and decodes the answer.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace selraria.tests;

// Patrol: equipment types and equipment, routes and their equipment, plans per department, shifts,
// the patrol reports (the seeded patrol of route 71 today: EQ001 twice, EQ002 once, unusual),
// and the handhelds' web service.
public class PatrolTests
{
    /// <summary>
    /// Eight hex characters of a new GUID, appended to names so runs don't collide.
    /// </summary>
    static string Sfx() => Guid.NewGuid().ToString("N")[..8];

    /// <summary>
    /// The first alert('...') argument in the page, or empty when there is none; [^']* stops at the
    /// first single quote.
    /// </summary>
    static string Alert(string html) => Regex.Match(html, @"alert\('([^']*)'\)").Groups[1].Value;

    // The dialog a page opens (its url field: ../showModal.aspx?url=page?a=1~b=2) as the page's own url.
    static string Dialog(string html) =>
        "/aspx/" + Regex.Match(html, @"showModal\('\.\./showModal\.aspx\?url=([^']*)'").Groups[1].Value.Replace("~", "&");

    // The checkbox of the picker tree node (asp:TreeView) showing text.
    static string Check(string html, string text) =>
        Regex.Match(html, "name=\"(\\w+_cs_\\d+)\" type=\"checkbox\" /><a[^>]*>" + Regex.Escape(text) + "<").Groups[1].Value;

    /// <summary>
    /// The record count the pager shows, for example "1" after a search that matches one row; empty
    /// when no pager is rendered.
    /// </summary>
    static string Rows(string html) => Regex.Match(html, "id=\"Pager1_rec\">(\\d+)<").Groups[1].Value;

    /// <summary>
    /// Adds a type under 通用设备, renames it, then adds two pieces of equipment under it through the
    /// dialog, searches by name and exports.
    /// </summary>
    [Fact]
    public void EquipmentType_AddedUnderSelectedType_ThenEquipmentUnderIt_ListedAndExported()
    {
        var site = Site.LoggedIn();
        string s = Sfx(), type = "类" + s;
        var html = site.Get("/aspx/patrol/eq_type_list.aspx");
        // Pressing btnAdd with a node selected answers with the dialog script; the dialog then
        // shows the parent's name in tb_updept.
        html = site.Post(new() { ["tvDept"] = Site.Node(html, "tvDept", "通用设备") }, "btnAdd");
        site.Get(Dialog(html));
        Assert.Equal("通用设备", Site.Inputs(site.Html)["tb_updept"]);
        Assert.Contains("alert('保存成功!');window.top.close();", site.Post(new() { ["tbDeptName"] = type }, "btnsave"));
        // parent_id 81 must be the selected node's id, so the new type hangs under 通用设备.
        var tid = Site.Sql("select id from t_eq_type where type_name = @n and parent_id = 81", ("n", type));
        Assert.NotNull(tid);
        html = site.Get("/aspx/patrol/eq_type_list.aspx");
        // btnModify on the new node opens the same editor loaded with the type, and btnsave
        // updates it in place.
        site.Get(Dialog(site.Post(new() { ["tvDept"] = Site.Node(html, "tvDept", type) }, "btnModify")));
        type = "类改" + s;
        Assert.Contains("alert('保存成功!')", site.Post(new() { ["tbDeptName"] = type }, "btnsave"));
        Assert.Equal(type, Site.Sql("select type_name from t_eq_type where id = @i and parent_id = 81", ("i", tid)));

        // typename goes into the page HTML-encoded: < and > arrive as &lt; and &gt;.
        Assert.Contains(">泵&lt;阀&gt;<", site.Get($"/aspx/patrol/eq_grid.aspx?typeid={tid}&typename=" + Uri.EscapeDataString("泵<阀>")));
        site.Get($"/aspx/patrol/eq_grid.aspx?typeid={tid}&typename={type}");
        // The pager's add opens the equipment editor; ddl_eq_type carries the new type's id.
        site.Get(Dialog(site.Post(new(), "Pager1$btn_add")));
        html = site.Post(new() { ["tb_eq_id"] = "E" + s, ["tb_eq_name"] = "设备" + s, ["ddl_eq_type"] = tid.ToString() }, "btn_save");
        Assert.Equal("保存成功!", Alert(html));
        // A second save on the same form updates the row just inserted, so the message is 更新成功
        // instead of 保存成功.
        Assert.Equal("更新成功!", Alert(site.Post(new() { ["tb_eq_name"] = "设备改" + s }, "btn_save")));
        // btn_continue clears the form for a new piece, so the next save inserts a second row.
        site.Post(new(), "btn_continue");
        Assert.Equal("", Site.Inputs(site.Html)["tb_eq_id"]);
        Assert.Equal("保存成功!", Alert(site.Post(new() { ["tb_eq_id"] = "F" + s, ["tb_eq_name"] = "第二" + s, ["ddl_eq_type"] = tid.ToString() }, "btn_save")));
        // count(*) comes back as a long, hence 2L.
        Assert.Equal(2L, Site.Sql("select count(*) from t_eqbaseinfo where eq_type = @t", ("t", tid)));

        html = site.Get($"/aspx/patrol/eq_grid.aspx?typeid={tid}&typename={type}");
        Assert.Contains("设备改" + s, html);
        Assert.Contains("第二" + s, html);
        // Searching eq_name for 改 plus the suffix matches only the renamed piece, so the pager
        // counts 1.
        html = site.Post(new() { ["ddl_tj"] = "eq_name", ["tb_value"] = "改" + s }, "btnSearch");
        Assert.Equal("1", Rows(html));
        // Export follows the current search: the Excel page lists the matched piece and not the
        // other.
        html = site.Post(new(), "btn_export");
        Assert.Contains("/aspx/ExpExcel.aspx", site.Url);
        Assert.Contains("设备改" + s, html);
        Assert.DoesNotContain("第二" + s, html);
    }

    [Fact]
    public void EquipmentType_Deleted_TakesItsSubtypesAndTheirEquipment()
    {
        var site = Site.LoggedIn();
        string s = Sfx();
        // parent_id 0 makes a top-level type with a subtype and one piece of equipment under the
        // subtype.
        var top = Site.Sql("insert into t_eq_type(parent_id, type_name) values (0, @n) returning id", ("n", "删" + s));
        var sub = Site.Sql("insert into t_eq_type(parent_id, type_name) values (@p, @n) returning id", ("p", top), ("n", "删子" + s));
        Site.Sql("insert into t_eqbaseinfo(eq_id, eq_name, eq_type) values (@e, 'x', @t)", ("e", "D" + s), ("t", sub));
        var html = site.Get("/aspx/patrol/eq_type_list.aspx");
        html = site.Post(new() { ["tvDept"] = Site.Node(html, "tvDept", "删" + s) }, "btnDelete");
        Assert.Equal("删除成功!", Alert(html));
        Assert.Equal(0L, Site.Sql("select count(*) from t_system_baseinfo where id in (@a, @b)", ("a", top), ("b", sub)));
        // The subtype's equipment is deleted with the top-level type.
        Assert.Equal(0L, Site.Sql("select count(*) from t_eqbaseinfo where eq_id = @e", ("e", "D" + s)));
        site.Get("/aspx/patrol/eq_type_list.aspx");
        // With no node selected the page asks for a type and deletes nothing.
        Assert.Equal("请选择一个类别!", Alert(site.Post(new(), "btnDelete")));
    }

    [Fact]
    public void EquipmentType_NameTaken_IsRefused()
    {
        var site = Site.LoggedIn();
        site.Get("/aspx/patrol/eq_type_edit.aspx?action=add&id=0");
        // 水泵 is a seeded type name; a second one is refused and the count stays at one.
        Assert.Equal("该类别已存在!", Alert(site.Post(new() { ["tbDeptName"] = "水泵" }, "btnsave")));
        Assert.Equal(1L, Site.Sql("select count(*) from t_eq_type where type_name = '水泵'"));
    }

    [Fact]
    public void Equipment_WithoutNumberOrWithANumberTaken_IsRefused()
    {
        var site = Site.LoggedIn();
        site.Get("/aspx/patrol/eq_edit.aspx?id=");
        // An empty number is refused first; EQ001 is seeded, so a taken number is refused next and
        // only one EQ001 row remains.
        Assert.Equal("设备编号不能为空!", Alert(site.Post(new() { ["tb_eq_name"] = "无编号" }, "btn_save")));
        Assert.Equal("设备编码已存在!", Alert(site.Post(new() { ["tb_eq_id"] = "EQ001", ["tb_eq_name"] = "重复" }, "btn_save")));
        Assert.Equal(1L, Site.Sql("select count(*) from t_eqbaseinfo where eq_id = 'EQ001'"));
    }

    /// <summary>
    /// The route's equipment ids in sort_id order, for example "EQ002,EQ001" after a move up.
    /// </summary>
    static string RouteOrder(object rid) => (string)Site.Sql(
        "select string_agg(eq_id, ',' order by sort_id) from t_route_eq where route_id = @r", ("r", rid));

    [Fact]
    public void Route_EquipmentFromPicker_MovedUpAndDown_Removed()
    {
        var site = Site.LoggedIn();
        var rid = Site.Sql("insert into t_system_baseinfo(info_type, info_name, info_desc, sort_id) values ('巡检路线', @n, '早''晚', '9') returning id", ("n", "路" + Sfx()));
        var html = site.Get("/aspx/patrol/route_list.aspx");
        Assert.Contains($"route_eq_list.aspx?route_id={rid}&amp;", html);
        Assert.Contains("title='早\\u0027晚'", html);

        html = site.Get("/aspx/select_mul_eq.aspx");
        // Ticking two nodes and pressing btn_chk answers with script setting ret.ID to the chosen
        // ids joined by commas.
        html = site.Post(new() { [Check(html, "1号水泵")] = "on", [Check(html, "2号风机")] = "on" }, "btn_chk");
        var ids = Regex.Match(html, "ret.ID='([^']*)'").Groups[1].Value;
        Assert.Equal("EQ001,EQ002", ids);

        site.Get($"/aspx/patrol/route_eq_list.aspx?route_id={rid}&route_name=r");
        // btn_imp adds the ids in sel_eqid to the route in the given order.
        html = site.Post(new() { ["sel_eqid"] = ids }, "btn_imp");
        Assert.Equal("EQ001,EQ002", RouteOrder(rid));

        // Finds the grid's up or down link buttons from their __doPostBack calls (quotes encoded
        // as &#39;); row picks the nth, which is the nth grid row.
        string Link(string h, string cmd, int row) => Regex.Matches(h, @"__doPostBack\(&#39;(gdv\$ctl\d+\$lbtn_" + cmd + ")&#39;")[row].Groups[1].Value;
        html = site.Post(new() { ["__EVENTTARGET"] = Link(html, "up", 1) });
        Assert.Equal("EQ002,EQ001", RouteOrder(rid));
        // Matching from the grid onward checks the order the grid shows, not other text in the
        // page.
        Assert.Matches("(?s)EQ002.*EQ001", html.Substring(html.IndexOf("id=\"gdv\"")));
        html = site.Post(new() { ["__EVENTTARGET"] = Link(html, "up", 0) });
        // The first row can't move up nor, below, the last row down; neither refusal changes the
        // order.
        Assert.Equal("已经是首行，不能上移!", Alert(html));
        html = site.Post(new() { ["__EVENTTARGET"] = Link(html, "down", 1) });
        Assert.Equal("已经是尾行，不能下移!", Alert(html));
        html = site.Post(new() { ["__EVENTTARGET"] = Link(html, "down", 0) });
        Assert.Equal("EQ001,EQ002", RouteOrder(rid));
        // with a gap in the order numbers (as a delete leaves them) the two rows still change places
        Site.Sql("update t_route_eq set sort_id = 4 where route_id = @r and eq_id = 'EQ002'", ("r", rid));
        html = site.Get($"/aspx/patrol/route_eq_list.aspx?route_id={rid}&route_name=r");
        html = site.Post(new() { ["__EVENTTARGET"] = Link(html, "up", 1) });
        Assert.Equal("EQ002,EQ001", RouteOrder(rid));

        var row = Site.Sql("select id from t_route_eq where route_id = @r and eq_id = 'EQ001'", ("r", rid));
        // tbhSelectID carries the route_eq row id to delete; the other piece stays on the route.
        Assert.Equal("删除成功!", Alert(site.Post(new() { ["tbhSelectID"] = row.ToString() }, "Pager1$btn_del")));
        Assert.Equal("EQ002", RouteOrder(rid));
        // An empty selection is refused.
        Assert.Equal("请选择一条记录!", Alert(site.Post(new() { ["tbhSelectID"] = "" }, "Pager1$btn_del")));
    }

    [Fact]
    public void Plan_SavedForDepartment_ForEachShift_ModifiedAndDeleted()
    {
        var site = Site.LoggedIn();
        string dname = "部" + Sfx();
        // A new department under parent 1, so its plan count starts at zero.
        var did = Site.Sql("insert into t_system_department(parent_id, dept_name, sort_id) values (1, @n, '9') returning id", ("n", dname));
        Assert.Contains("plan_grid.aspx?deptid=" + did + "&amp;", site.Get("/aspx/patrol/department.aspx"));

        site.Get($"/aspx/patrol/plan_grid.aspx?deptid={did}&deptname={dname}");
        site.Get(Dialog(site.Post(new(), "Pager1$btn_add")));
        // The plan editor opened from the grid carries the department in hd_dept.
        Assert.Equal(did.ToString(), Site.Inputs(site.Html)["hd_dept"]);
        var html = site.Get("/aspx/select_mul_route.aspx");
        html = site.Post(new() { [Check(html, "一号路线")] = "on" }, "btn_chk");
        // The route picker answers with route 71's id and name as script, as a plan editor would
        // receive them.
        Assert.Contains("ret.ID='71';ret.Name='一号路线'", html);

        site.Get($"/aspx/patrol/plan_edit.aspx?deptid={did}&deptname={dname}");
        // hd_class lists two shifts, so one save adds a plan row for each shift, each with route
        // 71 and 3 times.
        html = site.Post(new() { ["hd_class"] = "61,62", ["hd_route"] = "71", ["tb_times"] = "3" }, "btn_save");
        Assert.Contains("alert('增加成功!');window.top.close();", html);
        Assert.Equal("61,62", Site.Sql("select string_agg(class_id::text, ',' order by class_id) from t_plan where dept_id = @d and route_id = 71 and times = 3", ("d", did)));

        html = site.Get($"/aspx/patrol/plan_grid.aspx?deptid={did}&deptname={dname}");
        Assert.Contains("夜班", html);
        // min(id) is the first row inserted; its editor shows 白班, the shift the test expects for
        // it.
        var pid = Site.Sql("select min(id) from t_plan where dept_id = @d", ("d", did));
        site.Get(Dialog(site.Post(new() { ["hdSetValue"] = pid.ToString() }, "Pager1$btn_modify")));
        Assert.Equal("白班", Site.Inputs(site.Html)["tb_class"]);
        Assert.Equal("更新成功!", Alert(site.Post(new() { ["tb_times"] = "5" }, "btn_save")));
        Assert.Equal(5, Site.Sql("select times from t_plan where id = @i", ("i", pid)));

        site.Get($"/aspx/patrol/plan_grid.aspx?deptid={did}&deptname={dname}");
        Assert.Equal("删除成功!", Alert(site.Post(new() { ["tbhSelectID"] = pid.ToString() }, "Pager1$btn_del")));
        // Deleting one plan leaves the other shift's row.
        Assert.Equal(1L, Site.Sql("select count(*) from t_plan where dept_id = @d", ("d", did)));
    }

    [Fact]
    public void Plan_WithoutRoute_IsNotSaved()
    {
        var site = Site.LoggedIn();
        var did = Site.Sql("insert into t_system_department(parent_id, dept_name) values (1, @n) returning id", ("n", "部" + Sfx()));
        site.Get($"/aspx/patrol/plan_edit.aspx?deptid={did}&deptname=x");
        // Without hd_route the save fails and no plan row is written.
        Assert.Equal("保存失败...!", Alert(site.Post(new() { ["hd_class"] = "61", ["tb_times"] = "2" }, "btn_save")));
        Assert.Equal(0L, Site.Sql("select count(*) from t_plan where dept_id = @d", ("d", did)));
    }

    [Fact]
    public void Shift_Saved_ListedModifiedDeleted()
    {
        var site = Site.LoggedIn();
        string name = "班" + Sfx();
        site.Get("/aspx/patrol/class_grid.aspx");
        site.Get(Dialog(site.Post(new(), "Pager1$btn_add")));
        Assert.Contains("/aspx/patrol/class_edit.aspx", site.Url);
        // ddl_on_type -1 goes with the 22:00 start; the grid later shows it as 昨天.
        var html = site.Post(new() { ["tb_class_name"] = name, ["ddl_on_type"] = "-1", ["tb_on_time"] = "22:00", ["ddl_off_type"] = "0", ["tb_off_time"] = "06:00" }, "btnSave");
        Assert.Equal("保存成功!", Alert(html));
        // saved again on the same page, the new shift takes the change
        Assert.Equal("修改成功!", Alert(site.Post(new() { ["tb_off_time"] = "06:30" }, "btnSave")));
        // The row found holds 06:30, so the second save changed the first row instead of adding
        // another.
        var cid = Site.Sql("select id from t_class where class_name = @n and on_type = -1 and on_time = '22:00' and off_time = '06:30'", ("n", name));
        Assert.NotNull(cid);

        html = site.Get("/aspx/patrol/class_grid.aspx");
        Assert.Matches(name + "</td><td>昨天</td><td>22:00", html);
        // Modify takes the chosen id from hd, while delete below takes it from tbhSelectID.
        site.Get(Dialog(site.Post(new() { ["hd"] = cid.ToString() }, "Pager1$btn_modify")));
        Assert.Equal(name, Site.Inputs(site.Html)["tb_class_name"]);
        Assert.Equal("修改成功!", Alert(site.Post(new() { ["tb_off_time"] = "07:00" }, "btnSave")));
        Assert.Equal("07:00", Site.Sql("select off_time from t_class where id = @i", ("i", cid)));

        site.Get("/aspx/patrol/class_grid.aspx");
        Assert.Equal("删除成功!", Alert(site.Post(new() { ["tbhSelectID"] = cid.ToString() }, "Pager1$btn_del")));
        Assert.Equal(0L, Site.Sql("select count(*) from t_class where id = @i", ("i", cid)));
    }

    [Fact]
    public void Shift_WithoutName_IsNotSaved()
    {
        var site = Site.LoggedIn();
        site.Get("/aspx/patrol/class_edit.aspx?id=");
        var html = site.Post(new() { ["tb_class_name"] = "", ["tb_on_time"] = "08:00", ["tb_off_time"] = "16:00" }, "btnSave");
        // The required-field validator stops the save on the server too, so no row with an empty
        // name exists.
        Assert.Contains("<span id=\"RequiredFieldValidator2\" style=\"color:Red;\">班次名称不能为空</span>", html);
        Assert.Equal(0L, Site.Sql("select count(*) from t_class where class_name = ''"));
    }

    /// <summary>
    /// A date range wide enough for every seeded record; copied by new(AllDates) before use.
    /// </summary>
    static readonly Dictionary<string, string> AllDates = new() { ["txtsdate"] = "2000-01-01", ["txtedate"] = "2100-01-01" };

    // class_dw and patrol_dw add up a department's patrol records of a shift on a day: records of
    // 1 and 2 points, each of 2 rounds of a 2-point route, make 3 of 4 points, 75.00%.
    [Fact]
    public void Reports_CountThePatrol_ShowItsRecordsAndDetails_AndExport()
    {
        var site = Site.LoggedIn();
        // Puts an apostrophe into the seeded memo so its escaping can be checked; it matches only
        // the old text, so later runs leave the changed memo as it is.
        Site.Sql("update t_patrol_record_mx set memo = '轴承''异响' where memo = '轴承异响'");
        string dept = "部" + Sfx();
        var did = Site.Sql("insert into t_system_department(parent_id, dept_name) values (1, @n) returning id", ("n", dept));
        // The new department keeps these two records apart from any seeded patrol, so the sums
        // below are exactly theirs.
        foreach (var n in new[] { 1, 2 })
            Site.Sql("insert into t_patrol_record(per_id, dept_id, class_id, route_id, patrol_date, times, patrol_num, route_eq_num, route_eq_num_total, class_eq_num_total) " +
                "values ('admin', @d, 61, 71, '2001-03-04', 2, @n, 2, 4, 4)", ("d", did), ("n", n));
        // new(day) copies the dictionary, so each search adds its own dropdown to the same dates
        // and department.
        var day = new Dictionary<string, string> { ["txtsdate"] = "2001-03-04", ["txtedate"] = "2001-03-04", ["hd_dept_id"] = did.ToString() };
        site.Get("/aspx/tj/class_dw.aspx");
        var html = site.Post(new(day) { ["ddl_class"] = "61" }, "btnSearch");
        // Department, shift, 4 points due, 3 done.
        Assert.Matches(dept + "</td><td>白班</td><td>4</td><td>3</td>", html);

        site.Get("/aspx/tj/patrol_dw.aspx");
        html = site.Post(new(day) { ["ddl_route"] = "71" }, "btnSearch");
        // The rate is 3 of 4 shown with two decimals, 75.00.
        Assert.Matches(dept + "</td><td>白班</td><td>一号路线</td><td>2</td><td>2</td><td>4</td><td>3</td><td>75.00</td>", html);
        html = site.Post(new(), "btn_exp_all");
        Assert.Contains("/aspx/ExpExcel.aspx", site.Url);
        Assert.Contains("一号路线", html);

        site.Get("/aspx/tj/lose_tj.aspx");
        // Over all dates, route 71's report lists EQ002 from the seeded patrol, and the grid below
        // holds no EQ001.
        html = site.Post(new(AllDates) { ["ddl_route"] = "71" }, "btnSearch");
        Assert.Matches("EQ002</td><td>2号风机</td><td>2</td><td>1</td><td>1</td>", html);
        Assert.DoesNotContain("EQ001", html.Substring(html.IndexOf("id=\"gdv\"")));

        site.Get("/aspx/tj/patrol_eq.aspx");
        html = site.Post(new(AllDates) { ["ddl_route"] = "71", ["ddl_tj"] = "m.eq_id", ["tb_value"] = "EQ002" }, "btnSearch");
        Assert.Equal("1", Rows(html));
        // The memo's apostrophe reaches the JavaScript string as \' and is then HTML-encoded as
        // &#39;.
        Assert.Contains("clk2(&#39;轴承\\&#39;异响&#39;)", html);
        Assert.Contains("clk1(&#39;eq002.jpg&#39;)", html);
        html = site.Post(new(AllDates) { ["ddl_route"] = "71", ["tb_value"] = "EQ001" }, "btnSearch");
        // The record link's & are encoded in the href, so it is HTML-decoded before use.
        var record = WebUtility.HtmlDecode(Regex.Match(html, "href=\"(patrol_record\\.aspx\\?perid=admin[^\"]*eqid=EQ001)\" target=\"detail\"").Groups[1].Value);
        Assert.NotEqual("", record);

        html = site.Get("/aspx/tj/" + record);
        Assert.Matches("1号水泵</td><td>[-0-9]+</td><td>温度</td><td>正常", html);
        var mx = Regex.Match(html, "href=\"(patrol_data_mx\\.aspx\\?id=\\d+)\"").Groups[1].Value;
        html = site.Get("/aspx/tj/" + mx);
        // The patrol's detail lists the seeded points, EQ001 twice and EQ002 once: three rows.
        Assert.Equal(3, Regex.Matches(html, "<td>EQ00[12]</td>").Count);
        Assert.Contains("clk2(&#39;轴承\\&#39;异响&#39;)", html);
        Assert.Contains("异常", html);

        Assert.Contains("tj/patrol_eq.aspx", site.Get("/aspx/frm_patrol_data.aspx"));
    }

    [Fact]
    public void Reports_NoPatrolInTheDates_ShowNoRows()
    {
        var site = Site.LoggedIn();
        foreach (var page in new[] { "class_dw", "patrol_dw", "lose_tj", "patrol_eq" })
        {
            site.Get($"/aspx/tj/{page}.aspx");
            // Dates before any record: every report's pager shows 0 and no route cell appears.
            var html = site.Post(new() { ["txtsdate"] = "2000-01-01", ["txtedate"] = "2000-01-02" }, "btnSearch");
            Assert.Equal("0", Rows(html));
            Assert.DoesNotContain("一号路线</td>", html);
        }
        // An id with no record gives a page without equipment rows.
        Assert.DoesNotContain("<td>EQ00", site.Get("/aspx/tj/patrol_data_mx.aspx?id=999999"));
    }

    /// <summary>
    /// Posts the fields form-encoded to the asmx method's own URL and HTML-decodes the XML answer
    /// so JSON and text inside it can be matched; .Result blocks on each async call.
    /// </summary>
    static string Service(string method, params (string, string)[] args)
    {
        using var http = new HttpClient();
        var r = http.PostAsync(Site.Root + "/syrolin/Service1.asmx/" + method,
            new FormUrlEncodedContent(args.Select(a => new KeyValuePair<string, string>(a.Item1, a.Item2)))).Result;
        return WebUtility.HtmlDecode(r.Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public async Task Service_AnswersQueries_RunsSql_StoresUploads()
    {
        Assert.Contains(">Hello World</string>", Service("HelloWorld"));
        // getdatatable answers with the rows as a JSON array of objects keyed by column name.
        Assert.Contains("[{\"eq_id\":\"EQ001\",\"eq_name\":\"1号水泵\"}]",
            Service("getdatatable", ("sql", "select eq_id, eq_name from t_eqbaseinfo where eq_id = 'EQ001'"), ("strtable", "a")));
        // getdataset and getdatatable1 answer with XML, one element per column.
        Assert.Contains("<info_name>一号路线</info_name>", Service("getdataset", ("sql", "select info_name from t_system_baseinfo where id = 71")));
        Assert.Contains("<eq_name>2号风机</eq_name>", Service("getdatatable1", ("sql", "select eq_name from t_eqbaseinfo where eq_id = 'EQ002'"), ("strtable", "t")));

        string s = Sfx();
        // executesql runs the posted SQL as it is; the row is then counted directly.
        Service("executesql", ("sql", $"insert into t_patrol_data(per_id, eq_id, class_id, patrol_date) values ('pda{s}', 'EQ001', 61, '2026-01-05 08:00')"));
        Assert.Equal(1L, Site.Sql("select count(*) from t_patrol_data where per_id = @p", ("p", "pda" + s)));

        using var http = new HttpClient();
        // The same service answers SOAP 1.1: a text/xml envelope whose SOAPAction header names the
        // method in the service's namespace.
        var soap = new StringContent("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
            "<soap:Body><HelloWorld xmlns=\"http://syrolin/\" /></soap:Body></soap:Envelope>", Encoding.UTF8, "text/xml");
        soap.Headers.Add("SOAPAction", "\"http://syrolin/HelloWorld\"");
        var answer = await http.PostAsync(Site.Root + "/syrolin/Service1.asmx", soap);
        Assert.Contains("<HelloWorldResult>Hello World</HelloWorldResult>", await answer.Content.ReadAsStringAsync());

        // a name with the device's folder in it keeps to the file's name, in /upfile/
        Assert.Contains(">success</string>", Service("uploadfile", ("bytestr", Convert.ToBase64String(Encoding.UTF8.GetBytes("pic" + s))), ("filename", "DCIM/" + s + ".jpg")));
        Assert.Equal("pic" + s, await http.GetStringAsync(Site.Root + "/upfile/" + s + ".jpg"));
        // the answers are JSON, whatever the values hold
        var json = Regex.Match(Service("getdatatable", ("sql", "select '2\"' as d"), ("strtable", "a")), "<string[^>]*>(.*)</string>", RegexOptions.Singleline).Groups[1].Value;
        Assert.Equal("2\"", JsonDocument.Parse(json).RootElement[0].GetProperty("d").GetString());
    }

    [Fact]
    public async Task Service_UploadWithoutContent_Fails()
    {
        string s = Sfx();
        // A blank bytestr is refused and no file is made, so the GET below returns 404.
        Assert.Contains(">文件上传失败！</string>", Service("uploadfile", ("bytestr", " "), ("filename", s + ".jpg")));
        using var http = new HttpClient();
        Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync(Site.Root + "/upfile/" + s + ".jpg")).StatusCode);
    }
}
