/*
 * Looks up one row of XD_sys_config by sys_cfgname through a parameter and returns its
 * sys_cfgValue as text. SQL Server gets a plain query; any other database gets the same query with
 * an index hint comment. A missing row gives an empty string, and so does a null value, since
 * DBNull converts to an empty string.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Linq;
namespace RENRELOR.Base.DB
{
    public class F_Config
    {

        public static string GetConFigValue(string ConfigName)
        {
            Database database = new DatabaseProviderFactory().Create(Conn.GetConnectionStringName());
            string sql = "";
            if (Conn.IsSQLServerDB(database))
            {
                sql = "select * from XD_sys_config where sys_cfgname=@cfgname";
            }
            else
            {
                sql = @"select /*+INDEX(XD_sys_config idx_msg_formClient)*/* from XD_sys_config where sys_cfgname=@cfgname";

            }


            DbCommand dbCmd = database.GetSqlStringCommand(sql);


            database.AddInParameter(dbCmd, "cfgname", DbType.String, ConfigName);

            DataView dv = database.ExecuteDataSet(dbCmd).Tables[0].DefaultView;

            if (dv.Count > 0)
            {
                return dv[0]["sys_cfgValue"].ToString();

            }
            else
                return "";


        }

    }

}
