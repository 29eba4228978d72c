/*
 * Join row that grants one role one permission point definition.
 */
namespace CALNELIA.AppMs.Entity;

public class MsRolePermissionPoint : BaseEntity
{
    public long RoleId { get; set; }
    public long PermissionPointDefId { get; set; }
}
