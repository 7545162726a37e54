/*
 * Runs one SQL text statement, with no parameters and no result, against the database named by
 * Conn.GetConnectionStringName(), creating a new Database for each call.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;

namespace RENRELOR.Base.DB
{
    public  class Common
    {
        //新增。修改，删除数据
        public void ExecuteNonQuery(string strSQL)
        {
            Database database = new DatabaseProviderFactory().Create(Conn.GetConnectionStringName());
        
            DbCommand dc = database.GetSqlStringCommand(strSQL);


            database.ExecuteNonQuery(dc);



        }
    }




}
