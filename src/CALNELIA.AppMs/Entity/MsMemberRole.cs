/*
 * Join row that links one member to one role by id.
 */
namespace CALNELIA.AppMs.Entity;

public class MsMemberRole : BaseEntity
{
    public long MemberId { get; set; }
    public long RoleId { get; set; }
}
