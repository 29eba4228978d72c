/*
 * Reads system configuration values by key, keeping each string in the distributed cache under
 * "MS:SYS:" plus the key and reading the MsCfg table on a miss or when a refresh is requested. The
 * int and JSON readers build on the string reader and fall back to 0 or null when the value is
 * empty or does not parse.
 */
using System.Text;
using Furion;
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;
using CALNELIA.AppCore;
using CALNELIA.AppMs.Entity;
using SqlSugar;


namespace CALNELIA.AppMs.Services
{
    public class MsSystemServiceImpl : SimpleClient<MsCfg>, IMsSystemService
    {

        /// <summary>
        /// 分布式缓存实例
        /// </summary>
        private readonly IDistributedCache DistributedCache;

        public MsSystemServiceImpl(ISqlSugarClient db,IDistributedCache cache)
        {
            this.Context = db;
            DistributedCache = cache;
        }
        
        
        /// <summary>
        /// 缓存过期时间 (秒) 默认2秒
        /// </summary>
        private int MsCfgCacheExpiresIn
        {
            // Read on each access, so a changed setting applies to the next cache write; a
            // missing, zero or negative value falls back to 2 seconds.
            get
            {
                var expiresIn = App.GetConfig<int>("MsAppOptions:MsSystemService:MsCfgCacheExpiresIn", true);
                return expiresIn > 0 ? expiresIn : 2;
            }
        }
        
        
 
        public async Task<string> GetMsAppStringConfigByKey(string key,bool refresh=false)
        {
            var cfgValue = "";
            byte[]? cfgValueByte = await DistributedCache.GetAsync("MS:SYS:"+key);
            // A refresh skips the cached bytes and reloads from the database, replacing the cache
            // entry when the value is not empty.
            if (cfgValueByte == null|| refresh)
            {
                var valueData =  this.AsQueryable()
                    .Where(a=>a.Key == key)
                    .First();
                if (valueData != null)
                {
                    // Empty values are never cached, so every later call for such a key reads the
                    // database again.
                    if (!string.IsNullOrEmpty(valueData.Value))
                    {
                        cfgValue = valueData.Value;
                        var options = new DistributedCacheEntryOptions()
                            .SetSlidingExpiration(TimeSpan.FromSeconds(MsCfgCacheExpiresIn));
                        await DistributedCache.SetAsync("MS:SYS:"+key,Encoding.UTF8.GetBytes(valueData.Value), options);
                    }
                }
                else
                {
                    // An unknown key gets a row with an empty value, so the key appears in the
                    // table for an administrator to fill in; this call still returns "".
                    Context.Insertable<MsCfg>(new MsCfg()
                    {
                        Key = key,
                        Value = ""
                    }).ExecuteReturnSnowflakeId();
                }
            }
            else
            {
                cfgValue = Encoding.UTF8.GetString(cfgValueByte);
            }
            return cfgValue;
        }

        public async Task<int > GetMsAppIntConfigByKey(string key, bool refresh = false)
        {
            var value = await GetMsAppStringConfigByKey(key, refresh);
            var intValue = 0;
            // An empty or non-numeric value yields 0, so callers cannot tell a stored zero from a
            // missing setting.
            if (int.TryParse(value, out var tValue))
            {
                intValue = tValue;
            }
            return intValue;
        }

        public async Task<TValue> GetMsAppConfigByKey<TValue>(string key, bool refresh) where TValue:class
        {
            var value = await GetMsAppStringConfigByKey(key, refresh);
            // Returns null both for an empty value and for text that fails to deserialize into
            // TValue.
            if(!string.IsNullOrEmpty(value))
            {
                try
                {
                    return JsonConvert.DeserializeObject<TValue>(value);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }

        

      
    }
}
