/*
 * Drives the import pages end to end. Each test builds a small workbook in memory, uploads it
 * through the page's file field and checks the summary message in the reply. It then queries the
 * database and a list page to confirm that the imported rows landed where expected. Sfx is drawn
 * once per run and appended to ids and names, so rows left in the shared database by earlier runs
 * do not collide with new ones. The workbook builder writes only three parts: the workbook naming
 * one sheet, its relationship to the sheet part, and the sheet's rows as inline strings.
 */
using System.IO.Compression;

namespace selraria.tests;

// Importing people, leave quotas and equipment from an uploaded Excel workbook (read through the
// OleDb stand-in), then seeing the rows on the list pages.
public class ImportTests
{
    /// <summary>
    /// The first eight hex characters of a new GUID, shared by every test in the class; each test
    /// adds its own prefix (imp, imq, imr, imh, eq) so that its ids stay distinct from the other
    /// tests' ids.
    /// </summary>
    static readonly string Sfx = Guid.NewGuid().ToString("N")[..8];

    // A minimal .xlsx: one sheet of inline strings, the first row the column names.
    static byte[] Xlsx(string sheet, params string[][] rows)
    {
        // The bytes are read after the using block because the zip archive writes its central
        // directory when it is disposed. ToArray still works on a MemoryStream that has been
        // closed.
        var ms = new MemoryStream();
        using (var z = new ZipArchive(ms, ZipArchiveMode.Create))
        {
            // Disposing the writer at the end of Add flushes the XML into the entry before the
            // next entry is created, since an archive in Create mode keeps one entry open at a
            // time.
            void Add(string name, string xml) { using var w = new StreamWriter(z.CreateEntry(name).Open()); w.Write(xml); }
            const string R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            // The sheet name comes from the caller, so a test can build a workbook that has no
            // sheet called Sheet1; r:id r1 ties this sheet to the relationship written next.
            Add("xl/workbook.xml", $"<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"{R}\"><sheets><sheet name=\"{sheet}\" sheetId=\"1\" r:id=\"r1\"/></sheets></workbook>");
            Add("xl/_rels/workbook.xml.rels", $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"{R}/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
            // Every cell, numbers and dates included, is an inline string with no cell reference,
            // so columns follow the order of each row array. Values go into the XML unescaped, so
            // they must not contain markup characters such as < or &.
            var data = string.Concat(rows.Select(r => "<row>" + string.Concat(r.Select(v => $"<c t=\"inlineStr\"><is><t>{v}</t></is></c>")) + "</row>"));
            Add("xl/worksheets/sheet1.xml", $"<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>{data}</sheetData></worksheet>");
        }
        return ms.ToArray();
    }

    /// <summary>
    /// Loads the page first so the post goes to the page just opened. The book is sent in the file
    /// field fileup and the post presses btn_imp; the returned string is the page's answer, which
    /// the tests search for the import message.
    /// </summary>
    static string Upload(Site site, string page, byte[] book, string file = "book.xlsx")
    {
        site.Get(page);
        return site.PostFile("fileup", file, book, "btn_imp");
    }

    [Fact]
    public void ImportPeople_AddsPersonWithDepartmentAndStaffRole()
    {
        var site = Site.LoggedIn();
        string pid = "imp" + Sfx, dept = "导入部门" + Sfx;
        var html = Upload(site, "/aspx/sys/imp_person_grid.aspx", Xlsx("Sheet1",
            new[] { "工号", "姓名", "性别", "部门", "职务", "参加工作时间", "密码" },
            new[] { pid, "导入员" + Sfx, "男", dept, "职员", "2020-01-01", "123" }));
        Assert.Contains("数据成功上传1条,成功率为100%！", html);
        // The department name carries Sfx, so it did not exist before this run; a non-null result
        // shows that the person was linked to a department of exactly that name.
        var deptId = Site.Sql("select p.dept_id from t_system_person p join t_system_department d on d.id = p.dept_id where p.per_id = @p and d.dept_name = @d", ("p", pid), ("d", dept));
        Assert.NotNull(deptId);
        // The new person's role row must be role 3, the same staff role that the leave tests give
        // their applicants.
        Assert.Equal(3, Site.Sql("select role_id from t_system_role_user where per_id = @p", ("p", pid)));
        Assert.Contains("导入员" + Sfx, site.Get("/aspx/sys/person.aspx?deptid=" + deptId));
    }

    [Fact]
    public void ImportPeople_PersonAlreadyThere_RowFails()
    {
        var site = Site.LoggedIn();
        var html = Upload(site, "/aspx/sys/imp_person_grid.aspx", Xlsx("Sheet1",
            new[] { "工号", "姓名", "性别", "部门", "职务", "参加工作时间", "密码" },
            new[] { "admin", "重复" + Sfx, "男", "总部", "职员", "2020-01-01", "123" }));
        // The per_id admin already exists, so the only data row fails and the page reports total
        // failure. The count of one then proves no second admin row was written.
        Assert.Contains("全部数据导入失败", html);
        Assert.Equal(1L, Site.Sql("select count(*) from t_system_person where per_id = 'admin'"));
    }

    [Fact]
    public void ImportPeopleAtAspx_AddsPerson()
    {
        var site = Site.LoggedIn();
        string pid = "imq" + Sfx;
        // The import page under /aspx takes a different column set from the one under /aspx/sys:
        // it has a phone column and no sex or start-date columns.
        var html = Upload(site, "/aspx/imp_person_grid.aspx", Xlsx("Sheet1",
            new[] { "工号", "姓名", "部门", "电话", "职务", "密码" },
            new[] { pid, "导入乙" + Sfx, "总部", "12345", "职员", "123" }));
        Assert.Contains("数据成功上传1条,成功率为100%！", html);
        // The department 总部 must resolve to dept_id 1, and the phone value must land in tel.
        Assert.Equal("12345", Site.Sql("select tel from t_system_person where per_id = @p and dept_id = 1", ("p", pid)));
        Assert.Contains("导入乙" + Sfx, site.Get("/aspx/sys/person.aspx?deptid=1&tj=per_id&value=" + pid));
    }

    [Fact]
    public void ImportPeopleAtAspx_NoSheet1_SaysFormatWrong()
    {
        var site = Site.LoggedIn();
        // The columns are valid, but the only sheet is named 人员 instead of Sheet1, so the page
        // reports a wrong format and writes no person.
        var html = Upload(site, "/aspx/imp_person_grid.aspx", Xlsx("人员",
            new[] { "工号", "姓名", "部门", "电话", "职务", "密码" },
            new[] { "imr" + Sfx, "导入丙", "总部", "1", "职员", "123" }));
        Assert.Contains("Excel文件格式不正确", html);
        Assert.Null(Site.Sql("select id from t_system_person where per_id = @p", ("p", "imr" + Sfx)));
    }

    /// <summary>
    /// Column headers for quota imports; the second quota test takes only the first nine, dropping
    /// 结束日期.
    /// </summary>
    static readonly string[] QuotaHead = { "员工编号", "姓名", "年份", "假期名称", "天数", "次数", "已使用天数", "已使用次数", "起始日期", "结束日期" };

    [Fact]
    public void ImportQuotas_AddsQuotaShownInList()
    {
        var site = Site.LoggedIn();
        string pid = "imh" + Sfx;
        // The department and person are inserted directly, so the list page can later be filtered
        // down to this one department.
        var deptId = Site.Sql("insert into t_system_department(parent_id, dept_name) values (0, @d) returning id", ("d", "假期部门" + Sfx));
        Site.Sql("insert into t_system_person(per_id, per_name, dept_id) values (@p, @n, @d)", ("p", pid), ("n", "假期员" + Sfx), ("d", deptId));
        // the leave type is the 假期类型 of the base data, as on the list and the edit page
        var hd = Site.Sql("insert into t_system_baseinfo(info_type, info_code, info_name, sort_id) values ('假期类型', @c, @c, '9') returning id", ("c", "婚假" + Sfx));
        // Two rows for the same person and year. One names an existing leave type and the other
        // names the type just added, so the import must look up each type by its name in the base
        // data.
        var html = Upload(site, "/aspx/jq/imp_person_holiday.aspx", Xlsx("Sheet1", QuotaHead,
            new[] { pid, "假期员", "2025", "年休假", "10", "2", "", "", "2025-01-01", "2025-12-31" },
            new[] { pid, "假期员", "2025", "婚假" + Sfx, "3", "1", "", "", "2025-01-01", "2025-12-31" }));
        Assert.Contains("数据成功上传2条,成功率为100%！", html);
        Assert.Equal(10m, Site.Sql("select hd_days from t_person_holiday where per_id = @p and nian = '2025' and hd_id = 41", ("p", pid)));
        Assert.Equal(3m, Site.Sql("select hd_days from t_person_holiday where per_id = @p and nian = '2025' and hd_id = @h", ("p", pid), ("h", hd)));
        site.Get("/aspx/jq/person_holiday.aspx");
        // The list page is opened and then queried by the new department's id; the new leave
        // type's name in the result shows that the imported quota is listed there.
        Assert.Contains("婚假" + Sfx, site.Post(new() { ["hd_dept_id"] = deptId.ToString() }, "bntQuery"));
    }

    [Fact]
    public void ImportQuotas_UnknownPersonOrMissingColumn_RowsFail()
    {
        var site = Site.LoggedIn();
        // Row 1 is valid, row 2 names an unknown person and row 3 names an unknown leave type.
        // Data rows are counted from 1 after the header, so the message lists rows 2 and 3 as
        // failed.
        var html = Upload(site, "/aspx/jq/imp_person_holiday.aspx", Xlsx("Sheet1", QuotaHead,
            new[] { "admin", "管理员", "2025", "年休假", "5", "1", "0", "0", "2025-01-01", "2025-12-31" },
            new[] { "nobody" + Sfx, "无", "2025", "年休假", "5", "1", "0", "0", "2025-01-01", "2025-12-31" },
            new[] { "admin", "管理员", "2025", "无此假期" + Sfx, "5", "1", "0", "0", "2025-01-01", "2025-12-31" }));
        Assert.Contains("数据成功上传1条,有2条失败！分别在第2,3行", html);
        Assert.Null(Site.Sql("select id from t_person_holiday where per_id = @p", ("p", "nobody" + Sfx)));
        // Year 2031 keeps this upload apart from the 2025 rows above. Without the end-date column
        // every row fails and nothing is written for that year.
        html = Upload(site, "/aspx/jq/imp_person_holiday.aspx", Xlsx("Sheet1", QuotaHead[..9],
            new[] { "admin", "管理员", "2031", "年休假", "5", "1", "0", "0", "2031-01-01" }));
        Assert.Contains("全部数据导入失败", html);
        Assert.Null(Site.Sql("select id from t_person_holiday where per_id = 'admin' and nian = '2031'"));
    }

    [Fact]
    public void ImportEquipment_AddsEquipmentWithNewType()
    {
        var site = Site.LoggedIn();
        string eq = "eq" + Sfx, type = "导入类别" + Sfx;
        var html = Upload(site, "/aspx/patrol/imp_eq.aspx", Xlsx("Sheet1",
            new[] { "设备编号", "设备名称", "卡号", "卡编号", "设备类别", "设备描述", "卡状态" },
            new[] { eq, "导入设备" + Sfx, "C" + Sfx, "N1", type, "描述", "1" }));
        Assert.Contains("数据成功上传1条,成功率为100%！", html);
        // The category in the sheet is new, so this join shows that the import added a base-data
        // row of type 设备类别 and set eq_type to its id.
        var typeId = Site.Sql("select b.id from t_eqbaseinfo e join t_system_baseinfo b on b.id = e.eq_type where e.eq_id = @e and b.info_name = @t and b.info_type = '设备类别'", ("e", eq), ("t", type));
        Assert.NotNull(typeId);
        Assert.Contains("导入设备" + Sfx, site.Get("/aspx/patrol/eq_grid.aspx?typeid=" + typeId));
    }

    [Fact]
    public void ImportEquipment_NotAnExcelFile_Refused()
    {
        var site = Site.LoggedIn();
        // The file is named .csv and holds a few plain bytes; the extension alone must produce the
        // refusal message.
        var html = Upload(site, "/aspx/patrol/imp_eq.aspx", "eq_id\n"u8.ToArray(), "book.csv");
        Assert.Contains("上传文件扩展名必须是xls或xlsx!", html);
    }
}
