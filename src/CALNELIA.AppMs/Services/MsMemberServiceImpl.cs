/*
 * Manages member accounts: lookup by id or login name, assembling an authenticated user or login
 * payload, resetting and changing passwords, listing roles and paging members. Every lookup
 * filters on Valid == 1 and IsDelete == 0, and the overloads taking an id or account funnel into
 * the MemberBO versions, which return null when given null. A login payload is built from the
 * member's roles, then routes, then the menus those routes need plus their parent menus, then
 * permission points. A password reset writes the new hash and emails the plain password inside one
 * database transaction, so a failed email leaves the stored password unchanged.
 */
using System.Linq.Expressions;
using Furion;
using Furion.DataEncryption;
using Furion.DistributedIDGenerator;
using Furion.FriendlyException;
using Mapster;
using CALNELIA.AppCore;
using CALNELIA.AppMs.Bos;
using CALNELIA.AppMs.Dtos;
using CALNELIA.AppMs.Entity;
using CALNELIA.AppCore.Support.EmailProvider;
using SqlSugar;

namespace CALNELIA.AppMs.Services;

public class MsMemberServiceImpl : SimpleClient<MsMember>, IMsMemberService
{
    
    private readonly IEmailProvider EmailService;
    private readonly MkAppInfo AppInfo;
    public MsMemberServiceImpl(ISqlSugarClient db, IEmailProvider emailProvider)
    {
        this.Context = db;
        EmailService = emailProvider;
        AppInfo = App.GetOptions<MkAppInfo>();
    }

    /// <summary>
    /// Produces a 16-character random password with numbers and special characters, and returns it
    /// with the MD5 of the same text after a fixed prefix, so only the hash is stored and the plain
    /// text can be emailed.
    /// </summary>
    public (string password, string md5Password) CreatePassword()
    {
        var password =
            ShortIDGen.NextID(new GenerationOptions(){Length = 16,UseNumbers = true,UseSpecialCharacters = true});
        return (password, MD5Encryption.Encrypt("mkbl#" + password));
    }

    public async Task SendPasswordEmail(string emailAddress,string password)
    {
         var result =   await EmailService.Send(new EmailFormData()
        {
            Subject = $"[{AppInfo.Name}] 重置密码",
            TemplateCode = "ResetPassword",
            TemplateParams = new
            {
                appName = AppInfo.Name,
                password = password
            },
            Content = $"<div>[{AppInfo.Name}]帮您生成的新密码为:<b>{password}</b></div>",
            Email = emailAddress
        });
         // A failed send becomes a friendly exception carrying the provider's message, which lets
         // ResetPassword roll its transaction back.
         if (!result.IsSuccess())
         {
             throw Oops.Bah(result.Msg);
         }
    }
    

    public MemberBO GetBaseMemberInfo(long id)
    {
      return this.AsQueryable()
          .Where(a=>a.Id == id && a.Valid == 1 && a.IsDelete == 0)
          .Select<MemberBO>()
          .First();
    }   
    
    
    /// <summary>
    /// The single value is matched against account, email and phone alike, so a user can log in
    /// with any of the three.
    /// </summary>
    public MemberBO GetBaseMemberInfo(string account)
    {
        return this.AsQueryable()
            .Where(a=>a.Account == account || a.Email == account || a.Phone == account)
            .Where(a => a.Valid == 1 && a.IsDelete == 0)
            .Select<MemberBO>()
            .First();
    }
     
    
    public AuthUserBO GetMsAppAuthUserByAccount(MemberBO baseMemberInfo)
    {
        if (baseMemberInfo == null) return null;
        var msAppAuthUser =
            baseMemberInfo.Adapt<AuthUserBO>();
        // Super members get the names of every valid role, and other members only those assigned
        // to them.
        msAppAuthUser.RoleNames = GetMemberRoles(baseMemberInfo.Id, baseMemberInfo.IsSuper == 1).Select(role=>role.Name).ToList();
        return msAppAuthUser;
    }

    public AuthUserBO GetMsAppAuthUserByAccount(string account)
    {
          var baseMemberInfo = GetBaseMemberInfo(account);
          return GetMsAppAuthUserByAccount(baseMemberInfo);
    }

    /// <summary>
    /// Returns null for a null member, so the id and account overloads yield null when the member
    /// is not found or is disabled.
    /// </summary>
    public LoginMemberDTO GetLoginMemberInfo(MemberBO baseMemberInfo)
    {
        if (baseMemberInfo == null) return null;
        List<RouteDTO>? routes = null;
        var roles = GetMemberRoles(baseMemberInfo.Id, baseMemberInfo.IsSuper == 1).Select(item => new RoleDTO()
        {
            Id = item.Id.ToString(),
            Name = item.Name,
            Desc = item.Desc
        }).ToList();
        
        // Super members see every valid route, while others see only routes linked to their roles
        // through MsRoleRoute and MsMemberRole.
        if (baseMemberInfo.IsSuper == 1)
        {
            // 超级管理员直接查询所有菜单权限
            routes = Context.Queryable<MsRoute>()
                .Where(a=>a.IsDelete == 0 && a.Valid == 1)
                .Select<RouteDTO>(a=>new RouteDTO()
                {
                    Id = a.Id.ToString(),
                    MenuId = a.MenuId.ToString(),
                    Type = a.Type,
                    Name = a.Name,
                    Route = a.Route??""
                }, true)
                .ToList();
        }
        else
        {
            // 当前用户的角色查询权限点
            routes = Context.Queryable<MsRoleRoute>()
                .InnerJoin<MsRoute>((a, b) => a.RouteId == b.Id)
                .InnerJoin<MsMemberRole>((a, b, c) => a.RoleId == c.RoleId)
                .Where((a, b, c) => c.MemberId == baseMemberInfo.Id && a.IsDelete == 0 && a.Valid == 1)
                .Select((a, b, c) => new RouteDTO()
                {
                    Id = b.Id.ToString(),
                    MenuId = b.MenuId.ToString(),
                    Type = b.Type,
                    Name = b.Name,
                    Route = b.Route??""
                }, true)
                .ToList();
        }

        var routeIds = routes.Select(a => a.Id).ToList();
        var roleIds = roles.Select(a => a.Id).ToList();
        var dbMenus = Context.Queryable<MsMenu>()
            .Where(a => a.IsDelete == 0 && a.Valid == 1)
            .Select<MenuDTO>()
            .ToList();
        // Keeps only the menus bound to one of the member's routes; RouteId is compared as a
        // string because the route ids were turned into strings above.
        var menus = dbMenus.Where(a => a.RouteId != null && routeIds.Contains(a.RouteId)).ToList();
        // The count is read again on each pass, so parents appended to the list are visited too
        // and the whole ancestor chain is added, e.g. route menu C with parent B under A gives
        // [C], then [C, B], then [C, B, A].
        for (var i = 0; i < menus.Count(); i++)
        {
            var menu = menus[i];
            var parentMenus = dbMenus.Where(a => a.Id == menu.Pid).ToList();
            // Both lists hold objects taken from dbMenus, so Contains finds a parent already
            // present and it is not added twice.
            if (parentMenus.Any() && !menus.Contains(parentMenus[0]))
            {
                menus.Add(parentMenus[0]);
            }
        }
        // 查询权限点
        var permissionPoints = Context.Queryable<MsRolePermissionPoint>()
            .InnerJoin<MsPermissionPointDef>((a, b) => a.PermissionPointDefId == b.Id)
            .Where((a, b) => roleIds.Contains(a.RoleId.ToString()) && b.IsDelete == 0 && b.Valid == 1)
            .Select((a, b) => new PermissionPointDTO()
            {
                Id = b.Id.ToString(),
                Key = b.Key,
                Name = b.Name,
                MenuId = b.MenuId.ToString()
            }).ToList();
        // 组装数据返回给前端
        return new LoginMemberDTO()
        {
            Member = baseMemberInfo.Adapt<MemberDTO>(),
            Menus = menus,
            Routes = routes,
            Roles = roles,
            PermissionPoints = permissionPoints
        };
    }
    
    public LoginMemberDTO? GetLoginMemberInfo(long id) => 
        GetLoginMemberInfo(GetBaseMemberInfo(id));

    public LoginMemberDTO GetLoginMemberInfo(string account) => 
        GetLoginMemberInfo(GetBaseMemberInfo(account));

    public async Task<string> ResetPassword(MemberBO admin)
    {
        // A null member means the lookup by id or account found no valid member.
        if (admin == null) throw Oops.Bah("重置失败,请联系管理员!");
        if (string.IsNullOrEmpty(admin.Email))
        {
            throw Oops.Bah("重置失败,当前账号未绑定邮箱!");
        }
        var (password,md5Password) = CreatePassword();
        // The update and the email share one transaction: the new hash is committed only after the
        // email is sent, so the user never loses a password they were not told.
        await Context.Ado.BeginTranAsync();
        var result = await  this.Context.Updateable<MsMember>()
            .SetColumns(it => new MsMember() { Password = md5Password })
            .Where(a=>a.Id == admin.Id)
            .ExecuteCommandAsync();
        if (result > 0)
        {
            try
            {
                await  SendPasswordEmail(admin.Email,password);
                await  Context.Ado.CommitTranAsync();
                return password;
            }
            catch (Exception)
            {
               await  Context.Ado.RollbackTranAsync();
               throw Oops.Bah("重置失败,请确认绑定邮箱是否正确,联系管理员重置邮箱!");
            }
        }
        else
        {
            throw Oops.Bah("重置失败,请联系管理员!");
        }
    }

    public Task<string> ResetPassword(string account) => 
        ResetPassword(GetBaseMemberInfo(account));
    
    public Task<string> ResetPassword(long id) => 
        ResetPassword(GetBaseMemberInfo(id));

    /// <summary>
    /// Stores the given value as is and matches the member by comparing the numeric Id as text with
    /// the DTO's string Id; zero rows updated is reported as a failure.
    /// </summary>
    public void ModifyPassword(MemberDTO admin, string password)
    {
        var result = this.Context.Updateable<MsMember>()
            .SetColumns(it => it.Password == password)
            .Where(a=>a.Id.ToString() == admin.Id)
            .ExecuteCommand();
        if (result <= 0)
        {
            throw Oops.Bah("密码修改失败,请联系管理员!");
        }
    }

    public List<MsRole> GetMemberRoles(long memberId,bool isSuper)
    {
        if(isSuper)
        {
            return Context.Queryable<MsRole>()
                .Where(role => role.IsDelete == 0 && role.Valid == 1)
                .ToList();
        }
        // Rows from the joined MsMemberRole must belong to this member and be valid and not
        // deleted, which leaves only roles actually assigned.
        return Context.Queryable<MsRole>()
            .LeftJoin<MsMemberRole>((role, memberRole) => role.Id == memberRole.RoleId)
            .Where((role, memberRole) => memberRole.MemberId == memberId && role.IsDelete == 0 && 
                                         role.Valid == 1 && memberRole.IsDelete == 0 && memberRole.Valid == 1)
            .ToList();
        
    }
    
    /// <summary>
    /// Both arguments must be numeric strings or int.Parse throws; totalCount receives the number
    /// of all matching members, not just the rows on this page.
    /// </summary>
    public (List<MsMember>,int) GetMemberList(string pageNo, string recCount)
    {
        var totalCount = 0;
        var list = Context.Queryable<MsMember>()
            .Where(a=>a.IsDelete == 0 && a.Valid == 1)
            .ToPageList(int.Parse(pageNo), int.Parse(recCount),ref totalCount);
        return (list, totalCount);
    }
}
