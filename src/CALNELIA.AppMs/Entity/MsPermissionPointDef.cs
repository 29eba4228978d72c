/*
 * Permission point definition, identified by Key and belonging to one menu.
 */
namespace CALNELIA.AppMs.Entity;

public class MsPermissionPointDef : BaseEntity
{
    public string Key { get; set; }
    public string Name { get; set; }
    public long MenuId { get; set; }
}
