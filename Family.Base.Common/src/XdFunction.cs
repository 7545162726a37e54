/*
 * Embeds a cached module form in the shared display panel, launches an executable from its folder,
 * reads a child element's text from XML, and tests type ancestry, which XdGlobal.InitUI uses to
 * find Form types.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

namespace Family.Base.Common
{
    public class XdFunction
    {
        /// <summary>
        /// modules header
        /// </summary>
        /// <param name="ModuleNum">module number</param>
        public void LoadModule(string ModuleNum)
        {
            Form form = XdGlobal.Instance.GetUIForm(ModuleNum);
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Dock = DockStyle.Fill;
            // Clearing first leaves one module on screen, while the removed form stays in
            // XdGlobal's cache and is reused when shown again.
            XdGlobal.Instance.PnlShow.Controls.Clear();
            XdGlobal.Instance.PnlShow.Controls.Add(form);
            form.Show();
        }

       #region Start exe
        /// <summary>
        /// 点击关联的文件时调用
        /// </summary>
        /// <param name="FileFolderPath">folder path</param>
        /// <param name="FileName">exe file</param>
        public void ProcessStartInfo(string FileFolderPath, string FileName)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            // The working directory is the executable's own folder, so files it opens by relative
            // path resolve there.
            psi.WorkingDirectory = FileFolderPath;
            psi.FileName = System.IO.Path.Combine(FileFolderPath, FileName);//相对路径
            psi.Arguments = "";
            try
            {
                Process.Start(psi);
            }
            catch (Win32Exception ex)
            {
                // Only launch failures raised as Win32Exception, such as a missing file, are
                // reported here, and other exceptions reach the caller.
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        public static string GetNodeValue(XmlNode node, string NodeName)
        {
            if (node == null)
                return "";

            // Only direct children are compared, case-insensitively, and the first match wins:
            // NodeName "Title" matches <title>.
            foreach (XmlNode item in node.ChildNodes)
            {
                if (item.Name.ToLower().Equals(NodeName.ToLower()))
                    return item.InnerText;
            }
            return "";
        }
        public bool IsBaseOfType(Type tp, Type baseType)
        {
            if (tp == null)
                return false;
            if (tp == baseType)
                return true;
            if (tp.GetInterface(baseType.ToString()) != null)//判断tp是不是baseType接口的子类
                return true;
            if (tp == typeof(object))
                return false;

            // Climbs one base class per call: for a class deriving directly from Form, the second
            // call finds tp == baseType.
            return IsBaseOfType(tp.BaseType, baseType);
        }
    }
}
