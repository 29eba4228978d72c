/*
 * Authenticates members of the app either by password or by a one-time verification code, and
 * keeps each member's failed-attempt count and temporary lock in the database. Both login entry
 * points look the member up by account and then hand a deferred check to LoginUserVerify. That
 * method applies the lock rules, updates ErrorCount, IsLock and UnlockDatetime, and writes one
 * login-log entry before returning or throwing. Verification codes live in the distributed cache
 * under a per-account key; VerifyCodeLogin reads that key and then removes it.
 */
using Furion;
using Furion.FriendlyException;
using CALNELIA.AppMs.Bos;
using CALNELIA.AppMs.Entity;
using CALNELIA.AppMs.Enums;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Distributed;
using Mapster;
using SqlSugar;
using System.Net.Mime;

namespace CALNELIA.AppMs.Services
{
    public class LoginServiceImpl : SimpleClient<MsMember>, ILoginService
    {
        protected readonly IMsMemberService MemberService;
        protected readonly ILoginLogService LoginLogService;
        protected readonly IDistributedCache DistributedCache;

        public LoginServiceImpl(ISqlSugarClient db, IMsMemberService memberService, ILoginLogService loginLogService, IDistributedCache distributedCache)
        {
            // Sets the SqlSugar context the inherited Update calls use against MsMember.
            base.Context = db;
            MemberService = memberService;
            DistributedCache = distributedCache;
            LoginLogService = loginLogService;
        }

        /// <summary>
        /// Runs the lock check before calling verifyFn, so a locked account is rejected without its
        /// credential being tested. Every path logs exactly one status (LOCK, FAIL or SUCCESS), and
        /// every rejection throws.
        /// </summary>
        protected void LoginUserVerify(AuthUserBO authUser, Func<bool> verifyFn)
        {
            var msAppOptions = App.GetOptions<MsAppOptions>();
            var unlockDatetime = DateTime.Now;
            var name = authUser.NickName ?? authUser.Account ?? authUser.Email;


            if (authUser.IsLock == 1)
            {
                // If the stored unlock time is empty, unlockDatetime keeps the time captured
                // above, and the lock is treated as expired. If the value does not parse, TryParse
                // sets it to DateTime.MinValue, with the same effect.
                if (!string.IsNullOrEmpty(authUser.UnlockDatetime))
                {
                    DateTime.TryParse(authUser.UnlockDatetime, out unlockDatetime);
                }

                if (DateTime.Now <= unlockDatetime)
                {
                    LoginLogService.Add(name, MsLoginStatusEnum.LOCK);
                    throw Oops.Bah($"登录异常,该账号已锁定!请于{unlockDatetime.ToString("yyyy-MM-dd HH:mm:ss")}后重试!");
                }
            }

            if (verifyFn())
            {
                // A correct credential on a lock that has expired clears the lock and the error
                // count.
                if (authUser.IsLock == 1)
                {
                    //解锁
                    if (DateTime.Now > unlockDatetime)
                    {
                        Update(t => new MsMember()
                        {
                            ErrorCount = 0,
                            IsLock = 0,
                            UnlockDatetime = null
                        }, t => t.Id == authUser.Id);
                    }
                    else
                    {
                        LoginLogService.Add(name, MsLoginStatusEnum.LOCK);
                        throw Oops.Bah($"登录异常,该账号已锁定!请于{unlockDatetime.ToString("yyyy-MM-dd HH:mm:ss")}后,重试!");
                    }
                }
                else if (authUser.ErrorCount > 0)
                {
                    Update(t => new MsMember()
                    {
                        ErrorCount = 0,
                        UnlockDatetime = null
                    }, t => t.Id == authUser.Id);
                }
            }
            else
            {
                // The lock fires when this failure would push the count past the limit. For
                // example, with AllowLoginMaxErrCount 5 and ErrorCount 5, the sixth consecutive
                // failure locks the account.
                if (msAppOptions.UseLoginErrerLock && authUser.ErrorCount + 1 > msAppOptions.AllowLoginMaxErrCount)
                {
                    // Formatting and re-parsing drops sub-second precision. With a 30-minute
                    // duration at 10:00:12.345, the stored value is 10:30:12.
                    unlockDatetime = DateTime.Parse(DateTime.Now.AddMinutes(msAppOptions.LoginErrerLockDuration).ToString("yyyy-MM-dd HH:mm:ss"));

                    Update(t => new MsMember()
                    {
                        ErrorCount = authUser.ErrorCount + 1,
                        IsLock = 1,
                        UnlockDatetime = unlockDatetime
                    }, t => t.Id == authUser.Id);

                    LoginLogService.Add(name, MsLoginStatusEnum.LOCK);
                    throw Oops.Bah($"登录异常,该账号已锁定!请于{unlockDatetime.ToString("yyyy-MM-dd HH:mm:ss")}后,重试!");
                }

                Update(t => new MsMember()
                {
                    ErrorCount = authUser.ErrorCount + 1,
                }, t => t.Id == authUser.Id);

                LoginLogService.Add(name, MsLoginStatusEnum.FAIL);
                throw Oops.Bah("登录失败!");
            }

            LoginLogService.Add(name, MsLoginStatusEnum.SUCCESS);
        }

        /// <summary>
        /// expiredTime is a number of minutes. A new call for the same account overwrites the
        /// previous code.
        /// </summary>
        public void SetLoginVerifyCode(string account, string code,long expiredTime)
        {
            DistributedCache.SetString("MS:LOGIN:VERIFY:" + account, code, new DistributedCacheEntryOptions() { AbsoluteExpirationRelativeToNow=TimeSpan.FromMinutes(expiredTime)});
        }

        public string? GetLoginVerifyCode(string account)
        {
            return DistributedCache.GetString("MS:LOGIN:VERIFY:" + account);
        }

        public void RemoveLoginVerifyCode(string account)
        {
            DistributedCache.Remove("MS:LOGIN:VERIFY:" + account);
        }

        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public AuthUserBO Login(string account, string password)
        {
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
            {
                throw Oops.Bah("登陆失败！");
            }

            var authUser = MemberService.GetMsAppAuthUserByAccount(account);
            if (authUser == null)
            {
                throw Oops.Bah("登陆失败！");
            }

            // The lambda is evaluated only inside LoginUserVerify, after the lock check.
            LoginUserVerify(authUser, () => authUser.Password == password);

            return authUser;
        }

        public AuthUserBO VerifyCodeLogin(string account, string code)
        {
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(code))
            {
                throw Oops.Bah("登陆失败！");
            }

            var authUser = MemberService.GetMsAppAuthUserByAccount(account);
            if (authUser == null)
            {
                throw Oops.Bah("登陆失败！");
            }

            // Any verification failure throws before the next line runs. A wrong code therefore
            // leaves the cached code in place until it expires or is replaced.
            LoginUserVerify(authUser, () => code == GetLoginVerifyCode(account));

            // Deleting the code after a successful login means it cannot be used a second time.
            RemoveLoginVerifyCode(account);

            return authUser;
        }
    }
}
