/*
 * Permission point sent to clients, linked to its menu through MenuId.
 */
namespace CALNELIA.AppMs.Dtos;

public class PermissionPointDTO
{
    public string Id { get; set; }
    public string Key { get; set; }
    public string Name { get; set; }
    public string MenuId { get; set; }
}
