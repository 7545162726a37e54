/*
 * Binds one page of rows from a table to a GridView and keeps a Wuqi AspNetPager in step with it.
 * The pager's PageSize and CurrentPageIndex go to the DataPager base when the object is built.
 * Each BindGridView call then queries through the base, rebinds the grid, and writes the total
 * count and a summary text back to the pager. The two BindGridView overloads run the same steps
 * and differ only in the grid type they accept. InitPaper is static and only sets the pager's
 * appearance, so it needs no instance.
 */
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using RENRELOR.Base.Paper;

namespace RENRELOR.Base
{
    /// <summary>
    /// 配合AspNetPager分页控件分页功能
    /// </summary>
    public class AspNetPager:DataPager
    {


        #region "私有字段"

            /// <summary>
            /// The pager given to the constructor; it supplies the page size and index, and
            /// receives the record count and summary text.
            /// </summary>
            Wuqi.Webdiyer.AspNetPager m_AspNetPager;


        #endregion 私有字段

            public AspNetPager(Wuqi.Webdiyer.AspNetPager ANPager, string TableName, string KeyId, string Fields)
                : base(TableName, KeyId, Fields, ANPager.PageSize, ANPager.CurrentPageIndex)
            {
                m_AspNetPager = ANPager;
            }


        #region "使用ServerControl GridView"
            /// <summary>
            ///   绑定数据到GridView
            /// </summary>
            /// <param name="GV">ServerControl GridView 控件</param>
            /// <param name="strWhere"> SQL 条件语句(不要加 Where字样)</param>
            /// <returns></returns>
            public DataView BindGridView(RENRELOR.ServerControl.GridView GV, string strWhere)
            {
                DataView dataView1 = new DataView();

                //初始化GridView
                GV.Width = System.Web.UI.WebControls.Unit.Parse("100%");
                // Paging is done by the query and the external pager, so the grid's own paging is
                // off and its PageSize only mirrors the pager.
                GV.AllowPaging = false;
                GV.AutoGenerateColumns = false;
                GV.PageSize = m_AspNetPager.PageSize;

                //对查询出来的数据绑定到GridView上
                dataView1 = base.Execute2DataView(strWhere);


                //GridView在排序时如果GV上条数没有成功改变，如从20条改到10条，PageSize改成10条后再次执行查询所取到的条数可能还是20条，然后分页就只分到2页，现在就是刷新到第一页
                if (RecordTotalNum > 0)
                {
                    // Resets to page 1 only when records exist but the requested page came back
                    // empty. With 25 records, index 4 and an empty result, the index becomes 1,
                    // the base query is rebuilt for page 1 and run again.
                    if (m_AspNetPager.CurrentPageIndex > 1)
                    {
                        if (dataView1.Count == 0)
                        {
                            m_AspNetPager.CurrentPageIndex = 1;
                            SetTotalSql(m_AspNetPager.PageSize, 1);
                            dataView1 = base.Execute2DataView(strWhere);
                        }
                    }
                }
                GV.DataSource = dataView1;
                GV.DataBind();
                if (dataView1.Count == 0)
                {
                    // An empty result still binds a single row that shows the no-records message.
                    Common.BindNoRecords(GV, dataView1.Table);
                }
                // RecordCount is set before the summary is built, so the pager's PageCount read
                // there reflects this query; for example, 25 records at 10 per page gives 3 pages.
                m_AspNetPager.RecordCount = base.RecordTotalNum;

                m_AspNetPager.CustomInfoText = "共<font color='red'>" + m_AspNetPager.RecordCount.ToString() + "</font>条记录, 共显示<font color='red'>" + m_AspNetPager.PageSize.ToString() + "</font>条, 共<font color='red'>" + m_AspNetPager.PageCount.ToString() + "</font>页, 当前第<font color='red'>" + m_AspNetPager.CurrentPageIndex.ToString() + "</font>页";

                //返回得到的DataView
                return dataView1;
            }
            #endregion 


        #region "原始的使用Netgrid的Gridview"

            /// <summary>
            ///   绑定数据到GridView
            /// </summary>
            /// <param name="GV">System.Web.UI.WebControls.GridView 控件</param>
            /// <param name="strWhere"> SQL 条件语句(不要加 Where字样)</param>
            /// <returns></returns>
            public DataView BindGridView(System.Web.UI.WebControls.GridView GV, string strWhere)
            {
                DataView dataView1 = new DataView();

                //初始化GridView
                GV.Width = System.Web.UI.WebControls.Unit.Parse("100%");
                GV.AllowPaging = false;
                GV.AutoGenerateColumns = false;
                GV.PageSize = m_AspNetPager.PageSize;

                //对查询出来的数据绑定到GridView上
                dataView1 = base.Execute2DataView(strWhere);


                //GridView在排序时如果GV上条数没有成功改变，如从20条改到10条，PageSize改成10条后再次执行查询所取到的条数可能还是20条，然后分页就只分到2页，现在就是刷新到第一页
                if (RecordTotalNum > 0)
                {
                    // Same reset rule as the other overload: an empty page beyond page 1 while
                    // records exist sends the pager back to page 1 and queries again.
                    if (m_AspNetPager.CurrentPageIndex > 1)
                    {
                        if (dataView1.Count == 0)
                        {
                            m_AspNetPager.CurrentPageIndex = 1;
                            SetTotalSql(m_AspNetPager.PageSize, 1);
                            dataView1 = base.Execute2DataView(strWhere);
                        }
                    }
                }
                GV.DataSource = dataView1;
                GV.DataBind();
                if (dataView1.Count == 0)
                {
                    Common.BindNoRecords(GV, dataView1.Table);
                }
                // The count and summary text are written after any reset, so they describe the
                // page actually shown.
                m_AspNetPager.RecordCount = base.RecordTotalNum;

                m_AspNetPager.CustomInfoText = "共<font color='red'>" + m_AspNetPager.RecordCount.ToString() + "</font>条记录, 共显示<font color='red'>" + m_AspNetPager.PageSize.ToString() + "</font>条, 共<font color='red'>" + m_AspNetPager.PageCount.ToString() + "</font>页, 当前第<font color='red'>" + m_AspNetPager.CurrentPageIndex.ToString() + "</font>页";

                //返回得到的DataView
                return dataView1;
            }
        #endregion


            #region "初始化分页控件"
            /// <summary>
            /// 初始化分页控件
            /// </summary>
            /// <param name="ANPager"></param>
            public static void InitPaper(Wuqi.Webdiyer.AspNetPager ANPager)
            {
                ANPager.NavigationButtonType =  Wuqi.Webdiyer.PagingButtonType.Image;
                ANPager.PagingButtonType =  Wuqi.Webdiyer.PagingButtonType.Image;
                // Image buttons are read from images/pageicon under the path returned by
                // UrlOp.GetApplicationPath.
                ANPager.ImagePath = UrlOp.GetApplicationPath() + "/images/pageicon/";
                ANPager.CpiButtonImageNameExtension = ".jpg";
                ANPager.DisabledButtonImageNameExtension = "_disable";
                ANPager.ButtonImageNameExtension = "_hover";
                ANPager.ShowCustomInfoSection =  Wuqi.Webdiyer.ShowCustomInfoSection.Left;
                ANPager.ShowInputBox =  Wuqi.Webdiyer.ShowInputBox.Auto;
                ANPager.InputBoxClass = "page";
                ANPager.SubmitButtonClass = "goto";
                // AlwaysShow keeps the pager visible even when there is only one page.
                ANPager.AlwaysShow = true;
            }
            #endregion
    }
}
