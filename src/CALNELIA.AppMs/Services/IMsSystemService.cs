/*
 * Reads application config values by key as a string, an int or a reference type, with an option
 * to refresh them.
 */
namespace CALNELIA.AppMs.Services;

public interface IMsSystemService
{
    Task<string> GetMsAppStringConfigByKey(string key, bool refresh = false);
    Task<int> GetMsAppIntConfigByKey(string key, bool refresh = false);
    Task<TValue> GetMsAppConfigByKey<TValue>(string key, bool refresh) where TValue : class;
}
