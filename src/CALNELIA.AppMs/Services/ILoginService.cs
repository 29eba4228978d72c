/*
 * Login by account and password, or by a verification code that is stored per account with an
 * expiry time and can be read back or removed.
 */
using CALNELIA.AppMs.Bos;

namespace CALNELIA.AppMs.Services;

public interface ILoginService
{
    void SetLoginVerifyCode(string account, string code, long expiredTime);
    string? GetLoginVerifyCode(string account);
    void RemoveLoginVerifyCode(string account);
    AuthUserBO Login(string account, string password);
    AuthUserBO VerifyCodeLogin(string account, string code);
}
