/*
 * One stored route, tied to a menu by MenuId, with a type, name and route string.
 */
namespace CALNELIA.AppMs.Entity;

public class MsRoute : BaseEntity
{
    public long MenuId { get; set; }
    public int Type { get; set; }
    public string Name { get; set; }
    public string Route { get; set; }
}
