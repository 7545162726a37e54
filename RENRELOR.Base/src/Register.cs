/*
 * Guards the application with a machine-bound registration check. Validate reads a
 * semicolon-separated code from an XML file and builds a fingerprint from SHA-1 hashes of WMI
 * network-adapter and processor data. It succeeds when any code segment occurs inside that
 * fingerprint, and success is cached in a static flag. SaveRegFile writes that file, seeding it
 * with a machine code from the C: disk serial or processor id.
 */
using System;
using System.Text;
using System.Web;
using System.Management;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace RENRELOR.Base
{
    public class Register
    {
        /// <summary>
        /// 是否已验证成功
        /// </summary>

        static bool _ValidateSucess = false;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ChechRedirectRegisterPage()
        {
            if (!Validate())
            {
                // Needs a live HttpContext, and Response.Redirect(url) also ends the current
                // response, so nothing after it runs.
                HttpContext.Current.Response.Redirect(new Page().AppPath + "/" + SystemPath.Plugins + "/no_right.html");
            }
        }

        /// <summary>
        /// 无权限操作跳转
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void RedirectNoRight()
        {
            HttpContext.Current.Response.Redirect(new Page().AppPath + "/" + SystemPath.Plugins + "/nopage_right.html");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetDiffCode()
        {
            string userIP = "";
            string hashStr = "";
            // The result starts with "st". Each qualifying adapter appends its hash plus "ce", and
            // each processor its hash plus "ex". For example, one adapter and one processor give
            // "st" + H1 + "ce" + H2 + "ex", each H being 40 hex characters.
            string DiffCode = "st";
            ManagementObjectSearcher searcher;
            ManagementObjectCollection objCol;
            try
            {
                searcher = new ManagementObjectSearcher("Select * From Win32_NetworkAdapterConfiguration");
                objCol = searcher.Get();
                foreach (ManagementObject manObj in objCol)
                {
                    // Only adapters with IP enabled and a non-empty DNS domain contribute, in WMI
                    // enumeration order.
                    if ((bool)manObj["IPEnabled"])
                    {
                        if (Convert.ToString(manObj.Properties["DNSDomain"].Value) != "")
                        {
                            userIP = manObj.Properties["IPAddress"].Value.ToString();
                            userIP = DealCode(userIP);
                            hashStr = GetStr(userIP);
                            DiffCode = DiffCode + hashStr + "ce";
                        }
                    }
                }
            }
            catch { }
            // Errors from either WMI query are swallowed, so a failure leaves whatever was built
            // so far, possibly just "st".
            try
            {
                string id = "";
                ManagementClass cimobject = new ManagementClass("Win32_Processor");
                objCol = cimobject.GetInstances();
                foreach (ManagementObject mo in objCol)
                {
                    hashStr = Convert.ToString(mo.Properties["Processorid"].Value);
                    hashStr = DealCode(hashStr.GetHashCode().ToString());
                    if (hashStr != null && hashStr != "")
                    {
                        id = Convert.ToString(mo.Properties["Processorid"].Value);
                        userIP = DealCode(id);
                        hashStr = GetStr(userIP);
                        DiffCode = DiffCode + hashStr + "ex";

                    }
                }
            }
            catch { }
            return DiffCode;
        }

        /// <summary>
        /// SHA1加密算法
        /// </summary>
        /// <param name="userIP">要加密的字符串</param>
        /// <returns>加密完的字符串</returns>
        private static string GetStr(string userIP)
        {
            // Hashes the ASCII bytes of the input wrapped in a fixed prefix and suffix, and
            // ASCIIEncoding turns non-ASCII characters into '?'.
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            ASCIIEncoding Enc = new ASCIIEncoding();
            byte[] buffer = Enc.GetBytes("data" + userIP + "peng");
            byte[] hash = sha1.ComputeHash(buffer);
            // BitConverter gives dash-separated uppercase hex pairs, and removing the dashes
            // leaves 40 characters for SHA-1's 20 bytes, so the DealCode call after it changes
            // nothing.
            string result = BitConverter.ToString(hash).Replace("-", "");
            result = DealCode(result.ToString());
            return result;
        }

        private static bool GetValidateString()
        {
            string machineCode;
            string[] DiffCode;
            if (true)
            {
                string RegCode = ReadCode_FromFile();
                // No file, an unreadable file or empty text means not registered, and WMI is then
                // not queried at all.
                if (RegCode == "") return false;
                machineCode = GetDiffCode();
                // Example: a stored code "A1;;B2" splits into "A1", "" and "B2". The blank one is
                // skipped, and the check passes if "A1" or "B2" occurs anywhere in the
                // fingerprint.
                DiffCode = RegCode.Split(';');
                for (int i = 0; i < DiffCode.Length; i++)
                {
                    if (DiffCode[i].Trim() != "")
                    {
                        // Blankness is tested on the trimmed segment but the untrimmed segment is
                        // searched for, so any surrounding spaces must appear in the fingerprint
                        // too.
                        if (machineCode.IndexOf(DiffCode[i])>=0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 待验证
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Validate()
        {
            if (_ValidateSucess == true)
                return true;
            if (GetValidateString() == true)
            {
                _ValidateSucess = true; ;
                return true;
            }
            else
                return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetServerMachineCode()
        {
            string diskID = "";
            string code = "";
            // Tries the C: drive's serial number first and falls back to the first processor id,
            // returning an empty string when neither yields a value.
            if (code == null || code == "")
            {
                String strQuery = "Select * From Win32_LogicalDisk Where Caption = '" + ("C" + ":") + "'";
                ManagementObjectSearcher diskSearcher = new ManagementObjectSearcher(strQuery);
                ManagementObjectCollection objCol = diskSearcher.Get();
                foreach (ManagementObject manObj in objCol)
                {
                    if ((bool)manObj["IPEnabled"])
                    {
                        try
                        {
                            if (Convert.ToString(manObj.Properties["SystemDrive"].Value) != "")
                            {
                                code = manObj.Properties["SerialNumber"].Value.ToString();
                                code = DealCode(code);
                                if (code != null && code != "")
                                {
                                    break;
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            if (code == null || code == "")
            {
                // Only this fallback is wrapped in a try, and a WMI error here leaves the result
                // empty.
                try
                {
                    diskID = "";
                    ManagementClass cimobject = new ManagementClass("Win32_Processor");
                    ManagementObjectCollection objCol = cimobject.GetInstances();
                    foreach (ManagementObject mo in objCol)
                    {
                        diskID = Convert.ToString(mo.Properties["Processorid"].Value);
                        code = DealCode(diskID);
                        if (code != null && code != "")
                        {
                            break;
                        }
                    }
                }
                catch { }
            }
            return code;
        }

        /// <summary>
        /// 处理注册码不标准问题
        /// </summary>
        /// <param name="code">原始码</param>
        /// <returns>处理过的正常注册码</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string DealCode(string code)
        {
            // Example: "-12-34" loses its leading dash, then the remaining dashes, giving "1234";
            // a null code throws.
            if (code.StartsWith("-"))
                code = code.Substring(1);
            return code.Replace("-", "");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ReadCode_FromFile()
        {
            string str = "";
            string RegFilePath = "";
            // Under ASP.NET the file is resolved in the Plugins folder of the web application;
            // otherwise it is looked for beside the running executable.
            if (HttpContext.Current != null)
            {
                RegFilePath = HttpContext.Current.Server.MapPath(HttpContext.Current.Request.ApplicationPath + "\\" + SystemPath.Plugins + "\\ShopBaseClass.xml");
            }
            else
            {
                string exePath = Application.ExecutablePath;
                RegFilePath = exePath.Substring(0, exePath.LastIndexOf('\\')) + "\\ShopBaseClass.xml";
            }
            if (File.Exists(RegFilePath))
            {
                try
                {
                    XmlDocument xd = new XmlDocument();
                    xd.XmlResolver = null;
                    xd.Load(RegFilePath);
                    // Reads the text node, which SaveRegFile fills with the machine code. A
                    // missing node throws inside the try, so the result stays empty.
                    str = xd.SelectSingleNode("caption/text").InnerText;
                }
                catch
                {
                }
            }
            return str;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SaveRegFile(string RegCode)
        {
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            // Requires an HttpContext, unlike ReadCode_FromFile, so it works only inside a web
            // request.
            string RegFilePath = HttpContext.Current.Server.MapPath(HttpContext.Current.Request.ApplicationPath + "\\" + SystemPath.Plugins + "\\ShopBaseClass.xml");
            if (!File.Exists(RegFilePath))
            {
                // A new file gets the server machine code in text and the registration code in
                // text2, both concatenated into the markup before parsing.
                string fileText = "<caption><text>" + GetServerMachineCode() + "</text><key>2481fsf2safgasfgaascw</key><text2>" + RegCode + "</text2></caption>";
                xd.LoadXml(fileText);
                xd.Save(RegFilePath);
            }
            // Reloads in both cases so an existing file keeps its other nodes and only text2 is
            // replaced. A file without caption/text2 leaves xn null and throws.
            xd.Load(RegFilePath);
            XmlNode xn = xd.SelectSingleNode("caption/text2");
            xn.InnerText = RegCode;
            xd.Save(RegFilePath);
        }
    }
}
