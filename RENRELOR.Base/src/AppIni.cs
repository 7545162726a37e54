/*
 * Reads site settings from appSettings and holds one site folder name; AllowSessionBKTest2 is true
 * only when the setting is exactly "1".
 */
using System.Configuration;

namespace RENRELOR.Base
{
    /// <summary>
    /// 站点设置(appSettings)
    /// </summary>
    public class AppIni
    {
        public static bool AllowSessionBKTest2 { get { return ConfigurationManager.AppSettings["AllowSessionBKTest2"] == "1"; } }
    }

    /// <summary>
    /// 站点下的目录
    /// </summary>
    public class SystemPath
    {
        public const string Plugins = "Plugin";
    }
}
