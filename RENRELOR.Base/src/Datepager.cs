/*
 * Supplies GridView template columns and lenient value-conversion helpers. CheckboxListField and
 * CheckboxField each build a control in InstantiateIn and hook its DataBinding event. When the
 * grid binds a row, the handler reads the named column from the row's data item and sets the
 * control's selection or checked state, falling back to unchecked when conversion fails. ConvertOp
 * turns database values into int, double, decimal, bool, DateTime or string, returning a fixed
 * default instead of throwing. It also trims strings to a byte budget counted in gb2312.
 */
using System;

using System.Text;
using System.Data.Common;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RENRELOR.Base
{
    /// <summary>
    /// Template for a GridView column that shows a fixed three-item CheckBoxList. Set FieldName and
    /// CheckBoxID before the grid instantiates rows, because the binding handler reads them for
    /// each row.
    /// </summary>
    public class CheckboxListField : ITemplate
    {

        public string FieldName;
        public string CheckBoxText;
        public string CheckBoxID;

        public CheckboxListField()
        {

            FieldName = "";
            CheckBoxText = "";
            CheckBoxID = "";

        }

        /// <summary>
        /// Runs once per row. The items are added here so they exist before DataBinding fires,
        /// since the handler looks each one up by its text.
        /// </summary>
        public void InstantiateIn(Control container)
        {

            CheckBoxList ckBoxList = new CheckBoxList();
            ckBoxList.DataBinding += new EventHandler(BindCheckBoxListColumn);
            ckBoxList.Items.Add(new ListItem("新闻类"));
            ckBoxList.Items.Add(new ListItem("通知类"));
            ckBoxList.Items.Add(new ListItem("常规文章类"));

            container.Controls.Add(ckBoxList);
        }

        /// <summary>
        /// Reads FieldName from the row's data item and selects each item whose label occurs
        /// anywhere in the value as a substring. For example, a value holding two of the labels
        /// separated by a comma selects both of them.
        /// </summary>
        public void BindCheckBoxListColumn(object sender, EventArgs e)
        {
           
            CheckBoxList checkBoxList = (CheckBoxList)sender;
            // The ID is assigned at bind time. Reusing the same ID in every row works because each
            // GridViewRow is its own naming container.
            checkBoxList.ID = CheckBoxID;
            // The cast assumes the template sits inside a GridView row.
            GridViewRow row = (GridViewRow)checkBoxList.NamingContainer;
            // Eval runs before the try, so an exception raised while evaluating FieldName is not
            // handled by the catch below.
            object dataValue = DataBinder.Eval(row.DataItem, FieldName);

            try {
                // Null and DBNull both convert to an empty string, which leaves every item
                // unselected.
                string selected = Convert.ToString(dataValue);
                checkBoxList.Items.FindByText("新闻类").Selected = selected.Contains("新闻类");
                checkBoxList.Items.FindByText("通知类").Selected = selected.Contains("通知类");
                checkBoxList.Items.FindByText("常规文章类").Selected = selected.Contains("常规文章类");
            }catch {
               
                // After any exception inside the try, every item is cleared, including any that
                // were already selected before the failure.
                checkBoxList.Items.FindByText("新闻类").Selected = false;
                checkBoxList.Items.FindByText("通知类").Selected = false;
                checkBoxList.Items.FindByText("常规文章类").Selected = false;
            }
        }

    }

    /// <summary>
    /// Template for a single CheckBox column bound to a boolean-like field. Setting Enabled to
    /// false renders the box disabled in every row.
    /// </summary>
    public class CheckboxField : ITemplate
    {

        public string FieldName;
        public string CheckBoxText;
        public string CheckBoxID;

        public bool Enabled;

        public CheckboxField()
        {

            FieldName = "";
            CheckBoxText = "";
            CheckBoxID = "";
            Enabled = true;
        }

        public void InstantiateIn(Control container)
        {

            CheckBox chkbox = new CheckBox();
            chkbox.DataBinding += new EventHandler(BindCheckBoxColumn);
            chkbox.Text = CheckBoxText;
            chkbox.Enabled = Enabled;
            container.Controls.Add(chkbox);
        }

        /// <summary>
        /// Convert.ToBoolean accepts bools, numbers (nonzero means true) and the strings True and
        /// False. DBNull, other text, or a failing Eval all land in the catch and leave the box
        /// unchecked.
        /// </summary>
        public void BindCheckBoxColumn(object sender, EventArgs e)
        {
            CheckBox chkbox = (CheckBox)sender;
            chkbox.ID = CheckBoxID;
            GridViewRow row = (GridViewRow)chkbox.NamingContainer;
            try {
                object dataValue = DataBinder.Eval(row.DataItem, FieldName);
                chkbox.Checked = Convert.ToBoolean(dataValue);
            }catch {
                chkbox.Checked = false;
            }
        }

    }

   /// <summary>
   /// Lenient converters for values read from data rows. Each one returns a type default rather
   /// than throwing.
   /// </summary>
   public class ConvertOp
   {


       /// <summary>
       /// True for null, for DBNull, or for any object whose ToString is empty, such as an empty
       /// string. The null test comes before ToString, so ToString is never called on null.
       /// </summary>
       public static bool IsNullOrDBNull(object obj)
       {
           return obj is System.DBNull || obj == null || string.IsNullOrEmpty(obj.ToString());
       }

       /// <summary>
       /// 转换为int类型
       /// </summary>
       /// <param name="obj">要转换的对象</param>
       /// <returns></returns>
       public static int Convert2Int(object obj)
       {
           // Empty input and unconvertible input both give 0, so a 0 result cannot tell them
           // apart. A double is rounded to the nearest even integer: 2.5 gives 2 and 3.5 gives 4.
           if (IsNullOrDBNull(obj) == false)
           {
               try
               {
                   return Convert.ToInt32(obj);
               }
               catch
               {
               }
           }
           return 0;
       }

       /// <summary>
       /// 转换为double类型
       /// </summary>
       /// <param name="obj">要转换的对象</param>
       /// <returns></returns>
       public static double Convert2Double(object obj)
       {
           if (IsNullOrDBNull(obj) == false)
           {
               try
               {
                   return Convert.ToDouble(obj);
               }
               catch
               {
               }
           }
           return 0;
       }


       /// <summary>
       /// 转换为decimal类型
       /// </summary>
       /// <param name="obj">要转换的对象</param>
       /// <returns></returns>
       public static decimal Convert2Decimal(object obj)
       {
           if (IsNullOrDBNull(obj) == false)
           {
               try
               {
                   return Convert.ToDecimal(obj);
               }
               catch
               {
               }
           }
           return 0;
       }



       /// <summary>
       /// 转换为bool类型
       /// </summary>
       /// <param name="obj">要转换的对象</param>
       /// <returns></returns>
       public static bool Convert2Boolean(object obj)
       {
           if (IsNullOrDBNull(obj) == false)
           {
               try
               {
                   return Convert.ToBoolean(obj);
               }
               catch
               {
               }
           }
           return false;
       }


       /// <summary>
       /// 转换为time/date类型
       /// </summary>
       /// <param name="obj">要转换的对象</param>
       /// <returns></returns>
       public static DateTime Convert2DateTime(object obj)
       {
           if (IsNullOrDBNull(obj) == false)
           {
               try
               {
                   return Convert.ToDateTime(obj);
               }
               catch
               {
               }
           }
           // Null, empty or unparsable input yields the sentinel parsed from this literal rather
           // than DateTime.MinValue. A missing date can therefore only be recognised by comparing
           // against that value.
           return Convert.ToDateTime("9999-12-31");
       }

       /// <summary>
       /// 转换为string
       /// </summary>
       /// <param name="obj">要转换的对象</param>
       /// <returns></returns>
       public static string Convert2String(object obj)
       {
           // Null and DBNull both come back as an empty string through Convert.ToString, so no
           // IsNullOrDBNull check is needed here.
           try
           {
               return Convert.ToString(obj);
           }
           catch
           {
               return "";
           }
       }

       /// <summary>
       /// Truncates str to at most length bytes as counted in gb2312, and never splits a character.
       /// A length of 0 returns str unchanged.
       /// </summary>
       static public string GetStringLength(string str, int length)
       {
           if (length == 0)
               return str;

           char[] c = str.ToCharArray();

           StringBuilder buf = new StringBuilder();
           System.Text.Encoding gb2312 = System.Text.Encoding.GetEncoding("gb2312");


           int count = 0;
           for (int i = 0; i < c.Length; i++)
           {
               // Each character's own byte count is added to the running total. Example: with
               // length 5, two ASCII letters followed by two 2-byte characters give totals of 1,
               // 2, 4 and 6. The loop stops at the fourth character and returns the first three.
               count += gb2312.GetByteCount(c, i, 1);  //取前i个字符的长度
               if (count > length)
               {
                   break;
               }
               buf.Append(c[i]);
           }

           return buf.ToString();
       }


   }

}
