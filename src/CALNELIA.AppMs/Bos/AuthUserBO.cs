/*
 * Member data extended with the names of the member's roles.
 */
namespace CALNELIA.AppMs.Bos;

public class AuthUserBO : MemberBO
{
    public List<string> RoleNames { get; set; }
}
