/*
 * Member operations: creating a password as a plain and md5Password pair and emailing it, looking
 * members up by id or by account, building login data with menus, routes and roles, resetting or
 * changing passwords, and listing a member's roles or a page of members.
 */
using CALNELIA.AppMs.Bos;
using CALNELIA.AppMs.Dtos;
using CALNELIA.AppMs.Entity;

namespace CALNELIA.AppMs.Services;

public interface IMsMemberService
{
    (string password, string md5Password) CreatePassword();
    Task SendPasswordEmail(string emailAddress, string password);
    MemberBO GetBaseMemberInfo(long id);
    MemberBO GetBaseMemberInfo(string account);
    AuthUserBO GetMsAppAuthUserByAccount(MemberBO baseMemberInfo);
    AuthUserBO GetMsAppAuthUserByAccount(string account);
    LoginMemberDTO GetLoginMemberInfo(MemberBO baseMemberInfo);
    /// <summary>
    /// Only this overload declares a nullable result.
    /// </summary>
    LoginMemberDTO? GetLoginMemberInfo(long id);
    LoginMemberDTO GetLoginMemberInfo(string account);
    Task<string> ResetPassword(MemberBO admin);
    Task<string> ResetPassword(string account);
    Task<string> ResetPassword(long id);
    void ModifyPassword(MemberDTO admin, string password);
    List<MsRole> GetMemberRoles(long memberId, bool isSuper);
    (List<MsMember>, int) GetMemberList(string pageNo, string recCount);
}
