/*
 * Static helpers for WebForms pages: they map a data row onto a typed object by property name,
 * append text to log files, show a no-records row in an empty GridView, hash a string to lowercase
 * MD5 hex, and read the client address from request variables. The methods share no state.
 * WriteLog and GetClientIP read HttpContext.Current, and WriteLog also uses the application path
 * from Page when no folder is given.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Web.SessionState;
using System.IO;
using RENRELOR.ServerControl;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RENRELOR.Base
{
    public class Common
    {
        /// <summary>
        /// Fills a new Entity from a row by matching each public property name to a column of the
        /// same name, so every property needs such a column. DBNull values leave the property at
        /// its default. DateTime and Int32 properties go through Convert, and other values are
        /// assigned as they are, so their column type must fit the property type.
        /// </summary>
        public static Entity ConvertEntity<Entity>(System.Data.DataRowView drv)
        {
            try
            {
                System.Reflection.PropertyInfo[] propertys = typeof(Entity).GetProperties();//通过反射获取实体类型的列
                Entity entity = Activator.CreateInstance<Entity>();//创建实体对象
                foreach (System.Reflection.PropertyInfo property in propertys)//循环实体类
                {
                    string name = property.Name;
                    Object val = drv[name];
                    if (!Convert.IsDBNull(val))
                    {
                        if (property.PropertyType == Type.GetType("System.DateTime"))
                        {
                            property.SetValue(entity, Convert.ToDateTime(val), null);
                        }
                        else if (property.PropertyType == Type.GetType("System.Int32"))
                        {
                            int i = Convert.ToInt32(val);
                            property.SetValue(entity, i, null);
                        }
                        else if (property.PropertyType == Type.GetType("System.Byte[]"))//转换二进制数组类型(图片内容)
                        {
                            byte[] by = (byte[])val;
                            property.SetValue(entity, by, null);
                        }
                        else
                        {
                            property.SetValue(entity, val, null);
                        }
                    }
                }
                return entity;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 写日志信息
        /// </summary>
        /// <param name="Path">文件夹路径</param>
        /// <param name="LogFileName">文件名</param>
        /// <param name="strContent">日志内容</param>
        public static void WriteLog(string Path, string LogFileName, string strContent)
        {
            string strPath = "";
            // An empty Path means the site's Plugin/logs folder, which is created on demand; a
            // Path that is given must already exist. A null Path or LogFileName is not treated as
            // empty.
            if (Path != "")
                strPath = Path;
            else
            {
                strPath = HttpContext.Current.Server.MapPath(new Page().AppPath + "/" + SystemPath.Plugins + "/logs");
                if (!Directory.Exists(strPath)) //判断是否已存在文件夹 
                    Directory.CreateDirectory(strPath);          //建立文件夹 
            }
            string strLogFileName = "";
            // Without a file name, each call writes to a new file named by a fresh GUID, so lines
            // from separate calls never share a file.
            if (LogFileName != "")
                strLogFileName = LogFileName;
            else
                strLogFileName = Guid.NewGuid().ToString() + ".txt";

            // OpenOrCreate plus the seek to the end appends to an existing file instead of
            // overwriting its start.
            FileStream fs = new FileStream(System.IO.Path.Combine(strPath, strLogFileName), FileMode.OpenOrCreate, FileAccess.Write);
            StreamWriter streamWriter = new StreamWriter(fs);
            streamWriter.BaseStream.Seek(0, SeekOrigin.End);
            streamWriter.WriteLine(strContent);    //写站点信息 
            streamWriter.Flush();
            streamWriter.Close();
            fs.Close();                 //关闭打开的文件 
        }

        /// <summary>
        ///  当GridView无任何记录时，显示一行空记录提示。
        ///  GridView DataKeyNames属性无任何键时应用。
        /// </summary>
        /// <param name="gridView">GridView对象</param>
        /// <param name="dt">DataTable对象</param>
        public static void BindNoRecords(RENRELOR.ServerControl.GridView gridView, System.Data.DataTable dt)
        {
            // A blank row is added to the caller's table so the grid renders one row. Its cells
            // are then replaced by one cell spanning all columns; for example, five cells become
            // one cell with ColumnSpan 5 holding the message.
            dt.Rows.Add(dt.NewRow());
            gridView.DataSource = dt;
            gridView.DataBind();
            int columncount = gridView.Rows[0].Cells.Count;
            gridView.Rows[0].Cells.Clear();
            gridView.Rows[0].Cells.Add(new System.Web.UI.WebControls.TableCell());
            gridView.Rows[0].Cells[0].ColumnSpan = columncount;
            gridView.Rows[0].Cells[0].Text = "<center><font color='red'> 暂无记录! </font></center>";
            // RowStyle alignment applies to every data row of the grid, not just the message row.
            gridView.RowStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
        }

        /// <summary>
        ///  当GridView无任何记录时，显示一行空记录提示。
        ///  修正GridView DataKeyNames属性无任何键与有键时的问题。
        /// </summary>
        /// <param name="gridView">GridView对象</param>
        /// <param name="dt">DataTable对象</param>
        public static void BindNoRecords(System.Web.UI.WebControls.GridView gridView, System.Data.DataTable dt)
        {
            // Same steps as the overload above, for the standard WebForms GridView.
            dt.Rows.Add(dt.NewRow());
            gridView.DataSource = dt;
            gridView.DataBind();
            int columncount = gridView.Rows[0].Cells.Count;
            gridView.Rows[0].Cells.Clear();
            gridView.Rows[0].Cells.Add(new System.Web.UI.WebControls.TableCell());
            gridView.Rows[0].Cells[0].ColumnSpan = columncount;
            gridView.Rows[0].Cells[0].Text = "<center><font color='red'> 暂无记录! </font></center>";
            gridView.RowStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
        }

        public static string DesEncrypt(string pToEncrypt)
        {
            // Hashes with a new MD5 instance on each call; the result is the same 32-character hex
            // string that GetMd5Hash returns.
            return GetMd5Hash(MD5.Create(), pToEncrypt);
        }

        public static string GetMd5Hash(MD5 md5Hash, string input)
        {
            // The input is hashed as UTF-8 bytes, and each of the 16 hash bytes becomes two
            // lowercase hex digits, giving 32 characters.
            byte[] bs = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bs.Length; i++)
            {
                sb.Append(bs[i].ToString("x2"));

            }
            return sb.ToString();
        }

        /// <summary>
        /// 取得用户IP
        /// </summary>
        /// <returns></returns>
        public static string GetClientIP()
        {
            string userIP = "";
            try
            {
                // When X-Forwarded-For is present, its whole value is returned, so it can hold
                // more than one address; otherwise REMOTE_ADDR is used. Any exception, such as a
                // missing HttpContext, yields an empty string.
                if (System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"] != null)
                    userIP = System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"].ToString();
                else
                    userIP = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();
            }
            catch { }
            return userIP;
        }
    }
}
