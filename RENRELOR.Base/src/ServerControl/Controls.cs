/*
 * Thin WebForms control subclasses plus a file list control; the three TextBox subclasses expose
 * Text under another property name. FileUploader renders one row per attachment from a DataView
 * with a delete submit button, and, unless it is read-only, a file input and an upload button. On
 * postback, OnLoad raises ReBind, then checks any posted file against the limits and raises
 * FileUploaded, then raises Delete for a clicked delete button. A refusal reason found in OnLoad
 * is kept in a field and shown when the control renders in the same request.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using CuteWebUI;

namespace RENRELOR.ServerControl
{
    public class GridView : System.Web.UI.WebControls.GridView { }
    public class TextBox : System.Web.UI.WebControls.TextBox { }
    public class DropDownList : System.Web.UI.WebControls.DropDownList { }
    public class RadioButtonList : System.Web.UI.WebControls.RadioButtonList { }
    public class CheckBoxList : System.Web.UI.WebControls.CheckBoxList { }
    public class CheckBox : System.Web.UI.WebControls.CheckBox { }
    public class RadioButton : System.Web.UI.WebControls.RadioButton { }

    public class InputNumeric : System.Web.UI.WebControls.TextBox
    {
        public string Value { get { return Text; } set { Text = value; } }
    }

    public class InputPercent : System.Web.UI.WebControls.TextBox
    {
        public string Value { get { return Text; } set { Text = value; } }
    }

    public class DatePicker : System.Web.UI.WebControls.TextBox
    {
        public string Date { get { return Text; } set { Text = value; } }
    }

    /// <summary>
    /// 附件列表:每行一个删除按钮,非只读时带文件选择和上传按钮
    /// </summary>
    public class FileUploader : System.Web.UI.WebControls.WebControl
    {
        public object DataSource { get; set; }
        public string GroupGuid { get; set; }
        public string GroupType { get; set; }
        public string InsertButtonText { get; set; }
        public string InsertButtonCssClass { get; set; }
        public bool ReadOnly { get; set; }
        public int AllowFileCount { get; set; }
        public string AllowFileLst { get; set; }
        public int AllowFileSize { get; set; }

        public event Action<object, UploaderEventArgs> FileUploaded;
        public event EventHandler Delete;
        public event EventHandler ReBind;

        private string refused;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack) return;
            // ReBind runs first so handlers can reload DataSource before the file-count limit
            // reads it.
            if (ReBind != null) ReBind(this, e);
            HttpPostedFile file = Page.Request.Files[UniqueID];
            if (file != null && file.FileName != "" && FileUploaded != null)
            {
                refused = Refuse(file);
                if (refused == null) FileUploaded(this, new UploaderEventArgs(file));
            }
            string attGuid = Page.Request.Form[UniqueID + "$del"];
            // Delete gets the clicked row's AttGuid string as its sender, not the control.
            if (!string.IsNullOrEmpty(attGuid) && Delete != null)
                Delete(attGuid, e);
        }

        /// <summary>
        /// 超过大小、类型或数量限制时返回原因,否则返回null;0或空表示不限
        /// </summary>
        private string Refuse(HttpPostedFile file)
        {
            // AllowFileSize is in megabytes: 5 allows up to 5 * 1024 * 1024 = 5242880 bytes.
            if (AllowFileSize > 0 && file.ContentLength > AllowFileSize * 1024 * 1024)
                return "文件超过大小限制: " + AllowFileSize + "M";
            string ext = Path.GetExtension(file.FileName);
            // Path.GetExtension keeps the dot, so list entries need it too: ".jpg,.png" accepts
            // a.JPG, but "jpg" accepts nothing.
            if (!string.IsNullOrEmpty(AllowFileLst) && !AllowFileLst.Split(',').Any(t => t.Trim().Equals(ext, StringComparison.OrdinalIgnoreCase)))
                return "文件类型不允许: " + AllowFileLst;
            DataView dv = DataSource as DataView;
            // Only a DataView source is counted; with a limit of 3 and 3 rows, a fourth file is
            // refused.
            if (AllowFileCount > 0 && dv != null && dv.Count >= AllowFileCount)
                return "文件数量超过限制: " + AllowFileCount;
            return null;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The form must post as multipart/form-data for the file input's content to reach
            // Request.Files.
            if (Page.Form != null) Page.Form.Enctype = "multipart/form-data";
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<table>");
            DataView dv = DataSource as DataView;
            if (dv != null)
            {
                foreach (DataRowView row in dv)
                {
                    // Each row needs VirtualPath, FileName, FileSize and AttGuid columns. All
                    // delete buttons share one name, so only the clicked button's value is posted.
                    writer.Write("<tr><td><a href=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(row["VirtualPath"])) + "\">"
                        + HttpUtility.HtmlEncode(Convert.ToString(row["FileName"])) + "</a></td><td>" + Convert.ToString(row["FileSize"])
                        + "</td><td><button type=\"submit\" name=\"" + UniqueID + "$del\" value=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(row["AttGuid"])) + "\">删除</button></td></tr>");
                }
            }
            writer.Write("</table>");
            if (refused != null)
                writer.Write("<p class=\"error\">" + HttpUtility.HtmlEncode(refused) + "</p>");
            if (!ReadOnly)
                writer.Write("<input type=\"file\" name=\"" + UniqueID + "\" /><input type=\"submit\" value=\"" + HttpUtility.HtmlAttributeEncode(InsertButtonText ?? "上传")
                    + "\" class=\"" + HttpUtility.HtmlAttributeEncode(InsertButtonCssClass ?? "") + "\" />");
        }
    }
}
