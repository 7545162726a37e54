/*
 * Decides which database provider and connection string the library should use. Two overloads test
 * for SQL Server: one checks the provider factory of an Enterprise Library Database, the other the
 * provider name of a named web.config entry. A fixed key name drives the lookup of the default
 * connection string.
 */
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web.Configuration;
using System.Configuration;

namespace RENRELOR.Base
{
    /// <summary>
    /// Conn 的摘要说明
    /// </summary>
    public class Conn
    {
        /// <summary>
        /// 判断当前数据是否是SQL数据库,存储过程语法不同时应用
        /// </summary>
        /// <param name="db">Database对象</param>
        /// <returns></returns>
        public static bool IsSQLServerDB(Database db)
        {
            // This relies on the factory's ToString returning its full type name, so any other
            // provider factory yields false.
            if (db.DbProviderFactory.ToString() == "System.Data.SqlClient.SqlClientFactory")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 判断当前数据是否是SQL数据库,存储过程语法不同时应用
        /// </summary>
        /// <param name="ConnectionStringName">指定连接字符串</param>
        /// <returns></returns>
        public static bool IsSQLServerDB(string ConnectionStringName)
        {
            // An unknown name makes the indexer return null, so this throws rather than returning
            // false.
            return (WebConfigurationManager.ConnectionStrings[ConnectionStringName].ProviderName == "System.Data.SqlClient");
        }
        /// <summary>
        /// 设置默认SQL连接字符串名称
        /// </summary>
        /// <returns></returns>
        public static string GetConnectionStringName()
        {
            return "reg_ConnectionStringName";
        }
        public static string GetConnectionString()
        {
            // Reads through ConfigurationManager under the fixed key, and a missing entry throws
            // here.
            return ConfigurationManager.ConnectionStrings[GetConnectionStringName()].ConnectionString;
        }
    }
}
