/*
 * Static helpers over log4net. Each call looks up a logger by name and writes only when that level
 * is enabled. OPStart, OpEnd and OpCMD find their caller through StackTrace frame 1 and log its
 * class and method name. OpCMD also adds the client IP and session account values, so it needs a
 * live HttpContext with a session. The assembly attribute makes log4net configure itself from the
 * application's config file.
 */
using System.Data.Common;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Web;
using log4net;

[assembly: log4net.Config.XmlConfigurator]

namespace RENRELOR.Base
{
    public class LogOp
    {
        internal const string LoggerName = "RENRELOR.Base";

        #region  公共方法

        /// <summary>
        /// Lists each parameter with its declared default; for a parameter with no default,
        /// DefaultValue is DBNull.Value and prints as empty. For example, (a, b = 5) gives ` a=""
        /// b="5" `.
        /// </summary>
        public static string GetParameter(System.Reflection.ParameterInfo[] paras)
        {
            string pstring = "";
            for (int i = 0; i < paras.Length; i++)
            {
                pstring = pstring + " " + paras[i].Name + "=\"" + paras[i].DefaultValue + "\" ";
            }
            return pstring;
        }

        #region  按序号记录日志
        public static void OPStart(string logOPN, string Mdes, params object[] args)
        {
            ILog log = log4net.LogManager.GetLogger(logOPN);
            if (log.IsDebugEnabled)      //确认日志级别
            {

                // Frame 1 is the method that called OPStart. If the caller is a constructor, the
                // frame holds a ConstructorInfo and this cast throws InvalidCastException.
                MethodInfo method = (MethodInfo)new StackTrace().GetFrame(1).GetMethod();
                StringBuilder stb = new StringBuilder();
                // An empty description is left out of the message completely.
                Mdes = Mdes == "" ? "" : "方法描述:" + Mdes + "!";
                stb.AppendFormat("Hello Begin....类：{0}   方法:{1} {2}", method.ReflectedType.FullName, method.Name, Mdes);

                ParameterInfo[] paras = method.GetParameters();
                if (paras.Length > 0) stb.Append("  参数列表:");
                for (int i = 0; i < paras.Length; i++)
                {
                    // args are matched to the caller's parameters by position. Fewer args than
                    // parameters throws IndexOutOfRangeException, and extra args are ignored.
                    stb.AppendFormat("[{0}={1}]", paras[i].Name, args[i]);
                }

                log.Debug(stb.ToString());
            }
            log = null;

        }

        #endregion

        #region  按方法名称记录日志
        public static void OpEnd(string logOPN, string Mdes)
        {
            ILog log = log4net.LogManager.GetLogger(logOPN);
            if (log.IsDebugEnabled)      //确认日志级别
            {

                // As in OPStart, the caller must be an ordinary method for this cast to work.
                MethodInfo method = (MethodInfo)new StackTrace().GetFrame(1).GetMethod();
                StringBuilder stb = new StringBuilder();
                Mdes = Mdes == "" ? "" : "方法描述:" + Mdes + "!";
                stb.AppendFormat("Hello End....类：{0}   方法:{1} {2}", method.ReflectedType.FullName, method.Name, Mdes);
                log.Debug(stb.ToString());
            }
            log = null;

        }
        #endregion

        #region  记录数据访问日志
        public static void OpCMD(string logOPN, DbCommand cmd)
        {
            ILog log = log4net.LogManager.GetLogger(logOPN);
            if (log.IsDebugEnabled)      //确认日志级别
            {

                MethodInfo method = (MethodInfo)new StackTrace().GetFrame(1).GetMethod();

                string Mdes = cmd.CommandText+" 参数列表:" ;

                for (int i = 0; i < cmd.Parameters.Count; i++)
                {
                    // Each parameter is appended as "name:=value]", for example "@id:=5]", with no
                    // separator between parameters.
                    Mdes += cmd.Parameters[i].ParameterName + ":=" + cmd.Parameters[i].Value+"]" ;
                }


                StringBuilder stb = new StringBuilder();
                // Throws NullReferenceException when called outside a web request, because
                // HttpContext.Current is then null.
                stb.AppendFormat("UserIP:{0} Account:{1} DealCenter:{2}", Common.GetClientIP(), HttpContext.Current.Session["FAU"] == null ? "未知" : HttpContext.Current.Session["FAU"] + "-" + HttpContext.Current.Session["FAK"], HttpContext.Current.Session["FMU"] == null ? "未知" : HttpContext.Current.Session["FMU"] + "-" + HttpContext.Current.Session["FMK"]);


                stb.AppendFormat("类：{0}   方法:{1} {2}", method.ReflectedType.FullName, method.Name, Mdes);


                log.Debug(stb.ToString());
            }
            log = null;

        }

      
        #endregion
        #region log4 级别
        //调试记录级别
        public static void Debug(string logOPN, string message)
        {
            // Debug, Error, Fatal, Info and Warn below all work the same way and differ only in
            // the log4net level they check and write.
            ILog log = log4net.LogManager.GetLogger(logOPN);
            if (log.IsDebugEnabled)
            {
                log.Debug(message);
            }
            log = null;
        }

        //错误记录级别
        public static void Error(string logOPN, string msg)
        {
            ILog log = log4net.LogManager.GetLogger(logOPN);
            if (log.IsErrorEnabled)
            {
                log.Error(msg);
            }
            log = null;
        }

        //严重错误记录级别
        public static void Fatal(string logOPN, string msg)
        {
            ILog log = log4net.LogManager.GetLogger(logOPN);
            if (log.IsFatalEnabled)
            {
                log.Fatal(msg);
            }
            log = null;
        }

        //资料记录级别
        public static void Info(string logOPN, string msg)
        {
            ILog log = log4net.LogManager.GetLogger(logOPN);
            if (log.IsInfoEnabled)
            {
                log.Info(msg);
            }
            log = null;
        }

        //提示记录级别
        public static void Warn(string logOPN, string msg)
        {
            ILog log = log4net.LogManager.GetLogger(logOPN);
            if (log.IsWarnEnabled)
            {
                log.Warn(msg);
            }
            log = null;
        }

        #endregion
        #endregion
    }
}
