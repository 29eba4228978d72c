/*
 * A role as sent out, with its Id as a string.
 */
namespace CALNELIA.AppMs.Dtos;

public class RoleDTO
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Desc { get; set; }
}
