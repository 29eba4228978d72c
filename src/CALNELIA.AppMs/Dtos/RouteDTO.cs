/*
 * A route as sent out; Id and MenuId are strings, unlike MsRoute's long MenuId.
 */
namespace CALNELIA.AppMs.Dtos;

public class RouteDTO
{
    public string Id { get; set; }
    public string MenuId { get; set; }
    public int Type { get; set; }
    public string Name { get; set; }
    public string Route { get; set; }
}
