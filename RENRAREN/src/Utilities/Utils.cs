/*
 * Static helpers used across the client. They cover message dialogs, Base64 and MD5 conversion
 * using Encoding.Default, CSV and Excel export, Excel import and template copying, and display
 * text for call limits. They also cover a working-set adjustment, width-based truncation that
 * counts CJK ideographs as two units, extension range lookup, and checks on phone numbers, e-mail
 * addresses, rich text and week numbers. The Excel helpers start an Excel instance through COM
 * interop and call Quit on it when they are done. ImportExcel uses interop only to list sheet
 * names and then reads the data through OLE DB. Several helpers report failure by logging or by
 * showing a warning dialog instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Label = System.Windows.Controls.Label;
using log4net;
using Microsoft.Office.Interop.Excel;
using RENRAREN.Modules.Common;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// All members are static, and the class holds no state apart from its constants.
    /// </summary>
    internal class Utils
    {
        #region 常量

        //严格规定电话号码格式0XXX-XXX,0XXX-XXXX,0XXX-XXXXX，或纯数字
        private const string RegexTelephone = @"^(?:\d{4}-\d{3}|\d{4}-\d{4}|\d{4}-\d{5}|\d{4}-\d{6}|\d{3}-\d{8}|\d{4}-\d{7}|\d{4}-\d{8}|\d{4}-\d{9}|[0-9]*)\z";

        //换行字符
        private const string StrReturn = "\n";

        //Excel Sheet的A列
        private const string CharacterA = "A";

        //Excel Sheet的H列
        private const string CharacterH = "H";

        //Excel Sheet的格式属性
        private const string TextProperty = "@";

        //Excel导出失败
        private const string ImportFailForUsed = "导出文件时出错,文件可能正被打开！";

        //Excel非关闭状态
        private const string OpenStatusShouldClose = "Excel文件处于打开状态，请先保存关闭！";

        #endregion

        #region 公开方法

        /// <summary>
        /// 信息提示框
        /// </summary>
        /// <param name="strContent">提示信息内容</param>
        public static void ShowInfoMessageBox(string strContent)
        {
            // ShowInfoMessageBox and ShowWarnMessageBox differ only in the number passed to
            // MessageDlg.
            MessageDlg messageBox = new MessageDlg(1);
            messageBox.SetContent(strContent);
            messageBox.ShowDialog();
        }

        /// <summary>
        /// 信息警告框
        /// </summary>
        /// <param name="strContent">警告信息内容</param>
        public static void ShowWarnMessageBox(string strContent)
        {
            MessageDlg messageBox = new MessageDlg(0);
            messageBox.SetContent(strContent);
            messageBox.ShowDialog();
        }

        /// <summary>
        /// 秒数倒计时黑色提示框
        /// 迁移：界面层统一提示信息
        /// </summary>
        /// <param name="strContent">提示信息</param>
        /// <param name="seconds">倒计时秒数</param>
        public static void ShowMessageCountDownBox(string strContent, int seconds)
        {
            // The seconds value is passed straight to the dialog; it is not range-checked here.
            MessageCountDownDlg messageBox = new MessageCountDownDlg(strContent, seconds);
            messageBox.ShowDialog();
        }

        /// <summary>
        /// 转换字符串为Base64
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>Base64字符串</returns>
        public static string Conv2Base64(string str)
        {
            // Null and empty input both return an empty string instead of throwing.
            string strBase64 = string.Empty;
            if (string.IsNullOrEmpty(str))
            {
                return strBase64;
            }
            // Encoding.Default is the process default encoding, and Conv2String uses the same one.
            // A round trip returns the original text only when both calls run with the same
            // default.
            byte[] btStr = Encoding.Default.GetBytes(str);
            strBase64 = Convert.ToBase64String(btStr);
            return strBase64;
        }

        /// <summary>
        /// 转换Base64为字符串
        /// </summary>
        /// <param name="strBase64">Base64字符串</param>
        /// <returns>字符串</returns>
        public static string Conv2String(string strBase64)
        {
            string str = string.Empty;
            if (string.IsNullOrEmpty(strBase64))
            {
                return str;
            }
            // Convert.FromBase64String throws FormatException for text that is not valid Base64.
            // That exception is not caught here.
            byte[] btBase64 = Convert.FromBase64String(strBase64);
            str = Encoding.Default.GetString(btBase64);
            return str;
        }

        /// <summary>
        /// 导出Csv文件
        /// 迁移：去除用toolbar参数用来判断是否弹出提示
        /// </summary>
        /// <param name="fileName">文件路径+文件名称</param>
        /// <param name="strHeaders">文件表头</param>
        /// <param name="recordList">每行数组</param>
        public static void ExportCsvFile(string fileName, string[] strHeaders, List<Array> recordList)
        {
            //文件流
            FileStream fs = null;

            //在清除上次记录后写入新的数据
            if (File.Exists(fileName))
            {
                // The existing file is deleted first so no old rows remain. This delete sits
                // outside the try, so an error here, such as the file being locked, reaches the
                // caller.
                File.Delete(fileName);
            }

            //"使用模式","开始时间","结束时间","应答时间","主叫号码","被叫号码","外线信息","内线信息","计费时长","通话时长","通讯时长"
            try
            {
                fs = File.Create(fileName);
                string strBuffer = string.Empty;

                //写入headers内容
                foreach (var head in strHeaders)
                {
                    // Every header, including the last, is followed by a comma; headers A and B
                    // produce the line "A,B," followed by a newline. Values are written without
                    // quoting, so a comma inside a value splits it into two columns.
                    strBuffer = strBuffer + head + ",";
                }

                //加入换行
                byte[] byBuffer = Encoding.Default.GetBytes(strBuffer + StrReturn);
                fs.Write(byBuffer, 0, byBuffer.Length);
                fs.Flush();

                //逐行写入记录
                foreach (string[] item in recordList)
                {
                    // The foreach casts each element of recordList to string[]. Any other array
                    // type throws InvalidCastException, which the catch logs, leaving the rows
                    // written so far in the file.
                    strBuffer = string.Empty;
                    foreach (var str in item)
                    {
                        strBuffer = strBuffer + str + ",";
                    }
                    byBuffer = Encoding.Default.GetBytes(strBuffer + StrReturn);
                    fs.Write(byBuffer, 0, byBuffer.Length);
                    fs.Flush();
                }
            }
            catch (Exception e)
            {
                // Errors are only logged. The method returns normally, and the caller gets no sign
                // of failure.
                Logger.Error(e);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Flush();
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// 导出到Excel
        /// 迁移：工具条判断提示面向UI层，不适用工具方法类中
        /// </summary>
        /// <param name="fileName">文件路径+文件名称</param>
        /// <param name="headers">表头数组</param>
        /// <param name="contactorList">数据信息</param>
        /// <returns>true:成功，false:failed</returns>
        public static bool ExportExcelFile(string fileName, string[] headers, List<Array> contactorList)
        {
            //返回true:成功，false:failed
            bool result;

            //创建新对象
            var excel = new ApplicationClass();
            // A new workbook with a single worksheet is created in the Excel instance started just
            // above.
            Workbooks xlBooks = excel.Workbooks;
            Workbook xlBook = xlBooks.Add(XlWBATemplate.xlWBATWorksheet);

            //Sheet1作为活动页
            var xlSheet = (Worksheet)xlBook.Worksheets[1];

            //表头设置胆码
            int inum = 0;
            // Row 1 holds the headers in bold, one per column starting at column 1, because Excel
            // cell indexes are 1-based.
            foreach (string sHeader in headers)
            {
                xlSheet.Cells[1, inum + 1] = sHeader;
                Range xlHeader = (Range)xlSheet.Cells[1, inum + 1];
                xlHeader.Font.Bold = true;
                inum++;
            }

            //完整行循环写入所有数据
            int icount = 1;
            foreach (string[] arrCnts in contactorList)
            {
                //按单元格类型写入
                Range xlRow = xlSheet.get_Range(CharacterA + (icount + 1), CharacterH + (icount + 1));
                xlRow.NumberFormatLocal = TextProperty;
                // Each record needs at least eight elements. Columns 1 and 2 take elements 1 and
                // 0, in swapped order, and columns 4 to 8 take elements 3 to 7.
                xlSheet.Cells[icount + 1, 1] = arrCnts[1];
                xlSheet.Cells[icount + 1, 2] = arrCnts[0];
                // If element 2 equals "0" the cell shows 男; any other value shows 女.
                xlSheet.Cells[icount + 1, 3] = (arrCnts[2] == "0") ? "男" : "女";
                xlSheet.Cells[icount + 1, 4] = arrCnts[3];
                xlSheet.Cells[icount + 1, 5] = arrCnts[4];
                xlSheet.Cells[icount + 1, 6] = arrCnts[5];
                xlSheet.Cells[icount + 1, 7] = arrCnts[6];
                xlSheet.Cells[icount + 1, 8] = arrCnts[7];
                icount++;
            }

            //调整每列的宽度
            xlSheet.Columns.EntireColumn.AutoFit();

            try
            {
                // Setting Saved to true keeps the later Close from prompting. SaveCopyAs then
                // writes the file without renaming the workbook. If the target file is open
                // elsewhere, this throws, and the catch turns it into a warning and a false
                // result.
                xlBook.Saved = true;

                //另存文件
                xlBook.SaveCopyAs(fileName);

                //成功导出结果
                result = true;
            }
            catch (Exception e)
            {
                //导出文件失败
                result = false;
                ShowWarnMessageBox(ImportFailForUsed);
                Logger.Error(e);
            }
            finally
            {
                //关闭工作表
                xlBooks.Close();

                //关闭Excel
                excel.Quit();

                //收集垃圾
                GC.Collect();
            }
            // The result is true only when SaveCopyAs completed. Exceptions raised while filling
            // cells above are not inside this try and reach the caller.
            return result;
        }

        /// <summary>
        /// 导入Excel
        /// 迁移：界面提示信息去除，分层减少界面端功能
        /// </summary>
        /// <param name="fileName">Excel文件名路径</param>
        /// <returns>Excel表信息集</returns>
        public static DataSet ImportExcel(string fileName)
        {
            //创建EXCEL对象
            var excel = new ApplicationClass();
            Workbook workbook;
            // If the file cannot be opened, for example because it is already open, the method
            // shows a warning and returns null. Callers must check for null.
            try
            {
                //打开指定EXCEL文件
                workbook = excel.Workbooks.Open(fileName, 0, false, 5, string.Empty, string.Empty, false, XlPlatform.xlWindows, string.Empty, true, false, 0, true, 1, 0);
            }
            catch
            {
                ShowWarnMessageBox(OpenStatusShouldClose);
                return null;
            }

            //获取Sheet页总数
            int sheetCount = workbook.Worksheets.Count;
            // Sheet names are collected through interop because the OLE DB query below needs them.
            // Worksheets is 1-based, while the array is 0-based.
            string[] sheetNames = new string[sheetCount];

            //存储工作薄中的所有sheet页名称
            for (int i = 1; i <= sheetCount; i++)
            {
                sheetNames[i - 1] = ((Worksheet)workbook.Worksheets[i]).Name;
            }

            //将工作簿内部的sheet全部关闭
            workbook.Close(null, null, null);

            //退出excel应用程序
            excel.Quit();

            //杀死之前运行的EXCEL进程
            Marshal.ReleaseComObject(workbook);
            // Both COM objects are released and a garbage collection is forced so the Excel
            // process can exit before OLE DB opens the same file.
            Marshal.ReleaseComObject(excel);
            GC.Collect();

            DataSet ds = new DataSet();
            string connStr = string.Empty;

            //判断客户端环境中装的是哪个office版本
            if (Validator.IsExistExcel2010() || Validator.IsExistExcel2007())
            {
                // ACE 12.0 is used when Validator reports Excel 2010 or 2007, and Jet 4.0 when it
                // reports Excel 2003. HDR=No makes the first row ordinary data, so columns are
                // named F1, F2 and so on.
                connStr = @"Provider = Microsoft.Ace.OLEDB.12.0; Data Source = " + fileName + ";Extended Properties='Excel 12.0;HDR=No;'";
            }
            else if (Validator.IsExistExcel2003())
            {
                connStr = @"Provider = Microsoft.Jet.OLEDB.4.0; Data Source = " + fileName + ";Extended Properties='Excel 8.0;HDR=No;'";
            }

            OleDbConnection conn = new OleDbConnection(connStr);
            try
            {
                conn.Open();
                for (int i = 1; i <= sheetCount; i++)
                {
                    // Each sheet name is wrapped in brackets with a trailing $, the OLE DB form
                    // for a whole worksheet. For example, a sheet named Sheet1 is read with select
                    // * from [Sheet1$].
                    string strSql = @"select * from [" + sheetNames[i - 1] + "$] " ;
                    OleDbDataAdapter odda = new OleDbDataAdapter(strSql, conn);
                    // Each sheet becomes a DataTable in the returned DataSet, named after the
                    // sheet.
                    odda.Fill(ds, sheetNames[i - 1]);
                    odda.Dispose();
                }
                conn.Close();
                conn.Dispose();
            }
            finally
            {
                // Errors from Open or Fill are not caught, only followed by disposal, so they
                // reach the caller.
                if (conn != null)
                    conn.Dispose();
            }

            //返回Sheet页信息集
            return ds;
        }

        /// <summary>
        /// 获取权限的描述
        /// </summary>
        /// <param name="eLimit">权限</param>
        /// <returns>权限描述</returns>
        public static string GetLimitationStr(CsExtLimit eLimit)
        {
            string str;
            // Any value without its own case falls to default and gives the same text as
            // ExtLimitPbx.
            switch (eLimit)
            {
                case CsExtLimit.ExtLimitPbx:
                    str = "设备内部";
                    break;

                case CsExtLimit.ExtLimitCity:
                    str = "市话";
                    break;

                case CsExtLimit.ExtLimitInteral:
                    str = "企业内部";
                    break;

                case CsExtLimit.ExtLimitInterNational:
                    str = "国际长途";
                    break;

                case CsExtLimit.ExtLimitNational:
                    str = "国内长途";
                    break;

                default:
                    str = "设备内部";
                    break;
            }
            return str;
        }

        /// <summary>
        /// 获取权限的描述
        /// </summary>
        /// <param name="value">权限值</param>
        /// <returns>权限描述</returns>
        public static string GetCallPermission(string value)
        {
            string str = "设备内部";
            // Codes "1" to "5" each have their own text. Any other string keeps the initial text,
            // which is the same text that "1" gives.
            switch (value)
            {
                case "1":
                    str = "设备内部";
                    break;

                case "2":
                    str = "企业内部";
                    break;

                case "3":
                    str = "市话";
                    break;

                case "4":
                    str = "国内长途";
                    break;

                case "5":
                    str = "国际长途";
                    break;
            }
            return str;
        }

        /// <summary>
        /// 系统内存回收
        /// </summary>
        /// <param name="isMax">是否最大</param>
        public static void ProcessDispose(bool isMax)
        {
            try
            {
                //"当应用程序最小化时回收内存"
                Process myProcess = Process.GetCurrentProcess();

                //调整最大值
                if (isMax)
                {
                    // Each branch reads the current limit from a fresh Process object and assigns
                    // it back unchanged to myProcess. Setting a working-set limit can throw, and
                    // the catch below logs that.
                    myProcess.MaxWorkingSet = Process.GetCurrentProcess().MaxWorkingSet;
                }
                else //同时调整最小值
                {
                    myProcess.MinWorkingSet = Process.GetCurrentProcess().MinWorkingSet;
                }
                myProcess.Dispose();
            }
            catch (Exception e)
            {
                RENRAREN.Utilities.Logger.Error(e);
            }
        }

        /// <summary>
        /// 数据导入模板下载
        /// </summary>
        /// <param name="tempName">模板名</param>
        /// <param name="filePath">路径</param>
        public static void DownLoadExcelTemplate(string tempName, string filePath)
        {
            try
            {
                // The template is expected as a .xls file in the Templates folder under the
                // application base directory.
                string filePathSource = AppDomain.CurrentDomain.BaseDirectory + @"Templates\" + tempName + ".xls";

                //创建EXCEL对象
                var excel = new ApplicationClass();

                //其它变量空指针
                object missing = Missing.Value;

                //打开指定EXCEL文件
                Workbook workbook = excel.Workbooks.Open(filePathSource, 0, false, 5, "", "", false, XlPlatform.xlWindows, "", true, false, 0, true, 1, 0);

                //保存到目标路径
                var sheet = (Worksheet)workbook.Worksheets[1];
                // SaveAs is called on the first worksheet only. Missing.Value fills every optional
                // argument, so Excel uses its defaults.
                sheet.SaveAs(filePath, missing, missing, missing, missing, missing, missing, missing, missing, missing);

                //将工作簿内部的sheet全部关闭
                workbook.Close(null, null, null);

                //退出excel应用程序
                excel.Quit();

                //杀死之前运行的EXCEL进程
                Marshal.ReleaseComObject(sheet);
                Marshal.ReleaseComObject(workbook);
                Marshal.ReleaseComObject(excel);
                GC.Collect();

                // The success message appears only after Excel has quit. Any exception on the way
                // shows the failure message and is logged instead.
                ShowInfoMessageBox("下载成功！");
            }
            catch (Exception e)
            {
                ShowWarnMessageBox("下载失败！");
                Logger.Error(e);
            }
        }

        /// <summary>
        /// 截取字符串
        /// </summary>
        /// <param name="strSource">源字符串</param>
        /// <param name="limitLength">限定长度</param>
        /// <returns>截取后的字符串</returns>
        public static string GetStrLimit(string strSource, int limitLength)
        {
            // Characters from U+4E00 to U+9FA5 count as two units and all others as one. The loop
            // stops before the first character that would push the total past limitLength. For
            // example, "ab中文" with limit 4: a brings the count to 1, b to 2, 中 to 4 and is kept, 文
            // would make 6, so the result is "ab中". A null source throws when the loop starts.
            string strObjTmp = string.Empty;
            int numLine = 0;
            char tmpChar;
            foreach (char item in strSource)
            {
                tmpChar = item;

                //利用Unicode编码范围U+4E00~U+9FA5
                if ((int)tmpChar >= 0x4E00 && (int)tmpChar <= 0x9FA5)
                {
                    numLine = numLine + 2;
                }
                else
                {
                    numLine++;
                }
                //超过要求的字节数,则返回结果
                if (numLine > limitLength)
                {
                    return strObjTmp;
                }
                strObjTmp += tmpChar;
            }
            return strObjTmp;
        }

        /// <summary>
        /// 获取字符串字节数
        /// </summary>
        /// <param name="strSource">源字符串</param>
        /// <returns>字节数</returns>
        public static int GetStrBytesNum(string strSource)
        {
            // Uses the same counting as GetStrLimit, so GetStrLimit(s, GetStrBytesNum(s)) returns
            // s unchanged. For example, "ab中文" gives 6.
            int tmpValue = 0;

            //计算的字符
            char tmpChar;
            foreach (char c in strSource)
            {
                tmpChar = c;

                if ((int)tmpChar >= 0x4E00 && (int)tmpChar <= 0x9FA5)
                {
                    tmpValue = tmpValue + 2;
                }
                else
                {
                    tmpValue++;
                }
            }
            return tmpValue;
        }

        /// <summary>
        /// 获取Md5的转换值
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>Md5值</returns>
        public static string GetMd5Value(string str)
        {
            //create MD5 object
            MD5 md5 = new MD5CryptoServiceProvider();

            //compute the hash value
            byte[] bytes = Encoding.Default.GetBytes(str);
            // The hash is taken over the Encoding.Default bytes, so the same text can hash
            // differently under another default encoding. BitConverter writes uppercase pairs such
            // as 0A-1F; removing the dashes leaves 32 uppercase hex characters.
            byte[] result = md5.ComputeHash(bytes);
            str = BitConverter.ToString(result).Replace("-", "");
            md5.Clear();

            return str;
        }

        /// <summary>
        /// 获取两个Exten直接的ExtenList
        /// </summary>
        /// <param name="strFromExten">起始Exten</param>
        /// <param name="strToExten">截止Exten</param>
        /// <param name="extenList">分机List</param>
        /// "分机不存在，批量添加为空"
        public static void GetBatExtens(string strFromExten, string strToExten, out List<string> extenList)
        {
            // Extensions come from MgrHelp as integers and are sorted, so the range follows
            // numeric order rather than stored order. Convert.ToInt32 throws FormatException for
            // text that is not a number.
            List<int> iList = MgrHelp.GetInstance().GetAllExtsWithInt();
            iList.Sort();
            int fromPoisition = iList.IndexOf(Convert.ToInt32(strFromExten));
            int toPosition = iList.IndexOf(Convert.ToInt32(strToExten));
            extenList = new List<string>();
            // An endpoint that is not an existing extension leaves the list empty. If the start
            // comes after the end in sorted order, the loop never runs and the list is also empty.
            // For example, extensions 805, 801 and 802 with from 802 and to 805 give 802 and 805.
            if (fromPoisition < 0 || toPosition < 0)
            {
                return;
            }
            for (int i = fromPoisition; i <= toPosition; i++)
            {
                extenList.Add(iList[i].ToString(CultureInfo.InvariantCulture));
            }
        }

        #region Validator

        /// <summary>
        /// 正则表达式判断输入的格式是否正确
        /// </summary>
        /// <param name="strValue">待校验电话</param>
        /// <returns>true:格式正确，false:格式有误</returns>
        public static bool CheckTelePhone(string strValue)
        {
            // The alternatives are anchored, so the whole string must match one of them. The last
            // alternative, [0-9]*, also matches an empty string.
            Regex telephone = new Regex(RegexTelephone);
            // For example, 0755-1234567 matches the alternative with a four-digit prefix and seven
            // digits, while 12-345 matches none and returns false. A new Regex is built on every
            // call, and a null strValue makes IsMatch throw ArgumentNullException.
            bool result = telephone.IsMatch(strValue);
            return result;
        }

        /// <summary>
        /// 判断Email格式是否正确
        /// </summary>
        /// <param name="email">Email地址</param>
        /// <returns>true:格式正确，false:格式有误</returns>
        public static bool CheckEmail(string email)
        {
            try
            {
                // Validity is decided by MailAddress parsing, so a display name with the address
                // in angle brackets also passes. Only FormatException is caught; null or empty
                // input throws ArgumentNullException or ArgumentException, which reaches the
                // caller.
                new MailAddress(email);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// 获取RichTextBox内容
        /// </summary>
        /// <param name="richTextBox">RichTextBox控件</param>
        /// <returns>内容字符串</returns>
        public static string GetRichTextBoxContent(RichTextBox richTextBox)
        {
            TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            // The range spans the whole document. Trim removes leading and trailing whitespace,
            // including the line break at the end of the last paragraph.
            return textRange.Text.Trim();
        }

        /// <summary>
        /// 获取给定时间在年度中的周数
        /// </summary>
        /// <param name="dt">日期</param>
        /// <returns>周</returns>
        public static int WeekOfYear(DateTime dt)
        {
            var ci = CultureInfo.InvariantCulture;
            // InvariantCulture uses the FirstDay rule with Sunday as the first day of the week, so
            // week 1 is the days before the first Sunday, however few. For example, if January 1
            // is a Saturday, January 2 is already in week 2.
            int weekOfYear = ci.Calendar.GetWeekOfYear(dt, ci.DateTimeFormat.CalendarWeekRule, ci.DateTimeFormat.FirstDayOfWeek);
            return weekOfYear;
        }

        #endregion

        #endregion
    }
}
