/*
 * Returns the folder holding the running program's executable, via Windows Forms.
 */
using System;
using System.Windows.Forms;

namespace Family.Base.Common
{
    public class AppStartupPath
    {
        public static String GetAppStartupPath()
        {
            return Application.StartupPath;
        }
    }
}
