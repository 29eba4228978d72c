/*
 * One stored operation log row: a short description plus its content.
 */
namespace CALNELIA.AppMs.Entity;

public class MsOperateLog : BaseEntity
{
    public string Desc { get; set; }
    public string Content { get; set; }
}
