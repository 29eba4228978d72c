/*
 * Records one login attempt by name, together with its status.
 */
using CALNELIA.AppMs.Enums;

namespace CALNELIA.AppMs.Services;

public interface ILoginLogService
{
    void Add(string name, MsLoginStatusEnum status);
}
