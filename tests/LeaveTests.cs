/*
 * Exercises the leave pages end to end against the shared database. Helpers insert applicants and
 * quotas straight into the tables, then drive the pages through sessions logged in as the
 * applicant or an approver. After each step the tests read approve_state, cur_approve_role and
 * use_days back. Each applicant gets a random seven-digit per_id and a 20-day quota for Year, so
 * tests do not see each other's rows. Mail is checked by scanning the captured messages for a
 * sender and a recipient.
 */
using System.Text.RegularExpressions;

namespace selraria.tests;

// Jobs 16-21: leave types and quotas, applications along t_kq_flow_define with mail, cancellation,
// the annual-leave table and the reports. The approvers are the seeded people (db/seed.sql,
// password 123456): 9002 李班长 (bz_approve of 一班), 9003 王部长 (bm_approve), 9004 赵总 (ld_approve).
// Flow 51 (leave types 41-43): bz_member -> bz_approve -> bm_approve (done there when days <= 3)
// -> ld_approve (done at bm_approve when days <= 5) -> approved (3).
public class LeaveTests
{
    /// <summary>
    /// The year after the current one, used for every quota, application date and nian in these
    /// tests.
    /// </summary>
    static readonly int Year = DateTime.Now.Year + 1;

    // A new applicant in 一班 with the staff role and a quota of 20 days of leave type hd for Year.
    static string NewApplicant(int hd = 43, decimal useDays = 0)
    {
        // Next's upper bound is exclusive, so ids run from 1000000 to 9999998 and always have
        // seven digits.
        var pid = Random.Shared.Next(1000000, 9999999).ToString();
        // The insert-select takes 一班's id by name, which places the applicant under that team's
        // approvers; 'pw' is the password the tests log in with.
        Site.Sql("insert into t_system_person(per_id,per_name,pwd,dept_id) select @p,'员工'||@p,'pw',id from t_system_department where dept_name='一班'", ("p", pid));
        Site.Sql("insert into t_system_role_user(role_id,per_id) values(3,@p)", ("p", pid));
        Quota(pid, hd, 20, useDays);
        return pid;
    }

    /// <summary>
    /// The quota runs from 1 January to 31 December 23:59:59 of Year, so any application within
    /// that year falls inside it. hd_times and use_times start at 0.
    /// </summary>
    static void Quota(string pid, int hd, decimal days, decimal useDays) =>
        Site.Sql("insert into t_person_holiday(per_id,nian,hd_id,hd_days,hd_times,use_days,use_times,s_date,e_date) values(@p,@y,@h,@d,0,@u,0,@s,@e)",
            ("p", pid), ("y", Year.ToString()), ("h", hd), ("d", days), ("u", useDays), ("s", new DateTime(Year, 1, 1)), ("e", new DateTime(Year, 12, 31, 23, 59, 59)));

    /// <summary>
    /// Expects exactly the row Quota made for this person, leave type and year, and casts the
    /// scalar to decimal.
    /// </summary>
    static decimal UseDays(string pid, int hd) =>
        (decimal)Site.Sql("select use_days from t_person_holiday where per_id=@p and hd_id=@h and nian=@y", ("p", pid), ("h", hd), ("y", Year.ToString()));

    // Fills in and saves a new application on holiday_apply_edit.aspx; returns the page's reply.
    static string Save(Site s, string start, string end, int days, int hd = 43)
    {
        // Opening the edit page without an id makes the post create a new application. Year is
        // prefixed to the month-day-time strings, so "03-02 08:00:00" becomes Year-03-02 08:00:00,
        // and the applied and approved days are both set to days.
        s.Get("/aspx/jq/holiday_apply_edit.aspx");
        return s.Post(new()
        {
            ["ddl_hd"] = hd.ToString(), ["txt_stime"] = $"{Year}-{start}", ["txt_etime"] = $"{Year}-{end}",
            ["tb_apply_days"] = days.ToString(), ["tb_approve_days"] = days.ToString(), ["tb_reason"] = "事由",
        }, "btn_save");
    }

    /// <summary>
    /// The person's highest application id is taken to be the application just saved.
    /// </summary>
    static int LastApplication(string pid) => (int)Site.Sql("select max(id) from t_holiday_apply where per_id=@p", ("p", pid));

    /// <summary>
    /// Gives 'state|role' with an empty role for null: '1|' is a saved draft, '2|bz_approve' waits
    /// for the team lead, '3|' is approved, and state 4 follows a rejection.
    /// </summary>
    static string State(int id) =>
        (string)Site.Sql("select approve_state||'|'||coalesce(cur_approve_role,'') from t_holiday_apply where id=@i", ("i", id));

    // The approver (or the applicant) opens the application and presses 提交 (approve) or 驳回 (reject).
    static string Act(string user, int id, string button, string password = "123456")
    {
        // Every call logs in a fresh session. Asserting that the button is present proves the page
        // offers this action to this user before the empty post presses it.
        var s = Site.LoggedIn(user, password);
        s.Get($"/aspx/jq/holiday_apply_edit.aspx?id={id}");
        Assert.Contains($"name=\"{button}\"", s.Html);
        return s.Post(new(), button);
    }

    static bool Mailed(string from, string to) =>
        Site.Mails().Any(m => m.Contains($"From: {from}@corp.example") && m.Contains($"To: {to}@corp.example"));

    [Fact]
    public void ApplicationIsApprovedStepByStepWithMailToEachApprover()
    {
        var pid = NewApplicant();
        var s = Site.LoggedIn(pid, "pw");
        // Six days is more than 5, so the flow passes bm_approve and continues to ld_approve.
        Assert.Contains("保存成功!", Save(s, "03-02 08:00:00", "03-09 17:00:00", 6));
        var id = LastApplication(pid);
        Assert.Equal("1|", State(id));
        // the draft is the applicant's: another person who opens it can neither save nor submit it
        Assert.DoesNotContain("name=\"btn_save\"", Site.LoggedIn(NewApplicant(), "pw").Get($"/aspx/jq/holiday_apply_edit.aspx?id={id}"));
        Assert.Contains("name=\"btn_submit\"", s.Get($"/aspx/jq/holiday_apply_edit.aspx?id={id}"));
        Assert.Contains("提交成功!", s.Post(new(), "btn_submit"));
        Assert.Equal("2|bz_approve", State(id));
        Assert.True(Mailed(pid, "9002"));
        // The home page lists a pending application only for the approver whose turn it is: 9002
        // sees it now, and 9003 does not yet.
        Assert.Contains("员工" + pid, Site.LoggedIn("9002", "123456").Get("/frame/content3.aspx"));
        Assert.DoesNotContain("员工" + pid, Site.LoggedIn("9003", "123456").Get("/frame/content3.aspx"));

        Assert.Contains("提交成功!", Act("9002", id, "btn_submit"));
        Assert.Equal("2|bm_approve", State(id));
        Assert.True(Mailed(pid, "9003"));
        Assert.Contains("员工" + pid, Site.LoggedIn("9003", "123456").Get("/frame/content3.aspx"));

        Assert.Contains("提交成功!", Act("9003", id, "btn_submit"));
        Assert.Equal("2|ld_approve", State(id));
        Assert.True(Mailed(pid, "9004"));

        Assert.Contains("提交成功!", Act("9004", id, "btn_submit"));
        Assert.Equal("3|", State(id));
        Assert.Equal(6m, UseDays(pid, 43));
        // Four rows with actions=1: the applicant's submit and one each from 9002, 9003 and 9004.
        Assert.Equal(4L, Site.Sql("select count(*) from t_holiday_approve where apply_id=@i and actions=1", ("i", id)));
    }

    [Fact]
    public void RejectionReturnsTheApplicationToTheApplicant()
    {
        var pid = NewApplicant();
        var s = Site.LoggedIn(pid, "pw");
        Save(s, "04-01 08:00:00", "04-02 17:00:00", 2);
        var id = LastApplication(pid);
        s.Post(new(), "btn_submit");

        // A rejection at the team lead sets state 4 and points next_approve_man back to the
        // applicant. The mail goes from 9002 to the applicant, and use_days stays 0.
        Assert.Contains("驳回成功!", Act("9002", id, "btn_back"));
        Assert.Equal("4", State(id).Split('|')[0]);
        Assert.Equal(pid, Site.Sql("select next_approve_man from t_holiday_apply where id=@i", ("i", id)));
        Assert.True(Mailed("9002", pid));
        Assert.Equal(0m, UseDays(pid, 43));

        // the applicant may submit it again, and it starts over at the team lead
        Assert.Contains("提交成功!", Act(pid, id, "btn_submit", "pw"));
        Assert.Equal("2|bz_approve", State(id));
    }

    // t_kq_flow_define's condition '<=3;3;' on bz_approve: three days end at the team lead.
    [Fact]
    public void ConditionOfTheFlowEndsShortLeaveAtTheTeamLead()
    {
        var pid = NewApplicant();
        var s = Site.LoggedIn(pid, "pw");
        // Three days meets '<=3', so 9002's approval ends the flow in state 3 and the days are
        // booked.
        Save(s, "05-04 08:00:00", "05-06 17:00:00", 3);
        var id = LastApplication(pid);
        s.Post(new(), "btn_submit");
        Act("9002", id, "btn_submit");
        Assert.Equal("3|", State(id));
        Assert.Equal(3m, UseDays(pid, 43));
    }

    [Fact]
    public void SaveRefusesOverlappingDatesAndLeaveBeyondTheQuota()
    {
        var pid = NewApplicant();
        var s = Site.LoggedIn(pid, "pw");
        Save(s, "06-01 08:00:00", "06-03 17:00:00", 3);
        // 06-03 overlaps the first application's last day, and the next range encloses the whole
        // application. 21 days exceed the 20-day quota. Leave type 41 has no quota row, because
        // NewApplicant gave this person one only for type 43.
        Assert.Contains("该时间段内已请其它假", Save(s, "06-03 08:00:00", "06-05 17:00:00", 3));
        Assert.Contains("该时间段内已请其它假", Save(s, "05-30 08:00:00", "06-05 17:00:00", 5));
        Assert.Contains("剩余天数不足", Save(s, "07-01 08:00:00", "07-30 17:00:00", 21));
        Assert.Contains("请假信息超出台账范围", Save(s, "08-01 08:00:00", "08-02 17:00:00", 2, 41));
        // an application moved onto the dates of another is refused; moved within its own, saved
        Save(s, "06-10 08:00:00", "06-11 17:00:00", 2);
        s.Get($"/aspx/jq/holiday_apply_edit.aspx?id={LastApplication(pid)}");
        // Only the dates are posted on the reopened application; 06-02 lies inside the first
        // application, so the change is refused.
        Assert.Contains("该时间段内已请其它假", s.Post(new() { ["txt_stime"] = $"{Year}-06-02 08:00:00", ["txt_etime"] = $"{Year}-06-02 17:00:00" }, "btn_save"));
        Assert.Contains("修改成功!", s.Post(new() { ["txt_stime"] = $"{Year}-06-10 08:00:00", ["txt_etime"] = $"{Year}-06-12 17:00:00" }, "btn_save"));
        // Two rows in all, the first application and the one at 06-10: refused saves and edits
        // added no rows.
        Assert.Equal(2L, Site.Sql("select count(*) from t_holiday_apply where per_id=@p", ("p", pid)));
    }

    [Fact]
    public void CancellingApprovedLeaveGivesTheUnusedDaysBack()
    {
        // The quota already shows 3 used days, matching the approved three-day application
        // inserted directly in state 3.
        var pid = NewApplicant(43, 3);
        var id = (int)Site.Sql("insert into t_holiday_apply(per_id,dept_id,hd_id,apply_date,s_date,e_date,apply_days,approve_days,approve_state,creater) values(@p,1,43,@s,@s,@e,3,3,3,@p) returning id",
            ("p", pid), ("s", new DateTime(Year, 9, 1, 8, 0, 0)), ("e", new DateTime(Year, 9, 3, 17, 0, 0)));
        var s = Site.LoggedIn();
        Assert.Contains(pid, s.Get("/aspx/jq/cancel_holiday.aspx"));
        s.Get($"/aspx/jq/cancel_holiday_edit.aspx?id={id}");
        // Cancelling with 1 real day lowers use_days from 3 to 1.
        Assert.Contains("操作成功!", s.Post(new() { ["txt_cancel_date"] = $"{Year}-09-02 12:00:00", ["tb_real_days"] = "1" }, "btn_save"));
        Assert.Equal(1m, UseDays(pid, 43));
        Assert.Equal("1|1.00|" + $"{Year}-09-02 12:00:00", Site.Sql("select hd_cancel||'|'||real_days||'|'||to_char(cancel_date,'yyyy-mm-dd hh24:mi:ss') from t_holiday_apply where id=@i", ("i", id)));
        // A second cancellation of the same application is refused and leaves use_days at 1.
        Assert.Contains("已经销假", s.Post(new() { ["txt_cancel_date"] = $"{Year}-09-02 12:00:00", ["tb_real_days"] = "0" }, "btn_save"));
        Assert.Equal(1m, UseDays(pid, 43));
    }

    [Fact]
    public void QuotaAddedAndModifiedShowsOnThePersonsHomePage()
    {
        var pid = NewApplicant();
        var s = Site.LoggedIn();
        s.Get("/aspx/jq/person_holiday_edit.aspx");
        // hd1 carries the person's per_id, and the post creates a type 41 quota of 7.5 days.
        Assert.Contains("保存成功", s.Post(new()
        {
            ["hd1"] = pid, ["tb_per_name"] = "员工" + pid, ["tb_year"] = Year.ToString(), ["ddl_hd_type"] = "41",
            ["tb_limit_day"] = "7.5", ["tb_limit_num"] = "2", ["tb_s_date"] = $"{Year}-01-01", ["tb_e_date"] = $"{Year}-12-31",
        }, "btnSave"));
        // saved again on the same page, the new row takes the change
        Assert.Contains("修改成功", s.Post(new() { ["tb_limit_num"] = "3" }, "btnSave"));
        // hd_times 3 picks out the row that the second save changed.
        var qid = (int)Site.Sql("select id from t_person_holiday where per_id=@p and hd_id=41 and hd_times=3", ("p", pid));
        s.Get($"/aspx/jq/person_holiday_edit.aspx?id={qid}");
        Assert.Contains("修改成功", s.Post(new() { ["tb_limit_day"] = "8.5" }, "btnSave"));

        var home = Site.LoggedIn(pid, "pw").Get("/frame/content3.aspx");
        // The home page row shows year, 8.50 days, 0.00 used and 8.50 left, so the later edit
        // replaced the 7.5.
        Assert.Matches($"年休假</td><td>{Year}</td><td>8.50</td><td>0.00</td><td>8.50<", home);
        s.Get("/aspx/jq/person_holiday.aspx");
        Assert.Contains("员工" + pid, s.Post(new() { ["ddl_tj"] = "h.per_id", ["tb_value"] = pid }, "bntQuery"));
    }

    [Fact]
    public void AnnualLeaveTableIsEditedAndGivesTheQuotasByYearsOfService()
    {
        var s = Site.LoggedIn();
        s.Get("/aspx/sys/nxj_modify.aspx");
        var memo = "t" + Guid.NewGuid().ToString("N")[..8];
        // A row for 200 to 300 years of service that gives 21 days; the random memo lets the test
        // find the row again.
        Assert.Contains("保存成功!", s.Post(new() { ["tb_min1"] = "200", ["tb_max1"] = "300", ["tb_jq_days"] = "21", ["tb_memo"] = memo }, "btnSave"));
        var id = (int)Site.Sql("select id from t_nxj where memo=@m", ("m", memo));
        Assert.Contains("请输入数字!", s.Post(new() { ["tb_jq_days"] = "x" }, "btnSave"));
        // the list saves its rows as edited and deletes the row clicked
        var row = Regex.Match(s.Get("/aspx/sys/nxj.aspx"), $@"name=""(gdv\$ctl\d+)\$tb_memo""[^>]*value=""{memo}""|value=""{memo}""[^>]*name=""(gdv\$ctl\d+)\$tb_memo""");
        // The regex accepts the name before or after the value attribute. Whichever group matched
        // gives the grid row's control prefix, such as gdv$ctl05.
        var prefix = row.Groups[1].Success ? row.Groups[1].Value : row.Groups[2].Value;
        Assert.Contains("全部更新成功!", s.Post(new() { [prefix + "$tb_jq_days"] = "22" }, "btn_modify"));
        Assert.Equal(22m, Site.Sql("select jq_days from t_nxj where id=@i", ("i", id)));
        // a click on a column's header sorts the rows by it
        var min1 = Regex.Matches(s.Post(new() { ["__EVENTTARGET"] = "gdv", ["__EVENTARGUMENT"] = "Sort$min1" }), @"\$tb_min1""[^>]*value=""([^""]*)""").Select(m => decimal.Parse(m.Groups[1].Value)).ToList();
        Assert.Contains("▲", s.Html);
        Assert.Equal(min1.Order(), min1);

        // a person who started 250 years before the year falls into the new row; one who started
        // 590 years before, read after them, falls into no row and gets no days
        var pid = Random.Shared.Next(1000000, 9999999).ToString();
        // Start dates of 1840 and 1500 are 250 and 590 years before 2090. The second per_id is the
        // first with x appended.
        Site.Sql("insert into t_system_person(per_id,per_name,pwd,dept_id,work_time) values(@p,@p,'pw',1,'1840-05-01'),(@p||'x',@p,'pw',1,'1500-05-01')", ("p", pid));
        try
        {
            Assert.Contains("\"type\":\"success\"", s.Get("/aspx/jq/holiday.aspx?method=nxj&nian=2090"));
            // The result is 22 rather than 21 because the grid edit above changed the row's days.
            Assert.Equal(22m, Site.Sql("select hd_days from t_person_holiday where per_id=@p and nian='2090' and hd_id=41", ("p", pid)));
            Assert.Equal(0m, Site.Sql("select hd_days from t_person_holiday where per_id=@p||'x' and nian='2090' and hd_id=41", ("p", pid)));
        }
        finally
        {
            // Deletes every 2090 quota the yearly run made, whether or not the checks pass.
            Site.Sql("delete from t_person_holiday where nian='2090'");
        }
        s.Get("/aspx/sys/nxj.aspx");
        // The row id goes into the hidden field hd, and the pager's delete button removes that
        // row.
        Assert.Contains("删除成功!", s.Post(new() { ["hd"] = id.ToString() }, "Pager1$btn_del"));
        Assert.Equal(0L, Site.Sql("select count(*) from t_nxj where id=@i", ("i", id)));
    }

    [Fact]
    public void ReportsShowTheYearsDaysAfterTheCount()
    {
        // A 20-day quota with nothing used, followed by an approved two-day application inserted
        // directly.
        var pid = NewApplicant(43, 0);
        Site.Sql("insert into t_holiday_apply(per_id,dept_id,hd_id,apply_date,s_date,e_date,apply_days,approve_days,approve_state,creater) values(@p,1,43,@s,@s,@e,2,2,3,@p)",
            ("p", pid), ("s", new DateTime(Year, 10, 12, 8, 0, 0)), ("e", new DateTime(Year, 10, 13, 17, 0, 0)));
        var s = Site.LoggedIn();
        s.Get("/aspx/tj/holiday_mx.aspx");
        // Running the count sets use_days from the approved applications, giving 2.
        Assert.Contains("统计完成!", s.Post(new() { ["ddl_year"] = Year.ToString(), ["ddl_tj"] = "h.per_id", ["tb_value"] = pid }, "btn_tj"));
        Assert.Equal(2m, UseDays(pid, 43));
        var grid = s.Post(new(), "btnSearch");
        // The row shows a 20.00 quota, 2.00 used from one application, and 18.00 left, which is 20
        // minus 2.
        Assert.Matches($"{pid}</td><td>员工{pid}</td><td>一班</td><td>病假</td><td>{Year}</td><td>20.00</td><td>0</td><td>2.00</td><td>1</td><td>18.00<", grid);
        // A double click on the row opens the detail page with per_id, leave type 43 and Year,
        // HTML-encoded in the attribute.
        Assert.Contains($"Ondbclk(&#39;tj/holiday_mx_record.aspx&#39;,&#39;{pid}&#39;,&#39;43&#39;,&#39;{Year}&#39;)", grid);
        Assert.Contains("员工" + pid, s.Get("/aspx/ExpExcel.aspx?Tit=员工假期明细"));

        // 部门: the picker the page opens hands back the department picked; the list keeps to its people
        Quota("9004", 43, 5, 0);
        // The picker's path is read from the selDept script on the page.
        var picker = Regex.Match(s.Get("/aspx/tj/holiday_mx.aspx"), @"function selDept\(\) \{\s*showModal\('\.\./([^']+)'").Groups[1].Value;
        var p = Site.LoggedIn();
        p.Get("/aspx/" + picker);
        var dept = Site.Sql("select id from t_system_department where dept_name='一班'");
        // Site.Node gives the tree value of 一班, and the picker's reply script returns that
        // department's id and name.
        Assert.Contains($"ret.ID='{dept}';ret.Name='一班'", p.Post(new() { ["tvDepart"] = Site.Node(p.Html, "tvDepart", "一班") }, "Button1"));
        s.Post(new() { ["ddl_year"] = Year.ToString(), ["hd_dept_id"] = dept.ToString() }, "btnSearch");
        // The pager's record count must equal that department's quota rows for Year in the
        // database.
        Assert.Equal(Site.Sql("select count(*) from t_person_holiday h join t_system_person p using(per_id) where p.dept_id=@d and nian=@y", ("d", dept), ("y", Year.ToString())).ToString(),
            Regex.Match(s.Html, "id=\"Pager1_rec\">(\\d+)<").Groups[1].Value);

        Assert.Contains("员工" + pid, s.Get($"/aspx/tj/holiday_mx_record.aspx?id={pid}&hdid=43&yn={Year}"));
        Assert.Contains("员工" + pid, s.Get($"/aspx/tj/leave_record.aspx?perid={pid}&hd=43&date1={Year}-10"));
        Assert.Contains("员工" + pid, s.Get($"/aspx/tj/holiday_apply_record.aspx?userid={pid}&flag=3&date1={Year}-10"));
        // With flag=0 and a single date, the application appears on 10-13, its last day, and not
        // on 10-14.
        Assert.Contains("员工" + pid, s.Get($"/aspx/tj/holiday_apply_record.aspx?userid={pid}&flag=0&date1={Year}-10-13"));
        Assert.DoesNotContain("员工" + pid, s.Get($"/aspx/tj/holiday_apply_record.aspx?userid={pid}&flag=0&date1={Year}-10-14"));
    }
}
