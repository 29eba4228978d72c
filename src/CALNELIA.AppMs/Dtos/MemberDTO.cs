/*
 * Member fields sent to clients, with the id as a string and no password.
 */
namespace CALNELIA.AppMs.Dtos;

public class MemberDTO
{
    public string Id { get; set; }
    public string Account { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string NickName { get; set; }
}
