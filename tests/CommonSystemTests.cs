/*
 * Drives the system-administration pages through a logged-in Site client and checks each outcome
 * twice: in the HTML that comes back and, through Site.Sql, in the database. The helpers create
 * departments and people through the same edit pages a user would fill in. They then read the new
 * row's id back by SQL, so each test builds its own uniquely named data instead of relying on rows
 * from other tests. Each Post follows a Get or an earlier Post of the page it submits. The one
 * test that changes the shared t_system_info row restores it in a finally.
 */
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace selraria.tests;

// Jobs 4, 5, 6 (without the Excel import), 11, 14 and 15: passwords, departments, people,
// system settings, export and the error page, the JSON of the html window.
public class CommonSystemTests
{
    /// <summary>
    /// Appends the first 8 of the 32 hex digits of a new Guid to the prefix, for example "部" +
    /// "3f2a9c1b". Repeated runs then never collide with the duplicate-name check or the lookups by
    /// name.
    /// </summary>
    static string Uid(string prefix) => prefix + Guid.NewGuid().ToString("N")[..8];
    /// <summary>
    /// Runs a scalar query and turns its result into an int with Convert.ToInt32, which accepts a
    /// long as well as an int, such as the result of a count.
    /// </summary>
    static int Id(string sql, params (string, object)[] args) => Convert.ToInt32(Site.Sql(sql, args));

    // department_edit.aspx as the dialog of department.aspx opens it ("增加" on the parent node).
    static int AddDept(Site site, string name, int parent = 1)
    {
        // The query string is the one the dialog passes: id is the parent department, so the new
        // department is created under it.
        site.Get($"/aspx/sys/department_edit.aspx?action=add&id={parent}&title=部门信息");
        site.Post(new() { ["tbDeptName"] = name, ["txt_sort_id"] = "9" }, "btnsave");
        // The lookup by name is unambiguous only because department names are unique, as
        // DepartmentNameTakenAlreadyIsRefused checks.
        return Id("select id from t_system_department where dept_name=@n", ("n", name));
    }

    // person_edit.aspx as the dialog of person.aspx opens it ("增加" in a department).
    static int AddPerson(Site site, string perId, string pwd, int dept = 1)
    {
        // An empty id puts the page in add mode, and deptid sets the department of the new person.
        site.Get($"/aspx/sys/person_edit.aspx?id=&deptname=&deptid={dept}");
        site.Post(new() { ["txtUserid"] = perId, ["txtUserName"] = "名" + perId, ["txtPwd"] = pwd, ["txtduty"] = "职员" }, "Button1");
        return Id("select id from t_system_person where per_id=@p", ("p", perId));
    }

    // A person of the staff role who can log in.
    static string Staff(Site admin, string pwd)
    {
        var user = Uid("u");
        AddPerson(admin, user, pwd);
        // Links the new per_id to the role whose base-info row has type 角色类型 and code bz_member.
        Site.Sql("insert into t_system_role_user(role_id,per_id) select id,@u from t_system_baseinfo where info_type='角色类型' and info_code='bz_member'", ("u", user));
        return user;
    }

    [Fact]
    public void DepartmentAddedFromTheTreeShowsInTheTreeAndThePicker()
    {
        var site = Site.LoggedIn();
        site.Get("/aspx/sys/department.aspx");
        // Site.Node gives the tree index of the node with that text. It is posted under the tree's
        // own name, which is the TreeView's hidden field, so the selection is loaded before
        // btnAdd's Click runs.
        site.Post(new() { ["tvDept"] = Site.Node(site.Html, "tvDept", "总部") }, "btnAdd");
        // Inside the url parameter of showModal, '~' stands for '&'. The next line checks that
        // showModal.aspx turns it back into an encoded '&amp;' in the iframe src.
        Assert.Contains("showModal('../showModal.aspx?url=sys/department_edit.aspx?action=add~id=1~", site.Html);
        Assert.Contains("src=\"sys/department_edit.aspx?action=add&amp;id=1", site.Get("/aspx/showModal.aspx?url=sys/department_edit.aspx?action=add~id=1"));

        var name = Uid("部");
        var id = AddDept(site, name);
        Assert.Contains("保存成功", site.Html);
        // AddDept defaults the parent to 1, the top-level department the tree showed as 总部.
        Assert.Equal(1, Id("select parent_id from t_system_department where id=@i", ("i", id)));
        // The new department appears as a tree link whose NavigateUrl opens its people list in the
        // frame named person.
        Assert.Contains($"href=\"person.aspx?deptid={id}&amp;deptname={name}\" target=\"person\"", site.Get("/aspx/sys/department.aspx"));

        site.Get("/aspx/sys/department_tree.aspx");
        site.Post(new() { ["tvDepart"] = Site.Node(site.Html, "tvDepart", name) }, "Button1");
        // The picker returns the choice to its opener by setting ret.ID and ret.Name in script.
        Assert.Contains($"ret.ID='{id}';ret.Name='{name}'", site.Html);
        Assert.Contains($"selectper.aspx?deptid={id}", site.Get("/aspx/department.aspx"));
        // a name with an apostrophe is handed back as it is
        var quoted = Uid("O'Neil");
        var qid = AddDept(site, quoted);
        site.Get("/aspx/sys/department_tree.aspx");
        site.Post(new() { ["tvDepart"] = Site.Node(site.Html, "tvDepart", quoted) }, "Button1");
        Assert.Contains($"ret.ID='{qid}';ret.Name='{quoted.Replace("'", "\\u0027")}'", site.Html);
    }

    [Fact]
    public void DepartmentModifiedThenDeletedWithItsChildrenAndTheirPeople()
    {
        var site = Site.LoggedIn();
        var name = Uid("部");
        var id = AddDept(site, name);
        // A child department with a person in it, so the delete below must remove the whole
        // subtree and its people.
        var child = AddDept(site, Uid("子"), id);
        var per = Uid("p");
        AddPerson(site, per, "pw", child);

        site.Get("/aspx/sys/department.aspx");
        site.Post(new() { ["tvDept"] = Site.Node(site.Html, "tvDept", name) }, "btnModify");
        Assert.Contains($"department_edit.aspx?action=modi~id={id}~", site.Html);
        // The test client does not run showModal, so the edit page is fetched directly with the
        // URL the dialog would use.
        site.Get($"/aspx/sys/department_edit.aspx?action=modi&id={id}&title=部门信息");
        Assert.Equal(name, Site.Inputs(site.Html)["tbDeptName"]);
        var renamed = Uid("改");
        site.Post(new() { ["tbDeptName"] = renamed }, "btnsave");
        Assert.Equal(renamed, Site.Sql("select dept_name from t_system_department where id=@i", ("i", id)));

        site.Get("/aspx/sys/department.aspx");
        site.Post(new() { ["tvDept"] = Site.Node(site.Html, "tvDept", renamed) }, "btnDelete");
        Assert.Contains("删除成功", site.Html);
        Assert.Equal(0, Id("select count(*) from t_system_department where id in (@a,@b)", ("a", id), ("b", child)));
        Assert.Equal(0, Id("select count(*) from t_system_person where per_id=@p", ("p", per)));
    }

    [Fact]
    public void DepartmentNameTakenAlreadyIsRefused()
    {
        var site = Site.LoggedIn();
        var name = Uid("部");
        AddDept(site, name);
        // The second add with the same name must be refused; the count below proves that no second
        // row was written.
        AddDept(site, name);
        Assert.Contains("部门名称已存在!", site.Html);
        Assert.Equal(1, Id("select count(*) from t_system_department where dept_name=@n", ("n", name)));
    }

    [Fact]
    public void PersonAddedInADepartmentIsListedSortedPagedAndFoundBySearch()
    {
        var site = Site.LoggedIn();
        var dept = AddDept(site, Uid("部"));
        var list = $"/aspx/sys/person.aspx?deptid={dept}&deptname=x";
        site.Get(list);
        // Pager1$btn_add is the UniqueID of the add button inside the Pager1 control.
        site.Post(new(), "Pager1$btn_add");
        Assert.Contains($"person_edit.aspx?id=~deptname=x~deptid={dept}", site.Html);
        var per = Uid("p");
        AddPerson(site, per, "pw", dept);
        Assert.Contains("保存成功", site.Html);
        var others = Uid("q");
        // Inserts ten more people straight into the table, others+"10" to others+"19". With the
        // one added through the page that makes 11 rows: a full first page of 10 and a second page
        // of one.
        Site.Sql("insert into t_system_person(per_id,per_name,pwd,dept_id) select @q||g,@q||g,'pw',@d from generate_series(10,19) g", ("q", others), ("d", dept));

        // Captures the second cell of each data row, the one after the checkbox cell.
        string[] Rows() => Regex.Matches(site.Html, @"<td><input type=""checkbox"" value='\d+' /></td><td>([^<]*)</td>").Select(m => m.Groups[1].Value).ToArray();
        site.Get(list);
        Assert.Equal(10, Rows().Length);
        // Before any sort, the person added through the page is listed first.
        Assert.Equal(per, Rows()[0]);
        site.Post(new() { ["__EVENTTARGET"] = "gdv", ["__EVENTARGUMENT"] = "Sort$per_id" });
        // After the sort the first row is others+"19", so the q-prefixed ids come down from 19 to
        // 10. That fills the first page and leaves the p-prefixed person alone on page two.
        Assert.Equal(others + "19", Rows()[0]);
        site.Post(new(), "Pager1$btnNextPage");
        Assert.Equal(new[] { per }, Rows());
        // A search on the name column narrows the list to the single match.
        site.Post(new() { ["ddl_tj"] = "per_name", ["tb_value"] = "名" + per }, "btnSearch");
        Assert.Equal(new[] { per }, Rows());
    }

    [Fact]
    public void PersonModifiedThenDeletedButAdminIsKept()
    {
        var site = Site.LoggedIn();
        var dept = AddDept(site, Uid("部"));
        var per = Uid("p");
        var id = AddPerson(site, per, "pw", dept);
        var list = $"/aspx/sys/person.aspx?deptid={dept}&deptname=x";
        site.Get(list);
        // hdSetValue carries the id of the row picked for modification.
        site.Post(new() { ["hdSetValue"] = id.ToString() }, "Pager1$btn_modify");
        Assert.Contains($"url=sys/person_edit.aspx?id={id}'", site.Html);
        site.Get($"/aspx/sys/person_edit.aspx?id={id}");
        Assert.Equal(per, Site.Inputs(site.Html)["txtUserid"]);
        site.Post(new() { ["txtUserName"] = "改名", ["txtduty"] = "班长" }, "Button1");
        Assert.Contains("保存成功", site.Html);
        Assert.Equal("改名班长", Site.Sql("select per_name||duty from t_system_person where id=@i", ("i", id)));

        site.Get(list);
        // The selected ids include 1 next to the new person. Afterwards the new row is gone while
        // the admin row remains.
        site.Post(new() { ["tbhSelectID"] = id + ",1" }, "Pager1$btn_del");
        Assert.Contains("删除成功", site.Html);
        Assert.Equal(0, Id("select count(*) from t_system_person where id=@i", ("i", id)));
        Assert.Equal(1, Id("select count(*) from t_system_person where per_id='admin'"));
    }

    [Fact]
    public void PersonPagesSayWhatIsMissingOrTaken()
    {
        var site = Site.LoggedIn();
        // The department name from the query string is written HTML-encoded.
        Assert.Contains(">二&lt;部&gt;<", site.Get("/aspx/sys/person.aspx?deptid=1&deptname=" + Uri.EscapeDataString("二<部>")));
        site.Get("/aspx/sys/person.aspx?deptid=1&deptname=x");
        Assert.Contains("alert('请选择一条记录!')", site.Post(new(), "Pager1$btn_modify"));
        Assert.Contains("alert('请选择一条记录!')", site.Post(new(), "Pager1$btn_del"));

        site.Get("/aspx/sys/person_edit.aspx?id=&deptid=1");
        // An id of only spaces counts as missing.
        Assert.Contains("请输入员工编号!", site.Post(new() { ["txtUserid"] = " " }, "Button1"));
        var per = Uid("p");
        // A deptid of -1 means that no department was chosen.
        site.Get("/aspx/sys/person_edit.aspx?id=&deptid=-1");
        Assert.Contains("请输入部门!", site.Post(new() { ["txtUserid"] = per }, "Button1"));
        Assert.Equal(0, Id("select count(*) from t_system_person where per_id=@p", ("p", per)));
        AddPerson(site, "admin", "x");
        Assert.Contains("用户工号已存在！", site.Html);
        // The refused add with the taken id "admin" must not have replaced that row's password
        // with "x".
        Assert.Equal("admin", Site.Sql("select pwd from t_system_person where per_id='admin'"));
    }

    [Fact]
    public void ExportGivesTheRowsTheListShowedAndTheErrorPageShows()
    {
        var site = Site.LoggedIn();
        var dept = AddDept(site, Uid("部"));
        var per = Uid("p");
        AddPerson(site, per, "pw", dept);
        site.Get($"/aspx/sys/person.aspx?deptid={dept}&deptname=x");
        site.Post(new(), "btn_export");
        // Export goes on to ExpExcel.aspx with the list title in Tit, carrying the rows the list
        // had shown.
        Assert.Contains("/aspx/ExpExcel.aspx?Tit=", site.Url);
        Assert.Contains("人员信息", site.Html);
        Assert.Contains($"<td>{per}</td><td>名{per}</td>", site.Html);

        var user = Staff(site, "pw");
        // A fresh session of another user has no list queried, so export finds no rows; the title
        // is still shown, HTML-encoded.
        var empty = Site.LoggedIn(user, "pw").Get("/aspx/ExpExcel.aspx?Tit=" + Uri.EscapeDataString("表<一>"));
        Assert.Contains("数据不存在,可能需要重新查询！", empty);
        Assert.Contains(">表&lt;一&gt;<", empty);
    }

    [Fact]
    public void OwnPasswordChangedIsTheOneToLogInWith()
    {
        var user = Staff(Site.LoggedIn(), "old");
        var site = Site.LoggedIn(user, "old");
        Assert.Contains("src=\"PwdEdit.aspx\"", site.Get("/aspx/sys/frm_SetPwd.aspx"));
        site.Get("/aspx/sys/PwdEdit.aspx");
        Assert.Contains("密码修改成功!", site.Post(new() { ["txtOldPwd"] = "old", ["txtNew"] = "new1", ["txtReNew"] = "new1" }, "btnOK"));
        // A successful login ends on /frame/main.html.
        Assert.EndsWith("/frame/main.html", Site.LoggedIn(user, "new1").Url);
        Assert.Contains("用户名或密码输入错误", new Site().Login(user, "old"));
    }

    [Fact]
    public void WrongOldPasswordOrUnequalRepeatChangesNothing()
    {
        var user = Staff(Site.LoggedIn(), "old");
        var site = Site.LoggedIn(user, "old");
        site.Get("/aspx/sys/PwdEdit.aspx");
        Assert.Contains("旧密码输入错误!", site.Post(new() { ["txtOldPwd"] = "bad", ["txtNew"] = "n", ["txtReNew"] = "n" }, "btnOK"));
        site.Get("/aspx/sys/PwdEdit.aspx");
        Assert.Contains("重复输入密码必须一致!", site.Post(new() { ["txtOldPwd"] = "old", ["txtNew"] = "n", ["txtReNew"] = "m" }, "btnOK"));
        Assert.Equal("old", Site.Sql("select pwd from t_system_person where per_id=@u", ("u", user)));
    }

    [Fact]
    public void AdminResetsAPasswordInPersonEdit()
    {
        var admin = Site.LoggedIn();
        var old = Uid("pw");
        var user = Staff(admin, old);
        var id = Id("select id from t_system_person where per_id=@u", ("u", user));
        // the page never shows the stored password; saved with the box left empty, it stays
        admin.Get($"/aspx/sys/person_edit.aspx?id={id}");
        Assert.Contains("type=\"password\" name=\"txtPwd\"", admin.Html);
        Assert.DoesNotContain(old, admin.Html);
        Assert.Contains("保存成功", admin.Post(new() { ["txttel"] = "123" }, "Button1"));
        Assert.Equal(old, Site.Sql("select pwd from t_system_person where per_id=@u", ("u", user)));
        admin.Get($"/aspx/sys/person_edit.aspx?id={id}");
        // btn_pwd switches the password box to a text box, still without the old value, so a new
        // one can be typed.
        Assert.Contains("type=\"text\" name=\"txtPwd\"", admin.Post(new(), "btn_pwd"));
        Assert.DoesNotContain(old, admin.Html);
        Assert.Contains("保存成功", admin.Post(new() { ["txtPwd"] = "reset1" }, "Button1"));
        Assert.EndsWith("/frame/main.html", Site.LoggedIn(user, "reset1").Url);
    }

    // The mail goes to the SMTP host of t_system_info, the mail server on this machine.
    [Fact]
    public void ForgottenPasswordPageChecksCaptchaAndUserAndMailsThePassword()
    {
        // Keeps the current flag so that the finally below can put it back whatever the asserts
        // do.
        var ifUse = (string)Site.Sql("select if_use from t_system_info");
        try
        {
            Site.Sql("update t_system_info set if_use='1'");
            // The forgotten-password link on the login page is shown only while if_use is '1'.
            Assert.Contains("href=\"aspx/sys/password.aspx\"", new Site().Get("/default.aspx"));
            Site.Sql("update t_system_info set if_use='0'");
            Assert.DoesNotContain("aspx/sys/password.aspx", new Site().Get("/default.aspx"));
        }
        finally { Site.Sql("update t_system_info set if_use=@v", ("v", ifUse)); }

        // Precondition: mail goes to the SMTP host on this machine, where Site.Mails can read it.
        Assert.Equal("127.0.0.1", Site.Sql("select email_smtp from t_system_info"));
        var site = new Site();
        string Send(string user, bool rightCode, string to = "someone@corp.example")
        {
            // Reads the captcha text from the AuthCode1_code element of the page last returned. A
            // wrong code such as "!!!!" gives no alert at all, before any user check.
            var code = Regex.Match(site.Html, @"id=""AuthCode1_code""[^>]*>([^<]*)<").Groups[1].Value;
            return site.Post(new() { ["tb_perid"] = user, ["tb_email"] = to, ["AuthCode1"] = rightCode ? code : "!!!!" }, "btn_pwd");
        }
        site.Get("/aspx/sys/password.aspx");
        Assert.DoesNotContain("alert(", Send("nobody" + Uid(""), false));
        Assert.Contains("alert('该用户不存在,请重输!')", Send("nobody" + Uid(""), true));
        // only to the user's own address (per_id@corp.example, as the approval mails)
        var before = Site.Mails().ToList();
        Assert.Contains("alert('邮箱与该用户不符,请重输!')", Send("admin", true, Uid("pw") + "@corp.example"));
        // A refused address must send no mail.
        Assert.Equal(before.Count, Site.Mails().Count());
        Assert.Contains("alert('发送成功!')", Send("admin", true, "admin@corp.example"));
        var mail = Site.Mails().Except(before).Single(m => m.Contains("To: admin@corp.example"));
        // Takes the part after the first blank line, which separates the headers from the body,
        // and decodes it from base64 as UTF-8.
        var body = Encoding.UTF8.GetString(Convert.FromBase64String(mail[(mail.IndexOf("\n\n") + 2)..].Trim()));
        Assert.Equal("admin 登录密码：admin", body);
    }

    [Fact]
    public void PersonPickerWithPasswordRefusesAWrongPassword()
    {
        var site = Site.LoggedIn();
        // With ispwd=1 the department page links to the picker that asks for a password.
        Assert.Contains("selectper_pwd.aspx?deptid=1\"", site.Get("/aspx/department.aspx?ispwd=1"));
        var secret = Uid("pw");
        AddPerson(site, Uid("s"), secret);
        site.Get("/aspx/selectper_pwd.aspx?deptid=1");
        // The row's click handler arguments are written with their quotes encoded as &#39;.
        Assert.Contains("onclk(&#39;gv&#39;,&#39;admin&#39;,&#39;管理员&#39;)", site.Html);
        // the page holds no password, in the rows or in its view state; the page checks the stored one
        Assert.DoesNotContain(secret, site.Html + Encoding.UTF8.GetString(Convert.FromBase64String(Site.Inputs(site.Html)["__VIEWSTATE"])));
        // Even with hd_pwd given in the request, a wrong tb_pwd is refused and no ret.ID is
        // returned.
        site.Post(new() { ["hd_id"] = "admin", ["hd_name"] = "管理员", ["hd_pwd"] = "c4ca4238a0b923820dcc509a6f75849b", ["tb_pwd"] = "1" }, "btnOK");
        Assert.Contains("alert('密码错误,请重输!')", site.Html);
        Assert.DoesNotContain("ret.ID='admin'", site.Html);
        site.Post(new() { ["hd_id"] = "admin", ["hd_name"] = "管理员", ["tb_pwd"] = "admin" }, "btnOK");
        Assert.Contains("ret.ID='admin';ret.Name='管理员'", site.Html);
    }

    [Fact]
    public void SystemSetShowsTheMachineCodeAndRefusesALicenceCode()
    {
        var site = Site.LoggedIn();
        site.Get("/aspx/sys/system_set.aspx");
        // The licence number starts out empty.
        Assert.Equal("", Site.Inputs(site.Html)["tb_sn"]);
        var code = Site.Inputs(site.Post(new(), "btn_jq"))["tb_jq"];
        // btn_jq fills tb_jq with a machine code, which must equal one of the machine's network
        // addresses with the colons removed and upper-cased, for example 02:42:ac:11:00:02 giving
        // 0242AC110002.
        Assert.Contains(code, Directory.EnumerateFileSystemEntries("/sys/class/net").Select(n => File.ReadAllText(n + "/address").Trim().Replace(":", "").ToUpper()));
        site.Post(new() { ["tb_custom"] = "示例单位", ["tb_sn"] = "0123456789ABCDEF0123456789ABCDEF" }, "btn_register");
        Assert.Contains("alert('注册号不正确!')", site.Html);
        // The refused registration leaves sn empty.
        Assert.Equal("", Site.Sql("select sn from t_system_info"));
    }

    [Fact]
    public void UsersDataGivesTheTreeAndPagedPeopleWithTheTotalAndDeletes()
    {
        var site = Site.LoggedIn();
        var name = Uid("部");
        var dept = AddDept(site, name);
        var a = AddPerson(site, Uid("a"), "pw", dept);
        AddPerson(site, Uid("b"), "pw", dept);

        var tree = JsonDocument.Parse(site.Get("/aspx/sys_html/users_data.aspx?method=getdept")).RootElement;
        // getdept returns the tree as a JSON array; the new department is a child of the node with
        // id "1".
        var top = tree.EnumerateArray().First(n => n.GetProperty("id").GetString() == "1");
        Assert.Contains(top.GetProperty("children").EnumerateArray(), n => n.GetProperty("text").GetString() == name);

        // rows=1 makes the page size one, yet total counts both people of the department.
        var list = JsonDocument.Parse(site.Get($"/aspx/sys_html/users_data.aspx?method=getlist&page=1&rows=1&deptid={dept}")).RootElement;
        Assert.Equal(2, list.GetProperty("total").GetInt32());
        Assert.Equal(1, list.GetProperty("rows").GetArrayLength());
        Assert.Equal(name, list.GetProperty("rows")[0].GetProperty("dept_name").GetString());

        // deluser answers with the plain text "success".
        Assert.Equal("success", site.Get($"/aspx/sys_html/users_data.aspx?method=deluser&id={a}"));
        Assert.Equal(0, Id("select count(*) from t_system_person where id=@i", ("i", a)));
    }

    [Fact]
    public void AnUnhandledErrorLandsOnTheErrorPage()
    {
        var site = Site.LoggedIn();
        // A non-numeric deptid makes the handler fail. The unhandled error redirects to
        // error.aspx, which shows the general message.
        Assert.Contains("系统出现错误,请与管理员联系!", site.Get("/aspx/sys_html/users_data.aspx?method=getlist&deptid=abc"));
        Assert.StartsWith("/aspx/error.aspx", site.Url);
    }
}
