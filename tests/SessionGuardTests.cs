/*
 * A page fetched with no login session must send the top window back to /default.aspx.
 */
namespace selraria.tests;

public class SessionGuardTests
{
    [Fact]
    public void PageWithoutSessionSendsTheUserBackToTheLogin()
    {
        var html = new Site().Get("/frame/title.aspx");
        Assert.Contains("请重新登录", html);
        Assert.Contains("window.top.location ='/default.aspx'", html);
    }
}
