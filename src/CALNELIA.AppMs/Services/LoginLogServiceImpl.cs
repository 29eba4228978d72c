/*
 * Writes login attempts to the MsLoginLog table through the injected SqlSugar client.
 */
using CALNELIA.AppMs.Entity;
using CALNELIA.AppMs.Enums;
using SqlSugar;

namespace CALNELIA.AppMs.Services;

/// <summary>
/// 登录日志
/// </summary>
public class LoginLogServiceImpl : SimpleClient<MsLoginLog>, ILoginLogService
{
    public LoginLogServiceImpl(ISqlSugarClient db)
    {
        this.Context = db;
    }

    public void Add(string name, MsLoginStatusEnum status)
    {
        // The Id comes from ExecuteReturnSnowflakeId, and the other BaseEntity columns keep their
        // defaults, such as Valid = 1.
        this.AsInsertable(new MsLoginLog() { Name = name, Status = status }).ExecuteReturnSnowflakeId();
    }
}
