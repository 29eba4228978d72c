/*
 * Inserts operation log rows as MsOperateLog records through SqlSugar, with the injected client
 * serving as the context of the inherited simple repository.
 */
using CALNELIA.AppMs.Entity;
using Mapster;
using SqlSugar;


namespace CALNELIA.AppMs.Services
{
    public class OperateLogServiceImpl :SimpleClient<MsOperateLog>,IOperateLogService
    {

        public   OperateLogServiceImpl(ISqlSugarClient db)
        {
            // AsInsertable on the base repository works through Context, so it must be set before
            // WriteLog runs.
            this.Context = db;
        }

        public void WriteLog(string desc, string content,string id)
        {
          // A non-numeric id makes long.Parse throw, while a null id leaves Creator and Modifier
          // empty; the generated snowflake id is discarded.
          this.AsInsertable(new MsOperateLog()
          {
              Content = content,
              Desc = desc,
              Creator = id != null ? long.Parse(id) : null,
              Modifier = id != null ? long.Parse(id) : null
          }).ExecuteReturnSnowflakeId();
        }
    }
}
