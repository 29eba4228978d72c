/*
 * Data returned after login: the member, plus the member's menus, routes, roles and permission
 * points.
 */
namespace CALNELIA.AppMs.Dtos;

public class LoginMemberDTO
{
    public MemberDTO Member { get; set; }
    public List<MenuDTO> Menus { get; set; }
    public List<RouteDTO> Routes { get; set; }
    public List<RoleDTO> Roles { get; set; }
    public List<PermissionPointDTO> PermissionPoints { get; set; }
}
