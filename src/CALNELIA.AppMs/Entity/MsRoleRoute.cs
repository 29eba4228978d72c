/*
 * Join row that grants one role access to one route.
 */
namespace CALNELIA.AppMs.Entity;

public class MsRoleRoute : BaseEntity
{
    public long RoleId { get; set; }
    public long RouteId { get; set; }
}
