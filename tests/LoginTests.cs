/*
 * Drives the web application through the Site helper and checks the login: the admin reaching the
 * main window and its frames, refusals for bad input or a user without a role, a menu trimmed to
 * the role's rights, and the trial and licence checks. The trial and licence tests rewrite
 * t_system_info directly and reset it in finally blocks, so later tests meet the stored state
 * again. Encrypt and Decrypt must match the scheme the login page uses, or the values they write
 * and read back would mean nothing to it.
 */
using System.Security.Cryptography;
using System.Text;

namespace selraria.tests;

// Jobs 1 and 3: the login with its trial check, and the main window built from roles and rights.
public class LoginTests
{
    [Fact]
    public void AdminLogsInAndGetsTheMainWindow()
    {
        // LoggedIn with no arguments is the admin login used throughout; Url is where the login
        // ended up after its redirects.
        var site = Site.LoggedIn();
        Assert.EndsWith("/frame/main.html", site.Url);
        Assert.Contains("管理员", site.Get("/frame/title.aspx"));
        var menu = site.Get("/frame/list.aspx");
        Assert.Contains("部门人员", menu);
        Assert.Contains("请假申请", menu);
        Assert.Contains("部门人员", site.Get("/frame/list1.aspx"));
        Assert.Contains("年休假", site.Get("/frame/content3.aspx"));
        // menu_data.aspx answers several requests picked by method; getinfo carries the trial
        // countdown, so this passes only while no licence is stored.
        Assert.Contains("欢迎您，管理员", site.Get("/html/menu_data.aspx?method=getuser"));
        Assert.Contains("addTab('部门人员'", site.Get("/html/menu_data.aspx?method=getmenu"));
        Assert.Contains("试用期还剩", site.Get("/html/menu_data.aspx?method=getinfo"));
    }

    [Fact]
    public void WrongPasswordEmptyUserAndUserWithoutRoleAreTurnedAway()
    {
        var site = new Site();
        Assert.Contains("用户名或密码输入错误", site.Login("admin", "wrong"));
        Assert.Contains("请输入用户名!", site.Login("", "admin"));
        Assert.Contains("该用户没分配角色", site.Login("norole", "norole"));
    }

    [Fact]
    public void MenuLeavesOutWhatTheUsersRoleHasNoRightTo()
    {
        // Eight hex characters of a new GUID keep the user name unique across runs, since the row
        // is never deleted.
        var user = "m" + Guid.NewGuid().ToString("N")[..8];
        Site.Sql("insert into t_system_person(per_id,per_name,pwd,dept_id) values(@u,@u,'pw',1)", ("u", user));
        // The role is found by its code, so the insert follows whatever id the seeded bz_member
        // role has; the insert-select adds nothing if that role is missing.
        Site.Sql("insert into t_system_role_user(role_id,per_id) select id,@u from t_system_baseinfo where info_type='角色类型' and info_code='bz_member'", ("u", user));
        var menu = Site.LoggedIn(user, "pw").Get("/frame/list.aspx");
        Assert.Contains("请假申请", menu);
        Assert.DoesNotContain("部门人员", menu);
    }

    // The trial: with no licence (empty sn) the first login starts 60 days, later logins count them.
    [Fact]
    public void TrialStartsAtTheFirstLoginAndRefusesAfterSixtyDays()
    {
        // Both values are read before the test changes them so that finally can write them back.
        var start = (string)Site.Sql("select start from t_system_info");
        var num = (string)Site.Sql("select num from t_system_info");
        try
        {
            // With both cleared the next login starts the trial and writes encrypted values, which
            // the next two asserts decrypt: num 1 and today's date.
            Site.Sql("update t_system_info set start='', num=''");
            Assert.EndsWith("/frame/main.html", Site.LoggedIn().Url);
            Assert.Equal("1", Decrypt((string)Site.Sql("select num from t_system_info")));
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), Decrypt((string)Site.Sql("select start from t_system_info")));

            // Start moved ten days back: 60 - 10 = 50 days are expected in getinfo.
            Site.Sql("update t_system_info set start=@s", ("s", Encrypt(DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd"))));
            var site = Site.LoggedIn();
            Assert.EndsWith("/frame/main.html", site.Url);
            Assert.Contains("试用期还剩 50 天", site.Get("/html/menu_data.aspx?method=getinfo"));

            // Sixty-one days back is past the 60-day trial, so a fresh login is refused.
            Site.Sql("update t_system_info set start=@s", ("s", Encrypt(DateTime.Today.AddDays(-61).ToString("yyyy-MM-dd"))));
            Assert.Contains("试用到期!", new Site().Login("admin", "admin"));
        }
        finally
        {
            Site.Sql("update t_system_info set start=@s, num=@n", ("s", start), ("n", num));
        }
    }

    // A licence (sn) is checked against this machine's code: one made for another refuses the login.
    [Fact]
    public void LoginWithALicenceForAnotherMachineIsRefused()
    {
        try
        {
            // The licence is encrypted like the trial values, but for a code other than this
            // machine's, so the comparison fails.
            Site.Sql("update t_system_info set sn=@s", ("s", Encrypt("001122334455")));
            Assert.Contains("非授权软件!", new Site().Login("admin", "admin"));
        }
        finally { Site.Sql("update t_system_info set sn=''"); }
    }

    // t_system_info holds the trial's values DES-encrypted under the key the login page uses, as hex text.
    static System.Security.Cryptography.DES Key()
    {
        var des = System.Security.Cryptography.DES.Create();
        // The same eight ASCII bytes serve as DES key and IV; DES takes exactly eight key bytes.
        des.Key = des.IV = Encoding.ASCII.GetBytes("CHANGEME");
        return des;
    }

    /// <summary>
    /// EncryptCbc takes the IV as an argument and pads with PKCS7 by default; the ciphertext is
    /// returned as upper-case hex.
    /// </summary>
    static string Encrypt(string text) =>
        Convert.ToHexString(Key().EncryptCbc(Encoding.UTF8.GetBytes(text), Encoding.ASCII.GetBytes("CHANGEME")));

    /// <summary>
    /// Inverse of Encrypt: FromHexString accepts either case, and a wrong key or broken padding
    /// throws a CryptographicException.
    /// </summary>
    static string Decrypt(string hex) =>
        Encoding.UTF8.GetString(Key().DecryptCbc(Convert.FromHexString(hex), Encoding.ASCII.GetBytes("CHANGEME")));
}
