/*
 * Static checks that forms run on user input: extension numbers, extension ranges, group selection
 * and upload paths, each showing a warning box and moving focus on failure. Helpers also probe the
 * registry for Excel installs, test digit strings, ping an address and match a number against
 * route prefixes. The input checks share the warning texts kept as constants and ask MgrHelp
 * whether extensions and groups exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using Microsoft.Win32;
using RENRAREN.UserControls;
using RENRAREN.Entities;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace RENRAREN.Utilities
{
    public class Validator
    {
        private const string ExcelExe = "Excel.exe";
        private const string Path = "Path";
        /// <summary>
        /// Accepts digit strings holding at least one nonzero digit: 007 and 10 match, while 0,
        /// 000, -5 and empty text do not.
        /// </summary>
        private const string RexInteger = @"^[0-9]*[1-9][0-9]*$";

        #region 提示信息

        private const string StrExtensionNotExist = "分机{0}不存在！";
        private const string StrExtenEmpty = "请输入分机号！";
        private const string StrReInputExten = "分机号码设置不合理，请重新输入！";
        private const string StrReSelectGroup = "分组{0}已被修改或删除，请重新选择！";
        private const string StrImportFileEmpty = "请选择上传的文件！";
        private const string StrFileNotExist = "该文件不存在！";

        #endregion

        #region 检查用户输入的合法性

        /// <summary>
        /// A null box fails with no message. Empty text warns and focuses, and an unknown extension
        /// warns with the number and selects the text for retyping.
        /// </summary>
        public static bool IsExtenValid(NumberTextBox txb)
        {
            if (txb == null)
            {
                return false;
            }

            string strExten = txb.Text.Trim();
            if (string.IsNullOrEmpty(strExten))
            {
                Utils.ShowWarnMessageBox(StrExtenEmpty);
                txb.Focus();
                return false;
            }

            if (!MgrHelp.GetInstance().IsExtExisted(strExten))
            {
                Utils.ShowWarnMessageBox(string.Format(StrExtensionNotExist, strExten));
                txb.Focus();
                txb.SelectAll();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both ends are checked first, then compared as text with an ordinal comparison, not as
        /// numbers: 200 to 300 passes, while 9 to 10 is rejected because 9 sorts after 1.
        /// </summary>
        public static bool IsBatExtenValid(NumberTextBox txbFrom, NumberTextBox txbTo)
        {
            if (!IsExtenValid(txbFrom))
            {
                return false;
            }

            if (!IsExtenValid(txbTo))
            {
                return false;
            }

            if (string.CompareOrdinal(txbFrom.Text.Trim(), txbTo.Text.Trim()) > 0)
            {
                Utils.ShowWarnMessageBox(StrReInputExten);
                txbFrom.Focus();
                txbFrom.SelectAll();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Index 0 skips the existence check, so the first item passes whatever its value; any
        /// other selection must be in GetAllGroups, otherwise the box resets to index 0.
        /// </summary>
        public static bool IsGroupValid(ComboBox comboBox)
        {
            if (comboBox == null)
            {
                return false;
            }

            object objValue = comboBox.SelectedValue;
            if (objValue == null)
            {
                Utils.ShowWarnMessageBox("请选择分组！");
                comboBox.Focus();
                return false;
            }

            string strGroup = objValue.ToString();
            // An empty value warns but, unlike the null case, does not move focus.
            if (strGroup.Length == 0)
            {
                Utils.ShowWarnMessageBox("请选择分组！");
                return false;
            }

            if ((comboBox.SelectedIndex != 0) && !MgrHelp.GetInstance().GetAllGroups().Contains(strGroup))
            {
                Utils.ShowWarnMessageBox(string.Format(StrReSelectGroup, strGroup));
                comboBox.SelectedIndex = 0;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Emptiness is tested on the trimmed path, but the existence check uses the path as given.
        /// </summary>
        public static bool CheckUploadFile(string filePath, NormalTextBox textBox)
        {
            if (filePath.Trim().Length == 0)
            {
                Utils.ShowWarnMessageBox(StrImportFileEmpty);
                textBox.Focus();
                return false;
            }

            System.IO.FileInfo sourceFile = new System.IO.FileInfo(filePath);
            if (!sourceFile.Exists)
            {
                Utils.ShowWarnMessageBox(StrFileNotExist);
                textBox.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断是否安装了Excel2003
        /// </summary>
        public static bool IsExistExcel2003()
        {
            // Opens the Office 11.0 Excel InstallRoot key under HKLM, reads its Path value and
            // appends Excel.exe directly; the result is true only when that file exists, and a
            // missing key gives false. The 2007 and 2010 checks repeat this with 12.0 and 14.0.
            bool _result = false;
            RegistryKey reg = Registry.LocalMachine;
            RegistryKey reg_s = reg.OpenSubKey("SOFTWARE\\\\Microsoft\\\\Office\\\\11.0\\\\Excel\\\\InstallRoot\\\\");
            if (reg_s != null)
            {
                string newpath = reg_s.GetValue(Path).ToString();
                if (System.IO.File.Exists(newpath + ExcelExe))
                {
                    _result = true;
                }
            }
            return _result;
        }

        /// <summary>
        /// 判断是否安装了Excel2007
        /// </summary>
        public static bool IsExistExcel2007()
        {
            bool _result = false;
            RegistryKey reg = Registry.LocalMachine;
            RegistryKey reg_s = reg.OpenSubKey("SOFTWARE\\\\Microsoft\\\\Office\\\\12.0\\\\Excel\\\\InstallRoot\\\\");
            if (reg_s != null)
            {
                string newpath = reg_s.GetValue(Path).ToString();
                if (System.IO.File.Exists(newpath + ExcelExe))
                {
                    _result = true;
                }
            }

            return _result;
        }

        /// <summary>
        /// 判断是否安装了Excel2010
        /// </summary>
        public static bool IsExistExcel2010()
        {
            bool _result = false;
            RegistryKey reg = Registry.LocalMachine;
            RegistryKey reg_s = reg.OpenSubKey("SOFTWARE\\\\Microsoft\\\\Office\\\\14.0\\\\Excel\\\\InstallRoot\\\\");
            if (reg_s != null)
            {
                string newpath = reg_s.GetValue(Path).ToString();
                if (System.IO.File.Exists(newpath + ExcelExe))
                {
                    _result = true;
                }
            }

            return _result;
        }

        /// <summary>
        /// 判断是否为数字
        /// </summary>
        public static bool IsNumberic(string _string)
        {
            // Null or empty text is false. Char.IsDigit accepts any Unicode decimal digit, so
            // full-width digits pass, while -1 and 1.5 fail.
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            foreach (char c in _string)
            {
                if (Char.IsDigit(c) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 判断是否为整数
        /// </summary>
        public static bool IsInt(string inString)
        {
            // Trims before matching RexInteger, so surrounding spaces are allowed.
            Regex rx = new Regex(RexInteger);
            return rx.IsMatch(inString.Trim());
        }

        /// <summary>
        /// 验证某个IP是否可用
        /// </summary>
        public static bool IsIpAvailable(string ip)
        {
            // True only when a ping with an empty payload and DontFragment set returns
            // IPStatus.Success within 1000 milliseconds. Timeouts, other statuses and exceptions
            // give false, and exceptions are logged.
            bool flag = false;
            try
            {
                Ping ping = new Ping();
                PingOptions pingOpt = new PingOptions {DontFragment = true};
                string data = string.Empty;
                byte[] buffer = Encoding.UTF8.GetBytes(data);
                PingReply reply = ping.Send(ip, 1000, buffer, pingOpt);
                if ((reply != null) && (reply.Status == IPStatus.Success))
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            return flag;
        }

        public static bool IsOutLine(string strDisplayNum, string strRealNum)
        {
            // True when some route's prefix placed before the displayed number gives the real
            // number, for example prefix 9, display 12345 and real 912345; with no routes the
            // result is false.
            List<RouteEntity> list =  CommonMgr.GetInstance().GetRoutes();
            foreach (RouteEntity routInfo in list)
            {
                if (routInfo.RoutePrefix + strDisplayNum == strRealNum)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
