/*
 * Serves as a base class for the application's Web Forms pages. It exposes the logged-in user's
 * details read from session state, and it adds shared CSS and jQuery to the page header during
 * Init. During Load it runs the login-redirect check and disables caching. It also provides
 * helpers that register alert or script blocks for full and partial postbacks, lenient string
 * conversions with fixed fallbacks, and resetting of named form fields.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using RENRELOR.ServerControl;
using System.Configuration;
using System.Web.UI.WebControls;

namespace RENRELOR.Base
{
	/// <summary>
	/// 页面基类
	/// </summary>
	public class Page : System.Web.UI.Page
	{
        /// <summary>
        /// A missing session key yields an empty string rather than null, so the s_ properties
        /// below never return null.
        /// </summary>
        private string GetSession(string K) { return HttpContext.Current.Session[K] == null ? "" : Convert.ToString(HttpContext.Current.Session[K]); }
        public bool UseEmployee { get { return ConfigurationManager.AppSettings["UseEmployee"] == "1"; } }
        public string s_UGuid { get { return GetSession("UGuid"); } }
        public string s_LoginName { get { return GetSession("LoginName"); } }
        public string s_DGuid { get { return GetSession("DGuid"); } }
        public string s_DName { get { return GetSession("DName"); } }
        public string s_UName { get { return GetSession("s_UName"); } }
        /// <summary>
        /// The "uGroups" session value holds group ids and group names joined by '★'; this takes
        /// the part before the first '★'.
        /// </summary>
        public string s_uGroups { get { return GetSession("uGroups").Split('★')[0]; } }
        /// <summary>
        /// When the value has no '★', indexing [1] throws and the catch returns an empty string.
        /// </summary>
        public string s_uGroupNames { get { try { return GetSession("uGroups").Split('★')[1]; } catch { return ""; } } }

        /// <summary>
        /// 返回用户的权限组是否包含某个组名
        /// </summary>
        /// <param name="GName"></param>
        /// <returns></returns>
        public bool CheckHasGroupName(string GName)
        {
            // Wrapping both sides in '★' forces whole-name matches: with names "A★AB", GName "A"
            // matches "★A★", but "B" does not match inside "AB".
            string NewInfo = "★" + s_uGroupNames + "★";
            return NewInfo.Contains("★" + GName + "★");
        }
        public string s_LeadUGuid { get { return GetSession("s_LeadUGuid"); } }
        public string s_DCode { get { return GetSession("s_DCode"); } }
        public string s_Mobile { get { return GetSession("s_Mobile"); } }
        public string s_ParentDGuid { get { return GetSession("ParentDGuid"); } }

        /// <summary>
        /// 获取管理员状态值
        /// </summary>
        public bool isAdmin
        {
            get {
                // A missing "isu0" entry counts as not an administrator.
                if (HttpContext.Current.Session["isu0"] != null)
                    return Convert.ToBoolean(HttpContext.Current.Session["isu0"]);
                else
                    return false;              
            }
        }
        public string AppPath { get { return UrlOp.GetApplicationPath(); } }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
        }

        protected override void OnPreInit(EventArgs e)
        {
            Theme = "default";
            base.OnPreInit(e);
        }

        protected override void OnInit(EventArgs e)
        {
            // When AppIni.AllowSessionBKTest2 is set, the method returns here and nothing below
            // runs.
            if (AppIni.AllowSessionBKTest2) return;
            string links = "";
            links = links + "<link href=\"" + AppPath+"/RENRELOR.ServerControl/Images/CssRes/XDCSS.css\" rel=\"stylesheet\" type=\"text/css\" />";
            links = links + "<link href=\"" + AppPath+"/Plugin/base.css\" rel=\"stylesheet\" type=\"text/css\" />";
            links = links + "<link href=\"" + AppPath+"/Plugin/main_form.css\" rel=\"stylesheet\" type=\"text/css\" />";
            links = links + "<script type=\"text/javascript\" src=\"" + AppPath+"/Plugin/jquery.min.js\" ></script>";
            Literal literal = new Literal();
            literal.ID = Guid.NewGuid().ToString();
            literal.Text = links;
            // Inserting at index 1 places the links after the header's first existing control; an
            // empty header gets them at index 0.
            if (Header.Controls.Count > 0) Header.Controls.AddAt(1, literal); else Header.Controls.AddAt(0, literal);
            base.OnInit(e);

        }

        /// <summary>
        /// The redirect check runs before base.OnLoad, so it happens ahead of the page's own Load
        /// handlers.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            //检查跳转到登录页
            Register.ChechRedirectRegisterPage();

            base.OnLoad(e);
            Response.AddHeader("Cache-Control", "no-cache");
        }


        public bool CheckPageRight(string strPageUrl)
        {
            return true;
        }


        /// <summary>
        /// 转换数字
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
        public static Int32 ConvertToInt32(string Info)
        {
            try
            {
                return Convert.ToInt32(Info);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// 转换数值
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
        public static decimal ConvertToDecimal(string Info)
        {
            try
            {
                return Convert.ToDecimal(Info);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// 转换成日期类型
        /// </summary>
        /// <param name="Info"></param>
        public static DateTime ConvertToDateTime(string Info)
        {
            // Unparseable input falls back to the current time rather than failing.
            try
            {
                return Convert.ToDateTime(Info);
            }
            catch
            {
                return DateTime.Now;
            }
        }

        public void Alert(string message)
        {
            // JavaScriptStringEncode escapes quotes and control characters, so the message can't
            // end the single-quoted string literal.
            WriteScript("alert('" + HttpUtility.JavaScriptStringEncode(message) + "');");
        }
        public void WriteScript(string script)
        {
            string strScript = "<script language='JavaScript'>";
            strScript += "<!-- " + script + " //-->";
            strScript += "</script>";
            // A fresh Guid key on each call means repeated calls all register instead of being
            // merged under one key.
            ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), strScript);
        }

        /// <summary>
        /// This overload works during UpdatePanel partial postbacks; the final true makes
        /// ScriptManager add the script tags itself.
        /// </summary>
        public void AlertAjaxJS(UpdatePanel UpdatePanel1, string scriptValue)
        {
            ScriptManager.RegisterStartupScript(
           UpdatePanel1,
           this.GetType(),
           Guid.NewGuid().ToString(),
           "alert('" + HttpUtility.JavaScriptStringEncode(scriptValue) + "');",
           true
        );
        }
        public void AlertAjaxJS(string scriptValue)
        {
            ScriptManager.RegisterStartupScript(
           this,
           this.GetType(),
           Guid.NewGuid().ToString(),
           "alert('" + HttpUtility.JavaScriptStringEncode(scriptValue) + "');",
           true
        );
        }
        /// <summary>
        /// Unlike AlertAjaxJS, scriptValue is emitted as raw JavaScript without encoding.
        /// </summary>
        public void WriteAjaxJS(UpdatePanel UpdatePanel1, string scriptValue)
        {
            ScriptManager.RegisterStartupScript(
           UpdatePanel1,
           this.GetType(),
           Guid.NewGuid().ToString(),
            scriptValue,
           true
        );
        }
        public void WriteAjaxJS(string scriptValue)
        {
            ScriptManager.RegisterStartupScript(
           this,
           this.GetType(),
           Guid.NewGuid().ToString(),
            scriptValue,
           true
        );
        }
        public static void InitAspNetPager(Wuqi.Webdiyer.AspNetPager ANPager)
        {
            // Delegates pager setup to AspNetPager.InitPaper.
            AspNetPager.InitPaper(ANPager);
        }

        /// <summary>
        /// 清空表单的子级
        /// </summary>
        /// <param name="ControlsTable"></param>
        public void FormReset(Control ControlsTable, string[] ControlID)
        {
            if (AppIni.AllowSessionBKTest2) return;
            Control objTemp;
            string controlType;
            foreach (string ControlsID in ControlID)
            {
                objTemp = ControlsTable.FindControl(ControlsID);
                // Matching is by exact runtime type name, so types not listed here, including
                // subclasses of listed ones, are left untouched.
                controlType = objTemp.GetType().ToString();
                switch (controlType)
                {
                    case "RENRELOR.ServerControl.TextBox": ((RENRELOR.ServerControl.TextBox)objTemp).Text = ""; break;
                    case "RENRELOR.ServerControl.InputNumeric": ((RENRELOR.ServerControl.InputNumeric)objTemp).Value = ""; break;
                    case "RENRELOR.ServerControl.InputPercent": ((RENRELOR.ServerControl.InputPercent)objTemp).Value = ""; break;
                    case "RENRELOR.ServerControl.DatePicker": ((RENRELOR.ServerControl.DatePicker)objTemp).Date = ""; break;
                    // The drop-down is reset to its first item, and only when it has any items.
                    case "RENRELOR.ServerControl.DropDownList":System.Web.UI.WebControls.DropDownList ddl= (System.Web.UI.WebControls.DropDownList)objTemp; if (ddl.Items.Count > 0) ddl.SelectedIndex = 0; break;
                    case "RENRELOR.ServerControl.RadioButtonList":ListControl rd= (ListControl)objTemp; for (int I = 0; I < rd.Items.Count; I++) { rd.Items[I].Selected = false; } break;
                    case "RENRELOR.ServerControl.CheckBoxList": ListControl rd2 = (ListControl)objTemp; for (int I = 0; I < rd2.Items.Count; I++) { rd2.Items[I].Selected = false; } break;//全取消选择
                    case "System.Web.UI.WebControls.Label": ((System.Web.UI.WebControls.Label)objTemp).Text = ""; break;
                    case "System.Web.UI.WebControls.HiddenField": ((System.Web.UI.WebControls.HiddenField)objTemp).Value = ""; break;
                    case "RENRELOR.ServerControl.CheckBox": ((RENRELOR.ServerControl.CheckBox)objTemp).Checked = false; break;
                    case "RENRELOR.ServerControl.RadioButton": ((RENRELOR.ServerControl.RadioButton)objTemp).Checked = false; break;
                }
            }
        }

        /// <summary>
        /// 设置标题
        /// </summary>
        public void SetMasterTitle(string ShowInfo)
        {
            // Looks up a control with ID "MasterTitle" on the master page; ShowInfo is written as
            // InnerHtml, so it is rendered as HTML.
            System.Web.UI.HtmlControls.HtmlGenericControl H1 = (HtmlGenericControl)this.Master.FindControl("MasterTitle");
            H1.InnerHtml = ShowInfo;
        }
	}
}
