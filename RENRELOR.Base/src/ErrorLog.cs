/*
 * Writes request errors and free text to daily log files under the application's Log folder. The
 * constructor with arguments keeps the exception, session and request. ErrorInfo builds one record
 * of text from them on first use and caches it, and LogErrorToFile() appends that record.
 * LogErrorToFile(string) appends the given text to a separate daily file and needs none of the
 * stored objects. Both writers swallow every exception, so logging never throws to the caller.
 */
using System;
using System.Web;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Management;
namespace RENRELOR.Base
{
    public class ErrorLog
    {
        public ErrorLog(Exception pobjException, System.Web.SessionState.HttpSessionState pobjHTTPSessionState, HttpRequest pobjHTTPRequest)
        {
            objException = pobjException;
            objHTTPSessionState = pobjHTTPSessionState;
            objHTTPRequest = pobjHTTPRequest;
        }

        /// <summary>
        /// Leaves the exception, session and request null, so only LogErrorToFile(string) writes
        /// anything; the other overload fails inside its try and writes no text.
        /// </summary>
        public ErrorLog()
        {
        }
        private string _strErrorInfo;


        /// <summary>
        /// Appended once after each error record so that records stay apart.
        /// </summary>
        private const string strNewLine = "\r\n";

        private Exception objException;
        private System.Web.SessionState.HttpSessionState objHTTPSessionState;
        private HttpRequest objHTTPRequest;


        private string ErrorInfo
        {
            get
            {
                // Built once per instance; later reads reuse the same text, including the
                // timestamp taken on first use.
                if (_strErrorInfo == null) _strErrorInfo = this.GetErrorInfo();
                return _strErrorInfo;
            }
        }



        /// <summary>
        /// 错误写入日志文件
        /// </summary>
        public void LogErrorToFile()
        {
            try
            {
                // Month and day are padded to two digits, so month 3 and day 7 give "0307" after
                // the year; each day's file is appended to.
                string fileName = "Default.aspx-" + System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString().PadLeft(2, '0') + System.DateTime.Now.Day.ToString().PadLeft(2, '0') + ".log";
                string directoryPath = new RENRELOR.Base.Page().AppPath + "/Log/";
                if (!Directory.Exists(HttpContext.Current.Server.MapPath(directoryPath))) Directory.CreateDirectory(HttpContext.Current.Server.MapPath(directoryPath));

                string FilePath = HttpContext.Current.Server.MapPath(directoryPath + "/" + fileName);

                using (StreamWriter objStreamWriter = new StreamWriter(FilePath, true))
                {
                    objStreamWriter.Write(this.ErrorInfo);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 错误写入日志文件
        /// </summary>
        public void LogErrorToFile(string strInfo)
        {
            try
            {
                // Uses an SMS- prefix and a .txt extension, separate from the error file; the text
                // is written as given, with no separator added.
                string fileName = "SMS-" + System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString().PadLeft(2, '0') + System.DateTime.Now.Day.ToString().PadLeft(2, '0') + ".txt";
                string directoryPath = new RENRELOR.Base.Page().AppPath + "/Log/";
                if (!Directory.Exists(HttpContext.Current.Server.MapPath(directoryPath))) Directory.CreateDirectory(HttpContext.Current.Server.MapPath(directoryPath));

                string FilePath = HttpContext.Current.Server.MapPath(directoryPath + "/" + fileName);

                StreamWriter objStreamWriter = new StreamWriter(FilePath, true);
                objStreamWriter.Write(strInfo);
                objStreamWriter.Close();
            }
            catch
            {
            }
        }

        #region 私有方法
        private string GetErrorInfo()
        {
            StringBuilder objStringBuilder = new StringBuilder();
            string strValue;
            Exception objInnerEx;

            objStringBuilder.Append("日志时间 = " + DateTime.Now.ToString() + ";");

            objStringBuilder.Append("SessionID = " + objHTTPSessionState.SessionID + ";");
            objStringBuilder.Append("Request.ServerVariables[\"REMOTE_ADDR\"] = " + objHTTPRequest.ServerVariables["REMOTE_ADDR"]);
            objStringBuilder.Append("Request.ServerVariables[\"LOCAL_ADDR\"] = " + objHTTPRequest.ServerVariables["LOCAL_ADDR"]);
            objStringBuilder.Append("Request.ServerVariables[\"SERVER_NAME\"] = " + objHTTPRequest.ServerVariables["SERVER_NAME"]);
            objStringBuilder.Append("Request.ServerVariables[\"SCRIPT_NAME\"] = " + objHTTPRequest.ServerVariables["SCRIPT_NAME"]);
            objStringBuilder.Append("Request.ServerVariables[\"Query_String\"] = " + objHTTPRequest.ServerVariables["Query_String"]);
            objStringBuilder.Append("Request.ServerVariables[\"LOCAL_ADDR\"] = " + objHTTPRequest.ServerVariables["LOCAL_ADDR"]);
            objStringBuilder.Append("Request.RawUrl = " + objHTTPRequest.RawUrl + ",UrlReferrer = " + objHTTPRequest.UrlReferrer);

            // FormAllInfo ends every entry with ';', and the last one is cut off here; an empty
            // form gives "" and the NULL text. For fields a=1 and b=2, the text "a=1;b=2;" becomes
            // "a=1;b=2".
            strValue = FormAllInfo(objHTTPRequest.Form.AllKeys);
            if (strValue.Length > 1)
            {
                objStringBuilder.Append("Request.Form collection =");
                objStringBuilder.Append(strValue.Substring(0, strValue.Length - 1));
            }
            else
            {
                objStringBuilder.Append("Request.Form collection = NULL");
            }

            // The loop starts at InnerException, so only inner exceptions are listed, from
            // outermost to innermost, and an exception with no inner one adds no Err entries.
            // Semicolons and quotes are stripped from the source, stack trace and target site so
            // they don't mix with the ';' separators. The entry labelled HelpContext holds the
            // stack trace, and HelpFile holds the target site.
            for (objInnerEx = objException.InnerException; objInnerEx != null; objInnerEx = objInnerEx.InnerException)
            {
                objStringBuilder.Append("Err.Message = " + objInnerEx.ToString() + ";");
                objStringBuilder.Append("Err.Source = " + (objInnerEx.Source ?? "").Replace(";", "").Replace("'", "") + ";");
                objStringBuilder.Append("Err.HelpContext = " + (objInnerEx.StackTrace ?? "").Replace(";", "").Replace("'", "") + ";");
                objStringBuilder.Append("Err.HelpFile = " + Convert.ToString(objInnerEx.TargetSite).Replace(";", "").Replace("'", "") + ";");
            }

            objStringBuilder.Append(strNewLine);

            return objStringBuilder.ToString();
        }

        private string FormAllInfo(string[] objStrAllKeys)
        {
            StringBuilder objStringBuilder = new StringBuilder();
            string strCurKey;
            for (int i = 0; i < objStrAllKeys.Length; i++)
            {
                strCurKey = objStrAllKeys[i];
                string strCurValue = objHTTPRequest.Form[strCurKey];
                // Values of fields whose names contain "password" or "pwd" in any case are logged
                // as ***, and a null key is written as an empty name.
                if (strCurKey != null && (strCurKey.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0 || strCurKey.IndexOf("pwd", StringComparison.OrdinalIgnoreCase) >= 0))
                    strCurValue = "***";
                objStringBuilder.Append(strCurKey + "=" + (strCurValue ?? "").Replace(";", "") + ";");
            }
            return objStringBuilder.ToString();
        }
        #endregion
    }


}
