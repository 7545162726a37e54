/*
 * Shows modal Windows Forms message boxes with a fixed caption and icon for each kind of message,
 * and the question variants turn the clicked button into a bool so callers can branch without
 * handling DialogResult.
 */
using System;
using System.Windows.Forms;

namespace Family.Base.Common
{
    public class MessageBoxHelper
    {
        public static void Error(string inStr)
        {
            MessageBox.Show(inStr, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static void Error(string inStr,Exception ex)
        {
            // The exception's Message goes on its own line below the caller's text, so ex must not
            // be null.
            MessageBox.Show(inStr + Environment.NewLine + ex.Message, "异常", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static void Information(string inStr)
        {
            MessageBox.Show(inStr, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static bool Question(string inStr)
        {
            // Yes, No and Cancel are offered, but only Yes yields true, so No and Cancel are
            // treated alike.
            return (MessageBox.Show(inStr, "确认", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) == DialogResult.Yes;
        }

        public static bool QuestionOKCancel(string inStr)
        {
            return (MessageBox.Show(inStr, "确认", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK);
        }

        public static bool QuestionOK(string inStr)
        {
            // Only an OK button is offered, so the result just reports whether the box closed with
            // OK.
            return (MessageBox.Show(inStr, "确认", MessageBoxButtons.OK, MessageBoxIcon.Question) == DialogResult.OK);
        }

        public static bool QuestionYesNo(string inStr)
        {
            return (MessageBox.Show(inStr, "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
        }

        public static void Warning(string inStr)
        {
            MessageBox.Show(inStr, "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        public static void InformationCanNotNotice(string inStr)
        {
            MessageBox.Show(inStr,  "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }


    }
}
