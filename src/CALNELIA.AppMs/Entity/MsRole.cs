/*
 * One stored role, with a name and a description.
 */
namespace CALNELIA.AppMs.Entity;

public class MsRole : BaseEntity
{
    public string Name { get; set; }
    public string Desc { get; set; }
}
