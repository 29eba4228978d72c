/*
 * Menu row; Pid and RouteId are nullable, so a menu may have no parent or no route.
 */
namespace CALNELIA.AppMs.Entity;

public class MsMenu : BaseEntity
{
    public long? Pid { get; set; }
    public long? RouteId { get; set; }
    public string Name { get; set; }
}
