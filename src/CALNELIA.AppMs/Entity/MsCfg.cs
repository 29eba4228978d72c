/*
 * One stored configuration entry: a text value under a text key.
 */
namespace CALNELIA.AppMs.Entity;

public class MsCfg : BaseEntity
{
    public string Key { get; set; }
    public string Value { get; set; }
}
