/*
 * Static helpers for the rest of the program: database-kept sequence numbers, SQL string escaping
 * and placeholder expansion, GB2312 byte-width measuring and cutting, pinyin initials, path and
 * URL helpers, and DataTable/XML conversion. Each sequence method builds a fresh Database from
 * Conn's connection string name and picks SQL Server or Oracle syntax with Conn.IsSQLServerDB, so
 * one call runs on either engine. GetNextSequenceNum reads the stored maximum without changing it
 * and UpdateSequenceNum writes a new one, while GetAndUp_SequenceNum advances and returns in a
 * single database call. No class holds fields, and the web helpers need a current HttpContext.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Xml;
using System.Net;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace RENRELOR.Base
{
    /// <summary>
    /// Wraps three stored routines in the CreatedFactoryAlg schema, each keyed by a name and a
    /// layer flag; numbers come back as zero-padded strings.
    /// </summary>
    public class SequenceNum
    {
        #region 自身获取唯一数方法
        /// <summary>
        /// 更新并获取下次序列号
        /// </summary>
        public static string GetAndUp_SequenceNum(string SNName, string SNFlag, int MaxLength)
        {
            Database db = new DatabaseProviderFactory().Create(Conn.GetConnectionStringName());
            string sql = "";
            if (Conn.IsSQLServerDB(db))
            {
                // Both branches name the same three parameters added below, so the names in the
                // text must match them.
                sql = "EXEC [CreatedFactoryAlg].[XD_SequenceNum_GetNext] :SNName,:SNFlag,:OUT_SequenceNum output";
            }
            else
            {
                sql = "BEGIN CreatedFactoryAlg.XD_SequenceNum_GetNext(:SNName,:SNFlag,:OUT_SequenceNum); END;";
            }
            DbCommand dbcmd = db.GetSqlStringCommand(sql);
            db.AddInParameter(dbcmd, "SNName", DbType.String, SNName);
            db.AddInParameter(dbcmd, "SNFlag", DbType.String, SNFlag);
            db.AddOutParameter(dbcmd, "OUT_SequenceNum", DbType.Int32, 0);
            db.ExecuteNonQuery(dbcmd);
            // The output value is read only after ExecuteNonQuery has run; e.g. 42 with MaxLength
            // 6 gives "000042", and since PadLeft never cuts, a value with more digits than
            // MaxLength comes back whole.
            int rtnSeqNum = ConvertOp.Convert2Int(db.GetParameterValue(dbcmd, "OUT_SequenceNum"));
            // The command is logged after it has run, so the log reflects the executed call.
            LogOp.OpCMD("GetAndUp_SequenceNum", dbcmd);
            return rtnSeqNum.ToString().PadLeft(MaxLength, '0');
        }
        /// <summary>
        /// 获取下次数据的序列号
        /// </summary>
        public static string GetNextSequenceNum(string SNName, string SNFlag, int MaxLength)
        {
            Database db = new DatabaseProviderFactory().Create(Conn.GetConnectionStringName());
            string sql = "";
            if (Conn.IsSQLServerDB(db))
            {
                sql = "EXEC [CreatedFactoryAlg].[XD_SequenceNum_GetMaxValue] :SNName,:SNFlag,:OUT_MaxValue output";
            }
            else
            {
                // On Oracle the routine is a function selected from DUAL, so its value arrives
                // through ExecuteScalar; the OUT_MaxValue parameter is still added for both
                // engines.
                sql = "SELECT CreatedFactoryAlg.XD_SequenceNum_GetMaxValue(:SNName,:SNFlag) AS MaxValue FROM DUAL";
            }
            DbCommand dbcmd = db.GetSqlStringCommand(sql);
            db.AddInParameter(dbcmd, "SNName", DbType.String, SNName);
            db.AddInParameter(dbcmd, "SNFlag", DbType.String, SNFlag);
            db.AddOutParameter(dbcmd, "OUT_MaxValue", DbType.Int32, 0);
            object MaxValue = db.ExecuteScalar(dbcmd);
            // On SQL Server the procedure fills the output parameter, so the scalar result is
            // replaced by that value before padding.
            if (Conn.IsSQLServerDB(db)) MaxValue = db.GetParameterValue(dbcmd, "OUT_MaxValue");
            return ConvertOp.Convert2Int(MaxValue).ToString().PadLeft(MaxLength, '0');
        }
        /// <summary>
        /// update序列号到数据库
        /// </summary>
        public static void UpdateSequenceNum(string SNName, string SNFlag, string NextSequenceNum)
        {
            // The text must convert to a positive integer, e.g. "00015" gives 15; anything
            // converting below 1 is logged and thrown before any database work.
            int rtnVal = ConvertOp.Convert2Int(NextSequenceNum);
            if (rtnVal < 1)
            {
                string Err = "生成对应序列编号发生错误，编码类型 " + SNName + " , 分层标识 " + SNFlag + ", 传入的顺序号 " + NextSequenceNum + " 错误;";
                LogOp.Error("SequenceNum", Err);
                throw new Exception(Err);
            }
            Database db = new DatabaseProviderFactory().Create(Conn.GetConnectionStringName());
            string sql = "";
            if (Conn.IsSQLServerDB(db))
            {
                sql = "EXEC [CreatedFactoryAlg].[XD_SequenceNum_UpMaxDBValue] :SNName,:SNFlag,:SeqNum";
            }
            else
            {
                sql = "BEGIN CreatedFactoryAlg.XD_SequenceNum_UpMaxDBValue(:SNName,:SNFlag,:SeqNum); END;";
            }
            DbCommand dbcmd = db.GetSqlStringCommand(sql);
            db.AddInParameter(dbcmd, "SNName", DbType.String, SNName);
            db.AddInParameter(dbcmd, "SNFlag", DbType.String, SNFlag);
            db.AddInParameter(dbcmd, "SeqNum", DbType.Int32, rtnVal);
            // Here the command is logged before it runs, unlike GetAndUp_SequenceNum.
            LogOp.OpCMD("updateSequenceNum", dbcmd);
            db.ExecuteNonQuery(dbcmd);
        }
	          #endregion
    }
    /// <summary>
    /// String helpers for SQL text that is built by concatenation.
    /// </summary>
    public class SQLOp
    {
        /// <summary>
        /// 将单引号替换成两个单引号
        /// </summary>
        public static string ReplaceSql(string sql)
        {
            // Null becomes an empty string; otherwise quotes are doubled, every |~| is removed and
            // the ends trimmed, e.g. " O'Neil|~| " becomes "O''Neil".
            if (sql == null)
                return "";
            else
                return sql.Replace("'", "''").Replace("|~|", "").Trim();
        }
        /// <summary>
        ///  将单引号，%替换成对应字符
        /// </summary>
        public static string ReplaceLikeValueSql(string sql)
        {
            // ReplaceSql runs first, then each % gets a backslash in front, e.g. "50%'s" becomes
            // "50\%''s".
            if (sql == null)
                return "";
            else
                return ReplaceSql(sql).Replace("%", "\\%");
        }
        /// <summary>
        /// Zero returns the query unchanged; e.g. 10 gives SELECT * FROM (q) WHERE ROWNUM &lt;= 10,
        /// limiting Oracle to ten rows.
        /// </summary>
        public static string Generate_Top_Select_Oracle(string strSql,int topRows)
        {
            return topRows == 0 ? strSql : "SELECT * FROM (" + strSql + ") WHERE ROWNUM <= " + topRows;
        }
        /// <summary>
        /// 解析替换${Request.QueryString[iPid]},${Session[AgentName]}为对应QueryString和Session的值
        /// </summary>
        public static string ReplaceSQLCode(string str)
        {
            // Matches ${ followed by the shortest run up to the first }, so a placeholder ends at
            // its first closing brace; Singleline lets it span line breaks.
            string strExpression = @"\$\{[\s]*.+?\}";
            Regex reg = new Regex(strExpression, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.Singleline);
            string placeholder = "";
            string expression = "";
            string value = "";
            Evaluator eva = new Evaluator();
            MatchCollection matches = reg.Matches(str);
            foreach (Match m in matches)
            {
                placeholder = m.ToString();
                // Strips the leading ${ and trailing } and trims, leaving e.g.
                // Request.QueryString['iPid'].
                expression = placeholder.Substring(2, placeholder.Length - 3).Trim();
                if (expression.ToLower().StartsWith("request.querystring"))
                {
                    // Drops 21 leading and 2 trailing characters, which fits a key wrapped in one
                    // quote character on each side: Request.QueryString['iPid'] gives iPid.
                    expression = expression.Substring(21);
                    expression = expression.Substring(0, expression.Length - 2);
                    value = HttpContext.Current.Request.QueryString[expression];
                }
                else if (expression.ToLower().StartsWith("session"))
                {
                    // Same cut for sessions: 9 leading and 2 trailing characters, so
                    // Session['AgentName'] gives AgentName.
                    expression = expression.Substring(9);
                    expression = expression.Substring(0, expression.Length - 2);
                    value = HttpContext.Current.Session[expression].ToString();
                }
                else
                    value = "${}";
                // The value passes through ReplaceSql, so quotes from query or session values are
                // doubled; Replace swaps every copy of the placeholder, so repeated placeholders
                // are all filled on the first match.
                str = str.Replace(placeholder, ReplaceSql(value));
            }
            return str;
        }
    }
    /// <summary>
    /// Measures and cuts text by GB2312 byte width and derives pinyin initials.
    /// </summary>
    public class StrOp
    {
        /// <summary>
        /// 求字符串按照中文占两个字节，英文字符数字占一个字节，全角符号占两个字节的长度
        /// </summary>
        public static int GetLength(string str)
        {
            // Each char outside 0x00-0xFF adds one more, e.g. "ab中文" has 4 chars plus 2 for the
            // Chinese ones, giving 6.
            Regex reg = new Regex("[^\x00-\xff]");
            int length = str.Length;
            for (int i = 0; i < str.Length; i++)
            {
                if (reg.IsMatch(str.Substring(i, 1)))
                {
                    length += 1;
                }
            }
            return length;
        }
        /// <summary>
        /// 获取全部中文拼音组成的拼音
        /// </summary>
        public static string GetPYString(string str)
        {
            // Spaces are removed; printable ASCII 33 to 126 is kept as is and every other
            // character goes through GetPYChar, so unmapped characters contribute nothing.
            str = str.Replace(" ", "");
            string tempStr = "";
            foreach (char c in str)
            {
                if ((int)c >= 33 && (int)c <= 126)
                {//字母和符号原样保留
                    tempStr += c.ToString();
                }
                else
                {//累加拼音声母
                    tempStr += GetPYChar(c.ToString());
                }
            }
            return tempStr;
        }
        /// <summary>
        /// 汉字转化为拼音首字母，范围全文中的所有汉字
        /// </summary>
        /// <param name="c">汉字</param>
        /// <returns>指定汉字的拼音声母</returns>
        public static string GetPYChar(string c)
        {
            try
            {
                // Combines the two GB2312 bytes into one number, high byte first, and returns the
                // letter of the first threshold it falls below, so the thresholds must stay
                // ascending; below the first gives empty string and past the last gives A.
                byte[] array = System.Text.Encoding.GetEncoding("gb2312").GetBytes(c);
                int i = array[0] * 256 + array[1];
                if (i < 45217) return "";
                if (i < 45253) return "A";
                if (i < 45761) return "B";
                if (i < 46318) return "C";
                if (i < 46826) return "D";
                if (i < 47010) return "E";
                if (i < 47297) return "F";
                if (i < 47614) return "G";
                if (i < 48119) return "H";
                if (i < 49062) return "J";
                if (i < 49324) return "K";
                if (i < 49896) return "L";
                if (i < 50371) return "M";
                if (i < 50614) return "N";
                if (i < 50622) return "O";
                if (i < 50906) return "P";
                if (i < 51387) return "Q";
                if (i < 51446) return "R";
                if (i < 52218) return "S";
                if (i < 52698) return "T";
                if (i < 52980) return "W";
                if (i < 53689) return "X";
                if (i < 54481) return "Y";
                if (i < 55290) return "Z";
                return "A";
            }
            catch
            {
                // A character encoding to fewer than two bytes makes the array index throw, and
                // this catch turns that, like any other error, into an empty string.
                return "";
            }
        }
        /// <summary>对字符串进行截取补全</summary>
        public static string GetFixedLength(string str, int length)
        {
            // Zero returns the string untouched; otherwise chars are kept while the running GB2312
            // byte total stays within length, e.g. "ab中文" with 3 gives "ab" because 中 raises the
            // total to 4.
            if (length == 0) return str;
            char[] Chars = str.ToCharArray();
            StringBuilder StrBuilder = new StringBuilder();
            Encoding GBEncoding = Encoding.GetEncoding("gb2312");
            int Bytes = 0;
            for (int i = 0; i < Chars.Length; i++)
            {
                // The total only grows, so once one character is dropped every later one is
                // dropped too.
                Bytes += GBEncoding.GetByteCount(Chars, i, 1);
                if (Bytes <= length)
                    StrBuilder.Append(Chars[i]);
            }
            return StrBuilder.ToString();
        }
        /// <summary>
        /// 获取固定长度字串，超出长度时增加...说明
        /// </summary>
        public static string getFixedLengthTitle(string strTitle, int Length)
        {
            string NewStrTitle = GetFixedLength(strTitle, Length);
            // Ellipsis is added only when characters were cut, judged by comparing character
            // counts; e.g. "ab中文" with 3 gives "ab...".
            if (strTitle.Length > NewStrTitle.Length)
                return NewStrTitle + "...";
            else
                return NewStrTitle;
        }
        /// <summary>
        /// 获取文件名
        /// </summary>
        public static string GetFileName(string Path)
        {
            string FileName = "";
            string[] strs;
            // Splits on backslash whenever one is present, else on forward slash, and returns the
            // last piece; "C:\a/b.txt" gives "a/b.txt", a trailing separator gives empty string,
            // and no separator returns the whole string.
            if (Path.Contains("\\"))
            {
                strs = Path.Split('\\');
                FileName = strs[strs.Length - 1];
            }
            else
            {
                strs = Path.Split('/');
                FileName = strs[strs.Length - 1];
            }
            return FileName;
        }
    }
    public class uGuid
    {
        /// <summary>
        /// 当前时间加 GUID
        /// </summary>
        public static string NewGuid()
        {
            // Local date as 8 digits followed by the 36-character hyphenated GUID, 44 characters
            // in all.
            return System.DateTime.Now.ToString("yyyyMMdd") + System.Guid.NewGuid().ToString();
        }
    }
    public class UrlOp
    {
        /// <summary>
        /// 获取ApplicationPath，结尾带 / 符号
        /// </summary>
        public static string GetApplicationPath()
        {
            string ApplicationPath = HttpContext.Current.Request.ApplicationPath;
            // e.g. /app becomes /app/, while the root / stays as is.
            if (!ApplicationPath.EndsWith("/")) ApplicationPath += "/";
            return ApplicationPath;
        }
        /// <summary>
        ///  获取URL响应流
        /// </summary>
        /// <param name="strUrl">url地址</param>
        public static string GetURLResponse(string strUrl)
        {
            // Defaults to UTF-8 decoding.
            return GetURLResponse(strUrl, Encoding.UTF8);
        }
        /// <summary>
        ///  获取URL响应流
        /// </summary>
        /// <param name="strUrl">url地址</param>
        public static byte[] URL2Byte(string strUrl)
        {
            WebClient WC = new WebClient();
            // Reads the whole body into memory; errors propagate to the caller.
            return WC.DownloadData(strUrl);
        }
        /// <summary>
        ///  获取URL响应流
        /// </summary>
        /// <param name="strUrl">url地址</param>
        public static string GetURLResponse(string strUrl, Encoding enc)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
                // Timeout is in milliseconds, so 15 seconds.
                request.Timeout = 15000;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // A null encoding falls back to UTF-8.
                StreamReader sr = new StreamReader(response.GetResponseStream(), enc ?? Encoding.UTF8);
                string streamStr = sr.ReadToEnd();
                sr.Close();
                response.Close();
                sb.Append(streamStr + "\n");
            }
            catch (WebException exp)
            {
                // Only WebException is caught; its message is returned in place of a body, while
                // other exceptions propagate.
                sb.Append(exp.Message);
            }
            return sb.ToString();
        }
    }
    public class XmlOP
    {
        /// <summary>
        /// 根据传来的表，返回DataTable的XML
        /// </summary>
        /// <param name="dt">要转换的DateTable</param>
        /// <returns>string Xml格式字符串</returns>
        public static string ConvertDataTable2Xml(DataTable dt)
        {
            if (dt != null)
            {
                MemoryStream ms = null;
                XmlTextWriter xmlWriter = null;
                try
                {
                    ms = new System.IO.MemoryStream();
                    // Written as UTF-16 so the bytes can be decoded below with UnicodeEncoding;
                    // both encodings must match.
                    xmlWriter = new XmlTextWriter(ms, Encoding.Unicode);
                    dt.WriteXml(xmlWriter);
                    int count = (int)ms.Length;
                    byte[] temp = new byte[count];
                    // The stream must be rewound before reading, since writing left its position
                    // at the end.
                    ms.Seek(0, SeekOrigin.Begin);
                    ms.Read(temp, 0, count);
                    return new UnicodeEncoding().GetString(temp).Trim();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Writer and stream are closed only when the writer was created.
                    if (xmlWriter != null)
                    {
                        xmlWriter.Close();
                        ms.Close();
                        ms.Dispose();
                    }
                }
            }
            // A null table yields an empty string.
            return "";
        }
        /// <summary>
        /// 根据传来的XML节点，返回对应的DataTable
        /// </summary>
        /// <param name="sourceXmlNode">要转换的XML节点</param>
        /// <returns>DataTable</returns>
        public static DataTable CreatDataTableFromXmlNode(XmlNode sourceXmlNode)
        {
            // OuterXml includes the node's own element, so it becomes a child of the wrapping
            // root.
            return CreatDataTableFromXmlString(sourceXmlNode.OuterXml);
        }
        /// <summary>
        /// 根据传来的XML字符串，返回对应的DataTable
        /// </summary>
        /// <param name="sourceXmlString">要转换的XML字符串</param>
        /// <returns>DataTable</returns>
        public static DataTable CreatDataTableFromXmlString(string sourceXmlString)
        {
            DataTable dt = new DataTable();
            // Wraps the input in one root element so several sibling elements form a single
            // document; only the first inferred table is returned, or an empty DataTable when none
            // is found.
            StringReader sr = new StringReader("<XML>" + sourceXmlString + "</XML>");
            XmlTextReader XTR = new XmlTextReader(sr);
            // With no resolver the reader does not fetch external resources such as DTDs or
            // entities.
            XTR.XmlResolver = null;
            DataSet ds = new DataSet();
            ds.ReadXml(XTR, XmlReadMode.Auto);
            if (ds.Tables.Count > 0)
                dt = ds.Tables[0];
            return dt;
        }
    }
}
