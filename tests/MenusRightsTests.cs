/*
 * Exercises menu administration and rights through the WebForms pages: menus are added, saved and
 * deleted in their trees, rights are granted by role and by person in grids and read back in the
 * rights query, base-data types and values are kept, and roles and a department are delegated to
 * an agent and taken back. The helpers scrape from the rendered HTML the names a postback needs,
 * such as tree node indexes and grid row prefixes, and raise the page size so a wanted row is
 * rendered. Each test makes its own users, roles and names with random suffixes, and most rows
 * stay in the database.
 */
using System.Text.RegularExpressions;

namespace selraria.tests;

// Jobs 8, 9, 10 and 12: menus, rights on them (by role and by user) and the rights query,
// base data and field names, delegation to an agent.
public class MenusRightsTests
{
    /// <summary>
    /// Prefix plus eight hex characters of a new GUID, for example "m" + "3f2a9c01", so repeated
    /// runs don't collide on names.
    /// </summary>
    static string Uid(string prefix) => prefix + Guid.NewGuid().ToString("N")[..8];
    /// <summary>
    /// Converts Site.Sql's scalar to int; Convert.ToInt32 accepts the long that count(*) gives as
    /// well as an int id.
    /// </summary>
    static int Id(string sql, params (string, object)[] args) => Convert.ToInt32(Site.Sql(sql, args));

    // The index ("0.1") of the node called name in a tree rendered by the TreeView.
    static string Node(string html, string tree, string name) =>
        Regex.Match(html, @"tvSel\('" + tree + @"','([\d.]+)',this\)[^>]*>(?:<span[^>]*>)?" + Regex.Escape(name) + "<").Groups[1].Value;

    // The name prefix ("dgrdRight$ctl05") of the grid row that shows the menu called name.
    static string Row(string html, string name) =>
        Regex.Match(html, ">" + Regex.Escape(name) + @"</td>.*?name=""(dgrdRight\$ctl\d+)\$", RegexOptions.Singleline).Groups[1].Value;

    /// <summary>
    /// A new role type whose code and name are the same random value; returning id yields its key
    /// for rights and role rows.
    /// </summary>
    static int Role() => Id("insert into t_system_baseinfo(info_type,info_code,info_name,sort_id) values('角色类型',@c,@c,'99') returning id", ("c", Uid("r")));

    // A person in department 1 with password pw and the given role, who can log in.
    static string Person(int role, string managerDept = "")
    {
        var user = Uid("m");
        // manager_dept_id is written as text, empty by default; the delegation test expects empty
        // text back after revoking.
        Site.Sql("insert into t_system_person(per_id,per_name,pwd,dept_id,manager_dept_id) values(@u,@u,'pw',1,@d)", ("u", user), ("d", managerDept));
        // One role row per person here; the delegation test adds and removes others.
        Site.Sql("insert into t_system_role_user(role_id,per_id) values(@r,@u)", ("r", role), ("u", user));
        return user;
    }

    /// <summary>
    /// Role ids in ascending order joined by commas, for example "3,5"; string_agg gives null for a
    /// person with no role row.
    /// </summary>
    static string Roles(string user) =>
        (string)Site.Sql("select string_agg(role_id::text, ',' order by role_id) from t_system_role_user where per_id=@u", ("u", user));

    // Shows all rows of a rights grid (userright.aspx, menu.aspx, powerlist.aspx): 100 a page.
    static void AllRows(Site site) => site.Post(new() { ["Pager1$listRowNum"] = "100", ["__EVENTTARGET"] = "Pager1$listRowNum" });

    /// <summary>
    /// Follows one menu end to end: created under 系统管理 in the menu tree, given query right for a
    /// new role, shown to a person with that role and not to a bz_member person, listed by the
    /// rights query, then granted to that other person directly.
    /// </summary>
    [Fact]
    public void MenuAddedInTheTreeShowsInTheMenuOfAUserWhoseRoleOrOwnRightsHaveIt()
    {
        var admin = Site.LoggedIn();
        Assert.Contains("<frame name=\"system_menu_edit\" src=\"system_menu_edit.aspx\"", admin.Get("/aspx/sys/frm_system_menu.aspx"));
        admin.Get("/aspx/sys/system_menu.aspx");
        // Pressing btnAdd with a node selected creates the menu at once and answers with a script
        // pointing the edit frame at the new id, which the next line reads.
        admin.Post(new() { ["tvMenu"] = Node(admin.Html, "tvMenu", "系统管理") }, "btnAdd");
        var id = int.Parse(Regex.Match(admin.Html, @"parent.frames.system_menu_edit.location='system_menu_edit.aspx\?id=(\d+)'").Groups[1].Value);
        var name = Uid("菜");
        admin.Get($"/aspx/sys/system_menu_edit.aspx?id={id}");
        admin.Post(new() { ["txt_menu_name"] = name, ["txt_url"] = "../aspx/sys/baseinfo.aspx", ["txt_sort_id"] = "99" }, "btnsave");
        Assert.Contains("parent.frames.system_menu.location='system_menu.aspx'", admin.Html);
        // parent_id 1 is the id the test expects for 系统管理, the node selected when adding.
        Assert.Equal(1, Id("select parent_id from t_system_menu where id=@i", ("i", id)));
        Assert.Contains($"href=\"system_menu_edit.aspx?id={id}\" target=\"system_menu_edit\"", admin.Get("/aspx/sys/system_menu.aspx"));

        // the role's right, from role.aspx in frm_role_menu.aspx
        var role = Role();
        Assert.Contains("src=\"role.aspx?FromPage=frm_role_menu.aspx\"", admin.Get("/aspx/sys/frm_role_menu.aspx"));
        Assert.Contains($"menu.aspx?FromPage=frm_role_menu.aspx&amp;GROUPID={role}&#39;", admin.Get("/aspx/sys/role.aspx?FromPage=frm_role_menu.aspx"));
        admin.Get($"/aspx/sys/menu.aspx?FromPage=frm_role_menu.aspx&GROUPID={role}");
        // Raises the page size to 100 so the new menu's row is rendered; on a later page Row would
        // find nothing and give an empty prefix.
        AllRows(admin);
        var row = Row(admin.Html, name);
        // The grid-level and row-level change flags go with the checkbox so the save picks up this
        // row; a box left unchecked is sent by leaving its field out, as a browser does.
        admin.Post(new() { ["hdnDgChanged"] = "1", [row + "$hdnChanged"] = "1", [row + "$chkIsQuery"] = "on" }, "btnSave");
        Assert.Contains("保存成功", admin.Html);
        Assert.Equal(1, Id("select if_query from t_system_role_right where role_id=@r and menu_id=@m", ("r", role), ("m", id)));

        var user = Person(role);
        // The other person gets the seeded bz_member role, which has no right to the new menu.
        var other = Person(Id("select id from t_system_baseinfo where info_type='角色类型' and info_code='bz_member'"));
        Assert.Contains($">{name}</a>", Site.LoggedIn(user, "pw").Get("/frame/list.aspx"));
        var otherSite = Site.LoggedIn(other, "pw");
        Assert.Contains(">修改密码</a>", otherSite.Get("/frame/list.aspx"));
        // otherSite.Html is the menu fetched on the line before.
        Assert.DoesNotContain(name, otherSite.Html);
        // a role without rights gives a tree menu without items
        var bare = Site.LoggedIn(Person(Role()), "pw");
        Assert.Contains("id=\"tvmenu\"", bare.Get("/frame/list1.aspx"));
        // Url shows the tree page was served, not a redirect elsewhere, even with an empty menu.
        Assert.EndsWith("/frame/list1.aspx", bare.Url);

        // the rights query lists the role's right for the user and none for the other
        Assert.Contains("src=\"userlist.aspx?FromPage=frm_power_query.aspx\"", admin.Get("/aspx/sys/PowrQuery.aspx"));
        // The user list, filtered by per_id, links the person to powerlist.aspx with USERID.
        Assert.Contains($"powerlist.aspx?FromPage=frm_Power_Query.aspx&amp;USERID={user}&#39;",
            admin.Get($"/aspx/sys/userlist.aspx?FromPage=frm_power_query.aspx&tj=per_id&value={user}"));
        admin.Get($"/aspx/sys/powerlist.aspx?FromPage=frm_Power_Query.aspx&USERID={user}");
        AllRows(admin);
        // The two cells after the name hold 0 and 1, the role right saved with only the query box
        // ticked.
        Assert.Contains($"<td>{name}</td><td>0</td><td>1</td>", admin.Html);
        admin.Get($"/aspx/sys/powerlist.aspx?FromPage=frm_Power_Query.aspx&USERID={other}");
        AllRows(admin);
        // Empty cells rendered as &nbsp; mean the person has no right row for the menu at all,
        // unlike a stored 0.
        Assert.Contains($"<td>{name}</td><td>&nbsp;</td><td>&nbsp;</td>", admin.Html);

        // the other's own right, from userlist.aspx in frm_user_right.aspx, saved and read back
        Assert.Contains("<frame name=\"rightFrame\" src=\"userright.aspx\"", admin.Get("/aspx/sys/frm_user_right.aspx"));
        // The same user list, opened without FromPage, links to userright.aspx instead.
        Assert.Contains($"userright.aspx?FromPage=frm_user_right.aspx&amp;USERID={other}&#39;", admin.Get($"/aspx/sys/userlist.aspx?tj=per_id&value={other}"));
        admin.Get($"/aspx/sys/userright.aspx?FromPage=frm_user_right.aspx&USERID={other}");
        AllRows(admin);
        // The row is looked up again because the person's grid may number its rows differently
        // from the role's grid.
        row = Row(admin.Html, name);
        admin.Post(new() { ["hdnDgChanged"] = "1", [row + "$hdnChanged"] = "1", [row + "$chkIsQuery"] = "on", [row + "$chkIsModify"] = "on" }, "btnSave");
        Assert.Contains("保存成功", admin.Html);
        // if_query=1 in the where clause checks the query box, and the selected if_modify checks
        // the modify box.
        Assert.Equal(1, Id("select if_modify from t_system_user_right where per_id=@u and menu_id=@m and if_query=1", ("u", other), ("m", id)));
        // Reloaded without FromPage to read the saved right back; the checked attribute on the
        // row's query box shows it was stored.
        admin.Get($"/aspx/sys/userright.aspx?USERID={other}");
        AllRows(admin);
        Assert.Matches($@"name=""{Regex.Escape(row)}\$chkIsQuery"" checked=""checked""", admin.Html);
        // otherSite logged in before the grant, yet its next menu request lists the menu, so
        // rights are read per request rather than fixed at login.
        Assert.Contains($">{name}</a>", otherSite.Get("/frame/list.aspx"));
    }

    [Fact]
    public void MenuIsAddedSavedAndDeletedInMenuEdit()
    {
        var site = Site.LoggedIn();
        site.Get("/aspx/sbtzgl/menu_edit.aspx");
        site.Post(new() { ["tvMenu"] = Node(site.Html, "tvMenu", "系统管理") }, "btn_add");
        // btn_add creates a row named 新菜单 at once and loads it into the form.
        Assert.Equal("新菜单", Site.Inputs(site.Html)["txt_menu_name"]);
        // a second new menu, while the first still has the default name, is the one saved
        var unnamed = Id("select max(id) from t_system_menu");
        site.Post(new() { ["tvMenu"] = Node(site.Html, "tvMenu", "系统管理") }, "btn_add");
        // The <b> in the name checks the tree shows it as text: the raw name must not appear in
        // the page, only its HTML-encoded form.
        var name = Uid("维") + "<b>";
        site.Post(new() { ["txt_menu_name"] = name, ["txt_url"] = "../aspx/sys/x.aspx", ["txt_sort_id"] = "98" }, "btn_save");
        Assert.Contains("保存成功", site.Html);
        var id = Id("select id from t_system_menu where menu_name=@n and parent_id=1", ("n", name));
        // The save went to the second, later row, leaving the first with its default name; that
        // row is deleted by hand next.
        Assert.True(id > unnamed);
        Assert.Equal("新菜单", Site.Sql("select menu_name from t_system_menu where id=@i", ("i", unnamed)));
        Site.Sql("delete from t_system_menu where id=@i", ("i", unnamed));

        // the tree shows the name as text; a click on the node posts back at once and shows it
        site.Get("/aspx/sbtzgl/menu_edit.aspx");
        Assert.DoesNotContain(name, site.Html);
        // Posting the tree as __EVENTTARGET with the node index as argument is the postback a
        // click on the node makes; the form then loads that menu, so its url shows.
        site.Post(new() { ["__EVENTTARGET"] = "tvMenu", ["__EVENTARGUMENT"] = Node(site.Html, "tvMenu", System.Net.WebUtility.HtmlEncode(name)) });
        Assert.Equal("../aspx/sys/x.aspx", Site.Inputs(site.Html)["txt_url"]);
        // btnDelete, with nothing else posted, deletes the menu the previous postback loaded.
        site.Post(new(), "btnDelete");
        Assert.Contains("删除成功", site.Html);
        Assert.Equal(0, Id("select count(*) from t_system_menu where id=@i", ("i", id)));
    }

    [Fact]
    public void DeletingAMenuTakesItsChildrenAndTheirRightsAndTheRootStays()
    {
        var name = Uid("父");
        var parent = Id("insert into t_system_menu(parent_id,menu_name,url,sort_id) values(1,@n,'','99') returning id", ("n", name));
        var child = Id("insert into t_system_menu(parent_id,menu_name,url,sort_id) values(@p,'子','x.aspx','1') returning id", ("p", parent));
        // Role 1 gets a right on the child, so the delete must also clear t_system_role_right.
        Site.Sql("insert into t_system_role_right(role_id,menu_id,if_modify,if_query) values(1,@c,1,1)", ("c", child));
        var site = Site.LoggedIn();
        site.Get("/aspx/sys/system_menu.aspx");
        var menus = Id("select count(*) from t_system_menu");
        // 菜单管理 is a node the page refuses to delete; the menu count below stays the same.
        site.Post(new() { ["tvMenu"] = Node(site.Html, "tvMenu", "菜单管理") }, "btnDelete");
        Assert.Contains("alert('该节点不能删除！')", site.Html);
        Assert.Equal(menus, Id("select count(*) from t_system_menu"));

        // Deleting the new parent removes it, its child and the child's right row, checked by the
        // next three lines.
        site.Post(new() { ["tvMenu"] = Node(site.Html, "tvMenu", name) }, "btnDelete");
        Assert.Contains("删除成功", site.Html);
        Assert.Equal(0, Id("select count(*) from t_system_menu where id in (@p,@c)", ("p", parent), ("c", child)));
        Assert.Equal(0, Id("select count(*) from t_system_role_right where menu_id=@c", ("c", child)));
    }

    [Fact]
    public void RightsPagesAskForARoleOrPersonFirst()
    {
        var site = Site.LoggedIn();
        // Opened without USERID or GROUPID, each rights page shows a prompt to choose a person or
        // a role instead of rows.
        Assert.Contains("请从左边列表选择人员", site.Get("/aspx/sys/userright.aspx"));
        Assert.Contains("请从左边列表选择人员", site.Get("/aspx/sys/powerlist.aspx"));
        Assert.Contains("请从左边列表选择角色", site.Get("/aspx/sys/menu.aspx"));
    }

    [Fact]
    public void BaseDataTypeIsAddedRenamedAndDeletedWithItsValues()
    {
        var site = Site.LoggedIn();
        Assert.Contains("<frame name=\"fieldinfo\" src=\"fieldinfo.aspx\"", site.Get("/aspx/sys/frm_base_field.aspx"));
        var type = Uid("类");
        site.Get("/aspx/sys/baseinfo.aspx");
        // btn_add stores the typed text as a new type at once; the tree then links it to
        // fieldinfo.aspx.
        site.Post(new() { ["tb_info_type"] = type }, "btn_add");
        Assert.Contains("保存成功", site.Html);
        Assert.Contains($"href=\"fieldinfo.aspx?typeId={type}\" target=\"fieldinfo\"", site.Get("/aspx/sys/baseinfo.aspx"));

        // a value of the type, added in fieldinfo_modify.aspx as fieldinfo.aspx's 增加 opens it
        site.Get($"/aspx/sys/fieldinfo.aspx?typeId={type}");
        // The pager's add answers with a showModal script whose url uses ~ for & in its query, so
        // the dialog page is opened by hand with & restored.
        site.Post(new(), "Pager1$btn_add");
        Assert.Contains($"showModal('../showModal.aspx?url=sys/fieldinfo_modify.aspx?id=~typeid={type}'", site.Html);
        site.Get($"/aspx/sys/fieldinfo_modify.aspx?id=&typeid={type}");
        // An empty id with typeid means a new value of that type.
        site.Post(new() { ["tb_info_name"] = "值", ["tb_info_code"] = "c1" }, "bnt_Save");
        Assert.Contains("保存成功", site.Html);
        // saved again on the same page, the new value takes the change
        site.Post(new() { ["tb_info_code"] = "c2" }, "bnt_Save");
        Assert.Contains("保存成功", site.Html);
        var value = Id("select id from t_system_baseinfo where info_type=@t and info_name='值' and info_code='c2'", ("t", type));

        // its name changed in the grid of fieldinfo.aspx
        site.Get($"/aspx/sys/fieldinfo.aspx?typeId={type}");
        // The grid row prefix comes from the hidden id field whose value is the record id; [^>]*
        // lets other attributes sit between name and value.
        var row = Regex.Match(site.Html, @"name=""(gdv\$ctl\d+)\$id""[^>]*value=""" + value + @"""").Groups[1].Value;
        // btn_modify saves the grid's edited name fields together.
        site.Post(new() { [row + "$tb_info_name"] = "新值" }, "btn_modify");
        Assert.Contains("全部更新成功", site.Html);
        Assert.Equal("新值", Site.Sql("select info_name from t_system_baseinfo where id=@i", ("i", value)));

        var renamed = Uid("类");
        site.Get("/aspx/sys/baseinfo.aspx");
        // Selecting the type in tvBase and posting new text with btn_save renames it.
        site.Post(new() { ["tvBase"] = Node(site.Html, "tvBase", type), ["tb_info_type"] = renamed }, "btn_save");
        Assert.Contains("修改成功", site.Html);
        // Both rows found under the new name include the value added above, so the rename carries
        // the type's values with it.
        Assert.Equal(2, Id("select count(*) from t_system_baseinfo where info_type=@t", ("t", renamed)));

        site.Get("/aspx/sys/baseinfo.aspx");
        // Deleting the type removes every row of it, the value included.
        site.Post(new() { ["tvBase"] = Node(site.Html, "tvBase", renamed) }, "btnDelete");
        Assert.Contains("删除成功", site.Html);
        Assert.Equal(0, Id("select count(*) from t_system_baseinfo where info_type=@t", ("t", renamed)));
    }

    [Fact]
    public void BaseDataPagesRefuseATypeTwiceAValueWithoutNameAndNoRowChosen()
    {
        var site = Site.LoggedIn();
        var count = Id("select count(*) from t_system_baseinfo");
        site.Get("/aspx/sys/baseinfo.aspx");
        // 角色类型 already exists in the seeded data, so a second add is refused.
        site.Post(new() { ["tb_info_type"] = "角色类型" }, "btn_add");
        Assert.Contains("alert('该类型已经存在!')", site.Html);

        // An empty value name is refused and the table count stays the same.
        site.Get("/aspx/sys/fieldinfo_modify.aspx?id=&typeid=角色类型");
        site.Post(new() { ["tb_info_name"] = "" }, "bnt_Save");
        Assert.Contains("alert('请输入信息值!')", site.Html);
        Assert.Equal(count, Id("select count(*) from t_system_baseinfo"));

        // The type name from the query string is HTML-encoded in the page: < and > arrive as &lt;
        // and &gt;.
        Assert.Contains(">类&lt;一&gt;<", site.Get("/aspx/sys/fieldinfo.aspx?typeId=" + Uri.EscapeDataString("类<一>")));
        site.Get("/aspx/sys/fieldinfo.aspx?typeId=角色类型");
        // hd holds the chosen row's id; left empty, the delete asks for a row and nothing is
        // removed.
        site.Post(new() { ["hd"] = "" }, "Pager1$btn_del");
        Assert.Contains("alert('请选择一条记录!')", site.Html);
        Assert.Equal(count, Id("select count(*) from t_system_baseinfo"));
    }

    [Fact]
    public void RolesAndDepartmentsAreHandedToAnAgentAndTakenBack()
    {
        var approver = Id("select id from t_system_baseinfo where info_type='角色类型' and info_code='bz_approve'");
        var staff = Id("select id from t_system_baseinfo where info_type='角色类型' and info_code='bz_member'");
        // boss has the approver role and manages department 1; agent has only bz_member.
        var boss = Person(approver, "1");
        var agent = Person(staff);
        var site = Site.LoggedIn(boss, "pw");

        site.Get("/aspx/sys/select_agent.aspx");
        // select_agent searches by the column named in dropListChoosing, here p.per_id, and offers
        // each match as a checkbox.
        site.Post(new() { ["dropListChoosing"] = "p.per_id", ["txtChoosing"] = agent }, "btnQuery");
        Assert.Contains($"type=\"checkbox\" value='{agent}'", site.Html);
        site.Get("/aspx/sys/Authorize_agent.aspx");
        site.Post(new(), "btn_add");
        Assert.Contains("showModal('../ShowModal.aspx?url=sys/authorize_agent_edit.aspx?id='", site.Html);
        site.Get("/aspx/sys/authorize_agent_edit.aspx?id=");
        // hd_agent is the hidden field the picker fills; the roles are granted on save, as the
        // next lines check.
        site.Post(new() { ["hd_agent"] = agent, ["tb_s_date"] = "2026-01-01", ["tb_e_date"] = "2026-01-31" }, "btn_save");
        Assert.Contains("window.top.close()", site.Html);
        // Saving adds the boss's approver role to the agent's own and copies the boss's department
        // 1; the expected order takes the seeded staff id to be below the approver id, since Roles
        // sorts by id.
        Assert.Equal($"{staff},{approver}", Roles(agent));
        Assert.Equal("1", Site.Sql("select manager_dept_id from t_system_person where per_id=@u", ("u", agent)));

        // an agent is not offered twice; the list shows the boss's delegation and not another's
        site.Get("/aspx/sys/select_agent.aspx");
        site.Post(new() { ["dropListChoosing"] = "p.per_id", ["txtChoosing"] = agent }, "btnQuery");
        // A person who already holds a delegation is left out of the picker.
        Assert.DoesNotContain($"type=\"checkbox\" value='{agent}'", site.Html);
        var stranger = Person(staff);
        // A delegation made by admin is inserted directly: the boss's list must not show it, while
        // admin's list does.
        Site.Sql("insert into t_kq_authorize_agent(per_id,authorized_id,creater,original_role) values(@s,'admin','admin','3')", ("s", stranger));
        site.Get("/aspx/sys/Authorize_agent.aspx");
        Assert.Contains($"<td>{agent}</td>", site.Html);
        Assert.DoesNotContain(stranger, site.Html);
        Assert.Contains($"<td>{stranger}</td>", Site.LoggedIn().Get("/aspx/sys/Authorize_agent.aspx"));
        Site.Sql("delete from t_kq_authorize_agent where per_id=@s", ("s", stranger));

        var record = Id("select id from t_kq_authorize_agent where per_id=@u", ("u", agent));
        // Deleting the record gives the agent back the original roles and clears the department to
        // empty text.
        site.Post(new() { ["tbhSelectID"] = record.ToString() }, "btn_del");
        Assert.Equal($"{staff}", Roles(agent));
        Assert.Equal("", Site.Sql("select manager_dept_id from t_system_person where per_id=@u", ("u", agent)));
        Assert.Equal(0, Id("select count(*) from t_kq_authorize_agent where per_id=@u", ("u", agent)));

        // an agent without a role of their own is left with none
        var bare = Uid("m");
        // bare has no role of its own, so after revoking no t_system_role_user row is left.
        Site.Sql("insert into t_system_person(per_id,per_name,pwd,dept_id) values(@u,@u,'pw',1)", ("u", bare));
        site.Get("/aspx/sys/authorize_agent_edit.aspx?id=");
        site.Post(new() { ["hd_agent"] = bare, ["tb_s_date"] = "2026-02-01", ["tb_e_date"] = "2026-02-28" }, "btn_save");
        Assert.Equal($"{approver}", Roles(bare));
        site.Get("/aspx/sys/Authorize_agent.aspx");
        site.Post(new() { ["tbhSelectID"] = Id("select id from t_kq_authorize_agent where per_id=@u", ("u", bare)).ToString() }, "btn_del");
        Assert.Equal(0, Id("select count(*) from t_system_role_user where per_id=@u", ("u", bare)));
        Assert.Equal(0, Id("select count(*) from t_kq_authorize_agent where per_id=@u", ("u", bare)));
    }

    [Fact]
    public void DelegationAsksForAnAgentAndPickerForACondition()
    {
        var site = Site.LoggedIn();
        var count = Id("select count(*) from t_kq_authorize_agent");
        site.Get("/aspx/sys/authorize_agent_edit.aspx?id=");
        // Without hd_agent the page asks for an agent before inserting anything.
        site.Post(new(), "btn_save");
        Assert.Contains("alert('请选择代理人!')", site.Html);
        Assert.Equal(count, Id("select count(*) from t_kq_authorize_agent"));

        site.Get("/aspx/sys/select_agent.aspx");
        // A search with empty text is refused whatever column is chosen.
        site.Post(new() { ["dropListChoosing"] = "p.per_name", ["txtChoosing"] = "" }, "btnQuery");
        Assert.Contains("alert('请输入条件!')", site.Html);
    }
}
