using System;
using System.Data;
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

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack) return;
            if (ReBind != null) ReBind(this, e);
            HttpPostedFile file = Page.Request.Files[UniqueID];
            if (file != null && file.FileName != "" && FileUploaded != null)
                FileUploaded(this, new UploaderEventArgs(file));
            string attGuid = Page.Request.Form[UniqueID + "$del"];
            if (!string.IsNullOrEmpty(attGuid) && Delete != null)
                Delete(attGuid, e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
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
                    writer.Write("<tr><td><a href=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(row["VirtualPath"])) + "\">"
                        + HttpUtility.HtmlEncode(Convert.ToString(row["FileName"])) + "</a></td><td>" + Convert.ToString(row["FileSize"])
                        + "</td><td><button type=\"submit\" name=\"" + UniqueID + "$del\" value=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(row["AttGuid"])) + "\">删除</button></td></tr>");
                }
            }
            writer.Write("</table>");
            if (!ReadOnly)
                writer.Write("<input type=\"file\" name=\"" + UniqueID + "\" /><input type=\"submit\" value=\"" + HttpUtility.HtmlAttributeEncode(InsertButtonText ?? "上传")
                    + "\" class=\"" + HttpUtility.HtmlAttributeEncode(InsertButtonCssClass ?? "") + "\" />");
        }
    }
}
