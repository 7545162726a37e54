/*
 * Date helpers: weekday tests and numbering, month lengths, Chinese weekday names, and a Chinese
 * date-time label built from them. The static methods work on their own. The two protected
 * instance methods are reachable only from a subclass, and GetChDateFormat combines
 * CHSWeekNameByDay with GetAmPmPeriod.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.Common;

/// <summary>
///时间处理 的摘要说明
/// </summary>
namespace RENRELOR.Base
{
    public class DateOP
    {
        public static bool isWorkDay(DateTime dtChecked)
        {
            // Enum names do not depend on culture, so only Saturday and Sunday return false;
            // holidays are not considered.
            string strDay = dtChecked.DayOfWeek.ToString().Trim().ToLower();


            switch (strDay)
            {
                case "saturday":
                case "sunday":
                    return false;


            }

            return true;
        }

        //判断某一天是星期几
        public static int WeekDay(DateTime dt)
        {
            // Gives the same numbers as the DayOfWeek values, from Sunday 0 through Saturday 6.
            switch (dt.DayOfWeek)
            {
                case DayOfWeek.Sunday: return 0;
                case DayOfWeek.Monday: return 1;
                case DayOfWeek.Tuesday: return 2;
                case DayOfWeek.Wednesday: return 3;
                case DayOfWeek.Thursday: return 4;
                case DayOfWeek.Friday: return 5;
                case DayOfWeek.Saturday: return 6;
            }

            return 0;

        }

        public static int DaysInMonth(int Month, int Year)
        {

            int[] noLeapMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };//平年
            int[] leapMonth = { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };//闰年
            // Gregorian rule: 2000 is divisible by 400 and is a leap year, while 1900 is divisible
            // by 100 but not by 400 and is not. Month must be 1 to 12, or the array index throws.
            bool isLeapYear = (Year % 4 == 0);
            if (isLeapYear)
            {
                isLeapYear = (Year % 100 != 0 || Year % 400 == 0);
            }
            if (!isLeapYear) return noLeapMonth[Month - 1];//平年取平年该月的天数
            return leapMonth[Month - 1];//闰年取闰年该月的天数

        }

        /// <summary>
        /// 得到星期几的中文名字
        /// </summary>
        /// <param name="dayWeek"></param>
        /// <returns></returns>
        public static string CHSWeekNameByDay(string dayWeek)
        {
            // Matching ignores case, so "Monday" and "MONDAY" both work; any other text returns an
            // empty string.
            switch (dayWeek.ToUpper())
            {
                case "SUNDAY": return "星期天";
                case "MONDAY": return "星期一";
                case "TUESDAY": return "星期二";
                case "WEDNESDAY": return "星期三";
                case "THURSDAY": return "星期四";
                case "FRIDAY": return "星期五";
                case "SATURDAY": return "星期六";

            }

            return "";

        }

        protected string GetChDateFormat(DateTime dt)
        {
 
            String strDtLong = dt.ToString("yyyy-MM-dd");
            string strWeek = CHSWeekNameByDay(dt.DayOfWeek.ToString());

            String strAPM = GetAmPmPeriod(dt);
            // Hours are not padded but minutes are, so nine hours and five minutes gives "9:05".
            String strTm = dt.Hour + ":" + dt.Minute.ToString().PadLeft(2,'0');
            string sWeb = (strDtLong + " " + strWeek + " " + strAPM + " " + strTm).TrimStart(' ');
            return sWeb ;
        }

        protected string GetAmPmPeriod(DateTime tmCur)
        {
            // Hours 0 to 7 and 19 to 23 fall in the first branch, 8 to 11 in the second, and 12 to
            // 18 in the last.
            if (tmCur.Hour < 8 || tmCur.Hour > 18)
            {
                return "晚上";
            }
            else if (tmCur.Hour >= 8 && tmCur.Hour < 12)
            {

                return "上午";
            }
            else
            {
                return "下午";
            }
        }


    }
}
