/*
 * Login outcome values, numbered 0, 1 and 2 in the declared order.
 */
namespace CALNELIA.AppMs.Enums;

public enum MsLoginStatusEnum
{
    SUCCESS,
    FAIL,
    LOCK
}
