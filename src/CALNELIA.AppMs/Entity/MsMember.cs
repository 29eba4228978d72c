/*
 * Member account row that holds the login credentials and the lock state: IsSuper, IsLock and
 * ErrorCount are ints, and UnlockDatetime may be null.
 */
namespace CALNELIA.AppMs.Entity;

public class MsMember : BaseEntity
{
    public string Account { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string NickName { get; set; }
    public string Password { get; set; }
    public int IsSuper { get; set; }
    public int IsLock { get; set; }
    public int ErrorCount { get; set; }
    public DateTime? UnlockDatetime { get; set; }
}
