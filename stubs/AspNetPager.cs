// Stand-in for the Wuqi.Webdiyer.AspNetPager paging control, which no registry serves here.
// Only the members this program calls: it renders the custom info text and the page numbers,
// each a link to the same query with page=N for the page that shows it.
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Wuqi.Webdiyer
{
    public enum PagingButtonType { Text, Image }
    public enum ShowCustomInfoSection { Never, Left, Right }
    public enum ShowInputBox { Never, Auto, Always }

    public class AspNetPager : WebControl
    {
        public AspNetPager()
        {
            PageSize = 10;
            CurrentPageIndex = 1;
        }

        public int PageSize { get; set; }
        public int CurrentPageIndex { get; set; }
        public int RecordCount { get; set; }
        public string CustomInfoText { get; set; }
        public PagingButtonType NavigationButtonType { get; set; }
        public PagingButtonType PagingButtonType { get; set; }
        public string ImagePath { get; set; }
        public string CpiButtonImageNameExtension { get; set; }
        public string DisabledButtonImageNameExtension { get; set; }
        public string ButtonImageNameExtension { get; set; }
        public ShowCustomInfoSection ShowCustomInfoSection { get; set; }
        public ShowInputBox ShowInputBox { get; set; }
        public string InputBoxClass { get; set; }
        public string SubmitButtonClass { get; set; }
        public bool AlwaysShow { get; set; }

        public int PageCount
        {
            get { return PageSize > 0 ? (RecordCount + PageSize - 1) / PageSize : 0; }
        }

        /// <summary>
        /// Writes only the info text and numbered page=N links; the button, image, input-box and
        /// class settings are stored but never read here, while the real control draws navigation
        /// buttons and an input box from them.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (PageCount < 2 && !AlwaysShow)
                return;
            if (ShowCustomInfoSection != ShowCustomInfoSection.Never)
                writer.Write("<span class=\"info\">" + CustomInfoText + "</span> ");
            NameValueCollection query = HttpUtility.ParseQueryString(Page.Request.Url.Query);
            for (int i = 1; i <= PageCount; i++)
            {
                query["page"] = i.ToString();
                if (i == CurrentPageIndex)
                    writer.Write("<b>" + i + "</b> ");
                else
                    writer.Write("<a href=\"?" + HttpUtility.HtmlAttributeEncode(query.ToString()) + "\">" + i + "</a> ");
            }
        }
    }
}
