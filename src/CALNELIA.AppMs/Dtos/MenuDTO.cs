/*
 * Menu node sent to clients, where the parent id and the route id are strings.
 */
namespace CALNELIA.AppMs.Dtos;

public class MenuDTO
{
    public string Id { get; set; }
    public string Pid { get; set; }
    public string RouteId { get; set; }
    public string Name { get; set; }
}
