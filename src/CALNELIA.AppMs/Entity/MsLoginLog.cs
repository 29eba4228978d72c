/*
 * Login log row holding the name that was tried and the resulting status.
 */
using CALNELIA.AppMs.Enums;

namespace CALNELIA.AppMs.Entity;

public class MsLoginLog : BaseEntity
{
    public string Name { get; set; }
    public MsLoginStatusEnum Status { get; set; }
}
