using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using CALNELIA.AppCore.Logging;
using CALNELIA.AppMs.Dtos;
using CALNELIA.AppMs.Entity;
using CALNELIA.AppMs.Enums;
using CALNELIA.AppMs.Services;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using SqlSugar;
using Xunit;

namespace CALNELIA.AppMs.Tests;

public class AppMsTests
{
    /// <summary>
    /// The key binds to MsAppOptions.IpBlackList[0], since options are read from the section named
    /// after the options type.
    /// </summary>
    private static readonly WebApplicationFactory<Program> Factory = new WebApplicationFactory<Program>()
        .WithWebHostBuilder(builder => builder.UseSetting("MsAppOptions:IpBlackList:0", "127.0.0.9"));

    /// <summary>
    /// Resolves from the app's root provider, outside any request scope.
    /// </summary>
    private static T Get<T>() => Factory.Services.GetRequiredService<T>();

    private static ISqlSugarClient Db => Get<ISqlSugarClient>();

    /// <summary>
    /// The returned Id is also written back into the row's Id property, so later rows can reference
    /// it.
    /// </summary>
    private static long Add<T>(T row) => Db.Insertable(row).ExecuteReturnSnowflakeId();

    /// <summary>
    /// Every seeded member's stored password is the literal "pw", which the login tests then pass
    /// as the password.
    /// </summary>
    private static long Member(string account, string email = null, int isSuper = 0) =>
        Add(new MsMember() { Account = account, Email = email, Password = "pw", IsSuper = isSuper });

    /// <summary>
    /// Returns null when no row has this id, because First yields the default.
    /// </summary>
    private static MsMember Stored(long id) => Db.Queryable<MsMember>().Where(member => member.Id == id).First();

    /// <summary>
    /// Assert.Throws matches the exact type, so only a plain Exception, as Oops.Bah builds, passes.
    /// </summary>
    private static string Refusal(Action action) => Assert.Throws<Exception>(action).Message;

    [Fact]
    public async Task IpAccessControlRefusesBlacklistedAddress()
    {
        // Only the remote address is set; a request that passes the IP check finds no endpoint, so
        // a 404 proves it was not refused.
        var refused = await Factory.Server.SendAsync(context => context.Connection.RemoteIpAddress = IPAddress.Parse("127.0.0.9"));
        // The refusal is checked through its JSON body carrying code 403, not through the HTTP
        // status.
        Assert.Equal("{\"code\":403,\"msg\":\"拒绝访问\",\"data\":null}", await new StreamReader(refused.Response.Body).ReadToEndAsync());
        var passed = await Factory.Server.SendAsync(context => context.Connection.RemoteIpAddress = IPAddress.Loopback);
        Assert.Equal(404, passed.Response.StatusCode);
    }

    [Fact]
    public void PasswordLoginReturnsMemberWithRoleNames()
    {
        var id = Member("alice", "alice@example.com");
        Add(new MsMemberRole() { MemberId = id, RoleId = Add(new MsRole() { Name = "editor" }) });
        // This role exists but is not linked to alice, so it must not appear in RoleNames.
        Add(new MsRole() { Name = "unassigned" });
        var login = Get<ILoginService>();
        Assert.Equal(["editor"], login.Login("alice", "pw").RoleNames);
        // The email works in place of the account name.
        Assert.Equal(id, login.Login("alice@example.com", "pw").Id);
    }

    [Fact]
    public void LoginCountsErrorsLocksAndUnlocks()
    {
        var id = Member("bob");
        var login = Get<ILoginService>();
        // Five wrong passwords are each refused with the plain failure text, and the count is
        // stored.
        for (var i = 0; i < 5; i++) Assert.Equal("登录失败!", Refusal(() => login.Login("bob", "wrong")));
        Assert.Equal(5, Stored(id).ErrorCount);
        // The sixth attempt is refused as locked, and so is the correct password.
        Assert.StartsWith("登录异常,该账号已锁定", Refusal(() => login.Login("bob", "wrong")));
        Assert.StartsWith("登录异常,该账号已锁定", Refusal(() => login.Login("bob", "pw")));
        // The == form goes through the single-column SetColumns overload and moves UnlockDatetime
        // 60 minutes into the past.
        Db.Updateable<MsMember>().SetColumns(member => member.UnlockDatetime == DateTime.Now.AddMinutes(-60)).Where(member => member.Id == id).ExecuteCommand();
        Assert.StartsWith("登录异常,该账号已锁定", Refusal(() => login.Login("bob", "wrong")));
        Assert.StartsWith("登录异常,该账号已锁定", Refusal(() => login.Login("bob", "pw")));
        Db.Updateable<MsMember>().SetColumns(member => member.UnlockDatetime == DateTime.Now.AddMinutes(-1)).Where(member => member.Id == id).ExecuteCommand();
        Assert.Equal(id, login.Login("bob", "pw").Id);
        // A successful login clears both the lock flag and the error count.
        Assert.Equal((0, 0), (Stored(id).IsLock, Stored(id).ErrorCount));
        // These refusals use a different text (登陆 with a full-width !) from the wrong-password
        // one, so exact matches tell the two paths apart.
        Assert.Equal("登陆失败！", Refusal(() => login.Login("nobody", "pw")));
        Assert.Equal("登陆失败！", Refusal(() => login.Login("bob", "")));
        // Worked count: 5 FAIL from the loop, 4 LOCK from the next four refusals, then 1 SUCCESS.
        // The empty-password try adds no row under "bob", and the order relies on rows coming back
        // in insertion order.
        var statuses = Db.Queryable<MsLoginLog>().Where(log => log.Name == "bob").Select(log => log.Status).ToList();
        Assert.Equal([.. Enumerable.Repeat(MsLoginStatusEnum.FAIL, 5), .. Enumerable.Repeat(MsLoginStatusEnum.LOCK, 4), MsLoginStatusEnum.SUCCESS], statuses);
    }

    [Fact]
    public void VerifyCodeLogsInOnceWithTheSetCode()
    {
        Member("carol");
        var login = Get<ILoginService>();
        login.SetLoginVerifyCode("carol", "1234", 5);
        // A wrong code does not use up the set code, because the next call still logs in with it.
        Assert.Equal("登录失败!", Refusal(() => login.VerifyCodeLogin("carol", "9999")));
        Assert.Equal("carol", login.VerifyCodeLogin("carol", "1234").Account);
        // After a successful login the code is gone.
        Assert.Null(login.GetLoginVerifyCode("carol"));
        Assert.Equal("登陆失败！", Refusal(() => login.VerifyCodeLogin("nobody", "1234")));
    }

    [Fact]
    public void LoginMemberInfoHoldsTheRolesRoutesMenusAndPermissionPoints()
    {
        var id = Member("dave");
        var roleId = Add(new MsRole() { Name = "dave-role" });
        Add(new MsMemberRole() { MemberId = id, RoleId = roleId });
        var routeId = Add(new MsRoute() { Name = "list" });
        // Valid = 0 marks a route that even a super member must not receive.
        var hiddenRouteId = Add(new MsRoute() { Name = "hidden", Valid = 0 });
        Add(new MsRoleRoute() { RoleId = roleId, RouteId = routeId });
        // Only the child menu points at the route; the parent is reached solely through the
        // child's Pid.
        Add(new MsMenu() { Name = "child", RouteId = routeId, Pid = Add(new MsMenu() { Name = "parent" }) });
        Add(new MsRolePermissionPoint() { RoleId = roleId, PermissionPointDefId = Add(new MsPermissionPointDef() { Key = "list:edit" }) });
        var info = Get<IMsMemberService>().GetLoginMemberInfo("dave");
        Assert.Equal("dave-role", Assert.Single(info.Roles).Name);
        // Route ids come back as strings, so the long id is compared through ToString.
        Assert.Equal(routeId.ToString(), Assert.Single(info.Routes).Id);
        // The parent menu is included after the child, although no route of dave's links to it.
        Assert.Equal(["child", "parent"], info.Menus.Select(menu => menu.Name));
        Assert.Equal("list:edit", Assert.Single(info.PermissionPoints).Key);
        // This overload takes the member id rather than the account. erin has no role rows, yet
        // still sees routes and roles. Contains is used because other tests add rows too.
        var super = Get<IMsMemberService>().GetLoginMemberInfo(Member("erin", isSuper: 1));
        Assert.Contains(routeId.ToString(), super.Routes.Select(route => route.Id));
        Assert.DoesNotContain(hiddenRouteId.ToString(), super.Routes.Select(route => route.Id));
        Assert.Contains("dave-role", super.Roles.Select(role => role.Name));
        // An unknown account yields null rather than an exception.
        Assert.Null(Get<IMsMemberService>().GetLoginMemberInfo("nobody"));
    }

    [Fact]
    public async Task ResetPasswordStoresAndMailsTheNewPassword()
    {
        var members = Get<IMsMemberService>();
        Member("frank");
        Assert.Equal("重置失败,当前账号未绑定邮箱!", (await Assert.ThrowsAsync<Exception>(() => members.ResetPassword("frank"))).Message);
        Assert.Equal("重置失败,请联系管理员!", (await Assert.ThrowsAsync<Exception>(() => members.ResetPassword("nobody"))).Message);
        using var smtp = Process.Start("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:2525");
        try
        {
            // Polls the port every 100 ms. The when (i < 100) filter lets the 101st failure
            // escape, so the wait is about 10 s at most.
            for (var i = 0; ; i++)
            {
                try { using var client = new TcpClient("127.0.0.1", 2525); break; }
                catch (SocketException) when (i < 100) { await Task.Delay(100); }
            }
            var id = Member("grace", "grace@example.com");
            var password = await members.ResetPassword("grace");
            // The call returns the plain new password, while the row holds the lower-case hex MD5
            // of "mkbl#" followed by that password.
            Assert.Equal(Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes("mkbl#" + password))), Stored(id).Password);
            var badId = Member("henry", "not an address");
            // A malformed email makes the mail fail, and the message gives only this prefix.
            Assert.StartsWith("重置失败,请确认绑定邮箱是否正确", (await Assert.ThrowsAsync<Exception>(() => members.ResetPassword(badId))).Message);
            // After the failed send, the stored password is still the seeded one.
            Assert.Equal("pw", Stored(badId).Password);
        }
        finally
        {
            // Killing the server in finally stops it even when an assertion fails.
            smtp.Kill();
        }
    }

    [Fact]
    public void ModifyPasswordChangesTheStoredPassword()
    {
        var id = Member("ivy");
        Get<IMsMemberService>().ModifyPassword(new MemberDTO() { Id = id.ToString() }, "new");
        // The new password is stored exactly as passed.
        Assert.Equal("new", Stored(id).Password);
    }

    [Fact]
    public void MemberListGivesOnePageOfValidMembersAndTheTotal()
    {
        Member("judy");
        Member("kate");
        Add(new MsMember() { Account = "gone", IsDelete = 1 });
        // Expected rows are computed live because other tests add members; deleted members are
        // left out.
        var valid = Db.Queryable<MsMember>().Where(member => member.IsDelete == 0).ToList();
        // Worked example: page "2" with size "1" skips (2-1)*1 = 1 row and takes 1, so the page
        // holds valid[1] and the total is valid.Count.
        var (page, total) = Get<IMsMemberService>().GetMemberList("2", "1");
        Assert.Equal(valid.Count, total);
        Assert.Equal(valid[1].Id, Assert.Single(page).Id);
    }

    [Fact]
    public async Task SystemConfigIsCachedUntilRefresh()
    {
        var system = Get<IMsSystemService>();
        Assert.Equal("", await system.GetMsAppStringConfigByKey("Missing"));
        // Asking for a missing key also stored a row for it with an empty value.
        Assert.Equal("", Db.Queryable<MsCfg>().Where(cfg => cfg.Key == "Missing").First().Value);
        Add(new MsCfg() { Key = "SiteName", Value = "A" });
        Assert.Equal("A", await system.GetMsAppStringConfigByKey("SiteName"));
        Db.Updateable<MsCfg>().SetColumns(cfg => cfg.Value == "B").Where(cfg => cfg.Key == "SiteName").ExecuteCommand();
        // The first read is cached, so the direct update to "B" is not seen yet.
        Assert.Equal("A", await system.GetMsAppStringConfigByKey("SiteName"));
        // Passing true rereads the stored value.
        Assert.Equal("B", await system.GetMsAppStringConfigByKey("SiteName", true));
        Add(new MsCfg() { Key = "Port", Value = "8080" });
        Add(new MsCfg() { Key = "Site", Value = "{\"Name\":\"x\"}" });
        Assert.Equal(8080, await system.GetMsAppIntConfigByKey("Port"));
        // The stored JSON text is deserialized into the requested type.
        Assert.Equal("x", (await system.GetMsAppConfigByKey<Dictionary<string, string>>("Site", false))["Name"]);
    }

    [Fact]
    public void OperateLogWritesOneRow()
    {
        Get<IOperateLogService>().WriteLog("reset", "content", "42");
        var row = Assert.Single(Db.Queryable<MsOperateLog>().Where(log => log.Desc == "reset").ToList());
        Assert.Equal("content", row.Content);
        // The id string "42" is stored as the numeric Creator.
        Assert.Equal(42, row.Creator);
    }

    [Fact]
    public void RequestLogStoresOneRowFlaggedOnError()
    {
        var provider = Get<ISystemLogProvider>();
        // Each TraceId doubles as the lookup key. An empty error means an empty ExceptionInfo
        // list; otherwise the list holds that one message.
        foreach (var error in new[] { "", "boom" })
            provider.WriteRequestLog(new MKLoggingData() { LogRequestInfo = new LogRequestInfo() { TraceId = error }, LogReponseInfo = new LogReponseInfo() { ExceptionInfo = error == "" ? [] : [error] } });
        // A row without exceptions gets IsError 0, and the one with an exception gets 1.
        Assert.Equal([0, 1], new[] { "", "boom" }.Select(error => Assert.Single(Db.Queryable<RequestLog>().Where(log => log.TraceId == error).ToList()).IsError));
    }
}
