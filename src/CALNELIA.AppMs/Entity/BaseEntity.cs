/*
 * Columns shared by every entity; new instances start with Valid set to 1 and IsDelete set to 0.
 */
namespace CALNELIA.AppMs.Entity;

/// <summary>
/// 实体公共字段
/// </summary>
public class BaseEntity
{
    public long Id { get; set; }
    public int Valid { get; set; } = 1;
    public int IsDelete { get; set; }
    public long? Creator { get; set; }
    public long? Modifier { get; set; }
}
