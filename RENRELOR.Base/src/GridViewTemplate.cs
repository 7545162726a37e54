/*
 * Supplies the cell content for a GridView template column. Header rows get a Literal holding the
 * column name, data rows get a Literal holding jsText, and other row types get nothing. jsText is
 * read each time InstantiateIn runs, so its value at that moment is what every data row shows.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace RENRELOR.Base
{
    public class GridViewTemplate : ITemplate
    {
        /// <summary>
        /// Text put into each data row's Literal; it starts empty, so data cells stay blank until
        /// it is set.
        /// </summary>
        public string jsText;
        private DataControlRowType templateType;
        private string colName;
        private string ControlID;

        public GridViewTemplate(DataControlRowType type, string colname)
        {
            jsText = "";
            templateType = type;
            colName = colname;
        }

        public GridViewTemplate(DataControlRowType type, string controlID, string colname)
        {
            jsText = "";
            templateType = type;
            ControlID = controlID;
            colName = colname;
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {


            switch (templateType)
            {
                case DataControlRowType.Header:
                    Literal lc = new Literal();
                    lc.Text = colName;
                    container.Controls.Add(lc);
                    break;
                case DataControlRowType.DataRow:
                    Literal lc1 = new Literal();
                    // Every data row gets the same jsText; nothing here varies it per row.
                    lc1.Text = jsText;
                    container.Controls.Add(lc1);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Within this class, the name EventHandler refers to this nested delegate rather than
        /// System.EventHandler.
        /// </summary>
        public delegate void EventHandler(object sender, EventArgs e);

    }

}
