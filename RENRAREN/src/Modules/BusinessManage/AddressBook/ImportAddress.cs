/*
 * Dialog that imports address-book contacts from an Excel file on a BackgroundWorker. It checks
 * the file's extension, reads the file into a DataSet with Utils.ImportExcel, and checks row 0 of
 * each sheet against the eight template column titles. It then cleans each data row and counts it
 * in shared static success and failure counters. Progress goes to 20 after reading, rises to 80
 * during the row loop and ends at 100. The completion handler either warns about the template or
 * reloads the chosen book and shows the counts. The radio buttons swap the group and contact name
 * lists that enforce the 50-group and 1000-contact limits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Input;
using RENRAREN.Entities;
using RENRAREN.Utilities;
using Point = System.Windows.Point;
using Forms = System.Windows.Forms;

namespace RENRAREN.Modules.BusinessManage.AddressBook
{
    /// <summary>
    /// 通讯录批量导入窗口
    /// </summary>
    public partial class ImportAddress
    {
        #region 成员变量、常量、构造方法
        private const string StrImportFail = "导入失败！";
        private const string ImportResultInfo = "导入完成！成功：{0}条，失败：{1}条";
        private const string StrDefaultFileExtension2003 = "xls";
        private const string StrTemplateFile = "contactor_template.xls";
        private const string StrTemplateName = "contactor_template";
        private const string StrExcel03Extension = ".xls";
        private const string StrExcel07Extension = ".xlsx";
        private const string StrNotExcelFile = "该文件非excel文件，请重新选择！";
        private const string StrImportFailEmptyGroup = "分组名称为空，未能成功导入该条记录！";
        /// <summary>
        /// {0} is the rejected group name; the limit of 50 named here is the one checked in
        /// InsertDataToDb.
        /// </summary>
        private const string StrImportFailExceedGroupCount = "分组名称为：{0}未能被成功导入，分组个数超过个数50的上限！";
        private const string StrImportFailExceedContactCount = "联系人名称为：{0}未能被成功导入，联系人个数超过个数1000的上限！";
        private const string StrImportFailEmptyContactor = "联系人名称为空，未能成功导入该条记录！";
        private const string StrImportFailSpaceContactor = "联系人名称：{0}中含有空格，未能成功导入该条记录！";

        //以下为Excel中的列名类型
        private const string StrHeaderGroupName = "分组名称";
        /// <summary>
        /// Expected titles of columns 0 to 7 in row 0 of every sheet, in this order; any mismatch
        /// marks the whole file invalid.
        /// </summary>
        private const string StrHeaderContactName = "联系人姓名";
        private const string StrHeaderSex = "性别";
        private const string StrHeaderPhone1 = "联系号码1";
        private const string StrHeaderPhone2 = "联系号码2";
        private const string StrHeaderEmail = "电子邮箱";
        private const string StrHeaderQq = "QQ号码";
        private const string StrHeaderRemark = "备注";

        private const string StrNotValidTemplate = "您导入的文档不符合要求，请按照模板格式编辑数据！";

        /// <summary>
        /// Positional templates filled with String.Format; every text value is passed through
        /// EscapeSqlText first, and the personal-book variants are additionally keyed by login
        /// name.
        /// </summary>
        private const string GroupExistSql =
            "select id from ot_address_groups where login_name='{0}' and name='{1}'";

        private const string AddGroupSql =
            "insert into ot_address_groups(name,login_name) values('{0}','{1}');select last_insert_id();";

        private const string ContactorExistSql =
            "select id from ot_address_personas where login_name='{0}' and name='{1}'";

        private const string AddContactSql =
            "insert into ot_address_personas(login_name,name,group_id,sex,phone1,phone2,email,qq,remark) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}')";

        private const string UpdateContactSql =
            "update ot_address_personas set name='{0}',sex='{1}',phone1='{2}',phone2='{3}',email='{4}',qq='{5}',remark='{6}',group_id='{7}' where id='{8}'";

        //企业通讯录
        private const string CompanyGroupExistSql =
            "select id from ot_address_company_groups where name='{0}'";

        private const string AddCompanyGroupSql =
            "insert into ot_address_company_groups(name) values('{0}');select last_insert_id();";

        private const string CompanyContactorExistSql =
            "select id from ot_address_company_personas where name='{0}'";

        private const string AddCompanyContactSql =
            "insert into ot_address_company_personas(name,group_id,sex,phone1,phone2,email,qq,remark) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')";

        private const string UpdateCompanyContactSql =
            "update ot_address_company_personas set name='{0}',sex='{1}',phone1='{2}',phone2='{3}',email='{4}',qq='{5}',remark='{6}',group_id='{7}' where id='{8}'";

        /// <summary>
        /// Reading the file advances the bar to 20, the row loop can add at most 60 more (capping
        /// at 80), and finishing sets it to 100.
        /// </summary>
        private const int FirstStepProcessValue = 20;
        private const int SecondStepProcessValue = 60;

        //批量导入数据中成功导入的数目
        private static int _importDataSuccNum;
        //批量数据中未能成功导入的数据数目
        private static int _importDataFailNum;

        /// <summary>
        /// Characters removed from the end of a truncated group name, contact name or remark.
        /// </summary>
        private readonly char[] _charTrim = { '.' };

        private readonly NewsLetterListDlg _newsLetterObj;
        //异步导入数据
        private readonly BackgroundWorker _bgWorker;
        //窗口关闭按钮被 hover 和 正常状态下的图标
        private readonly System.Windows.Media.Imaging.BitmapImage _biCloseHover;
        private readonly System.Windows.Media.Imaging.BitmapImage _biCloseNormal;

        //分组数据源
        private List<string> _groupList;

        //用于存储批量导入的excel文件地址
        private string _filePath;
        //标记当前是否正处于导入状态
        private bool _isInImport;

        //导入当前联系人为true，导入企业联系人为false;
        private bool _isPersonChecked;
        //重复数据覆盖原数据 true覆盖 false不覆盖
        private bool _isOverrideChecked;

        //所有联系人
        private readonly List<string> _contactList = new List<string>();

        //导入文件的Excel文件格式是否有效
        private bool _isFileValid = true;

        /// <summary>
        /// Starts in personal-book mode, loading the personal group list and contact names that the
        /// size limits are checked against. It wires the worker's handlers and lets the company
        /// option be chosen only when UserRights allows it.
        /// </summary>
        public ImportAddress(NewsLetterListDlg obj)
        {
            InitializeComponent();
            this._biCloseHover = new System.Windows.Media.Imaging.BitmapImage(new Uri("..\\..\\..\\Resource\\close_hover.png", UriKind.Relative));
            this._biCloseNormal = new System.Windows.Media.Imaging.BitmapImage(new Uri("..\\..\\..\\Resource\\close_normal.png", UriKind.Relative));
            TxbImportFile.Focus();
            this._newsLetterObj = obj;
            this._groupList = obj.GetPersonGroupList();
            foreach (ContactorEntity temp in obj.GetPersonConcactList())
            {
                this._contactList.Add(temp.ContactName);
            }
            this._filePath = string.Empty;
            this._isPersonChecked = true;
            this._isOverrideChecked = false;

            this._bgWorker = new BackgroundWorker();
            this._bgWorker.DoWork += this.BgWorkerDoWork;
            this._bgWorker.ProgressChanged += this.BgWorkerProgressChanged;
            this._bgWorker.RunWorkerCompleted += this.BgWorkerRunWorkerCompleted;
            this._bgWorker.WorkerReportsProgress = true;

            RbtnCompany.IsEnabled = UserRights.IsAllowCompanyAddress;
        }
        #endregion

        #region 通讯录导入
        //导入数据和导入后的处理用背景线程处理
        private void BgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs on the worker thread; any exception here or in InsertDataToDb is logged and
                // a failure message is shown, and RunWorkerCompleted still runs afterwards.
                DataSet result = Utils.ImportExcel(this._filePath);
                this._bgWorker.ReportProgress(ImportAddress.FirstStepProcessValue);
                InsertDataToDb(result);
                this._bgWorker.ReportProgress(100);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                Utils.ShowWarnMessageBox(StrImportFail);
            }
        }

        //进度条更新
        private void BgWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.progressBar1.Value = e.ProgressPercentage;
        }

        //导入数据后做些处理，如重新加载通讯录等
        private void BgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // _isFileValid is only cleared by a header mismatch in InsertDataToDb; in that
                // case no reload or count message is shown.
                if (!this._isFileValid)
                {
                    Utils.ShowWarnMessageBox(StrNotValidTemplate);
                }
                else
                {
                    if (this._isPersonChecked)
                    {
                        this._newsLetterObj.ReloadPersonNewsLetter();
                    }
                    else
                    {
                        this._newsLetterObj.ReloadCompanyNewsLetter();
                    }
                    Utils.ShowInfoMessageBox(String.Format(ImportResultInfo, _importDataSuccNum, _importDataFailNum));
                }
                // Counters are reset on every completion so the next import starts from zero.
                _importDataFailNum = 0;
                _importDataSuccNum = 0;
                SetButtonEnablility(true);
                this._isInImport = false;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            // An invalid template keeps the window open so another file can be chosen; the flag is
            // then restored for the next attempt.
            if (this._isFileValid)
                Close();
            this._isFileValid = true;
        }
        #endregion

        #region 事件处理函数

        //开始导入
        private void BtnSubmitClick(object sender, RoutedEventArgs e)
        {
            string filePath = TxbImportFile.Text.Trim();

            //验证文件
            if (!VerifyFile(filePath))
                return;

            this._filePath = filePath;

            try
            {
                SetButtonEnablility(false);
                this.progressBar1.Value = 0;
                this._isInImport = true;
                // Anything other than an explicit company selection, including a null IsChecked,
                // imports into the personal book.
                this._isPersonChecked = RbtnCompany.IsChecked != true;
                this._isOverrideChecked = ChkOverrideExist.IsChecked == true ? true : false;
                this._bgWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void SetButtonEnablility(bool isEnable)
        {
            BtnCancel.Visibility = isEnable ? Visibility.Visible : Visibility.Hidden;
            BtnSubmit.Visibility = isEnable ? Visibility.Visible : Visibility.Hidden;
            image_close.Visibility = isEnable ? Visibility.Visible : Visibility.Hidden;
            LblDownLoad.Visibility = isEnable ? Visibility.Visible : Visibility.Hidden;
            LinkLblDownLoadTemplate.Visibility = isEnable ? Visibility.Visible : Visibility.Hidden;
            TxbImportFile.Visibility = isEnable ? Visibility.Visible : Visibility.Hidden;
            BtnFindFile.Visibility = isEnable ? Visibility.Visible : Visibility.Hidden;
            LblImportFile.Visibility = isEnable ? Visibility.Visible : Visibility.Hidden;
            LblDownloadTip.Visibility = isEnable ? Visibility.Visible : Visibility.Hidden;
            LblImportTo.Visibility = isEnable ? Visibility.Visible : Visibility.Hidden;
            RbtnPerson.Visibility = isEnable ? Visibility.Visible : Visibility.Hidden;
            RbtnCompany.Visibility = isEnable ? Visibility.Visible : Visibility.Hidden;
            ChkOverrideExist.Visibility = isEnable ? Visibility.Visible : Visibility.Hidden;

            this.progressBar1.Visibility = isEnable ? Visibility.Hidden : Visibility.Visible;
            this.LblProcessTip.Visibility = isEnable ? Visibility.Hidden : Visibility.Visible;
        }

        private bool VerifyFile(string filePath)
        {
            // Validator.CheckUploadFile is consulted first; the extension test below runs only if
            // it passes.
            if (!Validator.CheckUploadFile(filePath, TxbImportFile)) return false;

            FileInfo info = new FileInfo(filePath);
            // FileInfo.Extension includes the dot and is compared exactly, so only lower-case .xls
            // or .xlsx pass.
            if (info.Extension != StrExcel03Extension && info.Extension != StrExcel07Extension)
            {
                Utils.ShowWarnMessageBox(StrNotExcelFile);
                TxbImportFile.Focus();
                return false;
            }
            return true;
        }

        //检查读出的数据并统计导入结果
        private void InsertDataToDb(DataSet result)
        {
            // Progress continues from the 20 reported after reading; it is never reset between
            // sheets, so the 80 cap applies across all sheets.
            int resultValue = FirstStepProcessValue;
            string userName = CommonMgr.GetInstance().GetUserName();
            DbConnect dbConnect = new DbConnect();
            for (int i = 0; i < result.Tables.Count; i++)
            {
                int rowNum = result.Tables[i].Rows.Count;
                int step = 0;
                int divStep = 0;

                // rowNum includes the header row. Example with 25 rows: step = 60 / 25 = 2 per
                // data row. Example with 300 rows: divStep = 300 / 60 = 5, so the bar moves one
                // point on every fifth row.
                if (rowNum <= SecondStepProcessValue)
                    step = Convert.ToInt32(SecondStepProcessValue / rowNum);
                else
                    divStep = Convert.ToInt32(rowNum / SecondStepProcessValue);

                //判断Excel文件的格式是不是规范
                string groupKey = result.Tables[i].Rows[0][0].ToString().Trim();
                string contactKey = result.Tables[i].Rows[0][1].ToString().Trim();
                string sexKey = result.Tables[i].Rows[0][2].ToString().Trim();
                string phone1Key = result.Tables[i].Rows[0][3].ToString().Trim();
                string phone2Key = result.Tables[i].Rows[0][4].ToString().Trim();
                string emailKey = result.Tables[i].Rows[0][5].ToString().Trim();
                string qqKey = result.Tables[i].Rows[0][6].ToString().Trim();
                string remarkKey = result.Tables[i].Rows[0][7].ToString().Trim();
                // Row 0 must carry the exact template titles; on the first sheet that fails, the
                // method stops without processing that sheet or any later one.
                if (groupKey != StrHeaderGroupName || contactKey != StrHeaderContactName ||
                    sexKey != StrHeaderSex || phone1Key != StrHeaderPhone1
                    || phone2Key != StrHeaderPhone2 || emailKey != StrHeaderEmail || qqKey != StrHeaderQq
                    || remarkKey != StrHeaderRemark)
                {
                    this._isFileValid = false;
                    return;
                }

                // After the increment below, j holds the 1-based position of the current row
                // counting the header. With divStep 5 and 300 rows, j = 5, 10, …, 300 gives 60
                // increments, ending exactly at 80.
                int j = 0;
                foreach (DataRow data in result.Tables[i].Rows)
                {
                    if (j == 0)
                    {
                        j++;
                        continue;
                    }
                    j++;
                    // Once resultValue reaches 80, no more progress is reported for the remaining
                    // rows.
                    if (resultValue < ImportAddress.FirstStepProcessValue + ImportAddress.SecondStepProcessValue)
                    {
                        if (rowNum <= SecondStepProcessValue)
                        {
                            resultValue += step;
                            this._bgWorker.ReportProgress(resultValue);
                        }
                        else
                            if (j % divStep == 0)
                            {
                                resultValue++;
                                this._bgWorker.ReportProgress(resultValue);
                            }
                    }
                    //只有一列的行不做处理
                    if (data.ItemArray.Length == 1)
                        continue;

                    // Columns are read by position, so the row must have at least eight cells;
                    // one-cell rows were skipped just above.
                    string group = data[0].ToString().Trim();
                    string contact = data[1].ToString().Trim();
                    // True only when the trimmed cell is exactly "女".
                    bool isWoman = data[2].ToString().Trim() == "女" ? true : false;
                    string phone1 = data[3].ToString().Trim();
                    string phone2 = data[4].ToString().Trim();
                    string email = data[5].ToString().Trim();
                    string qq = data[6].ToString().Trim();
                    string remark = data[7].ToString().Trim();

                    //如果是要求分组名和联系人名都为空，则不做处理
                    if (group.Length == 0 && contact.Length == 0)
                    {
                        // A row with both group and contact blank counts as a failure without a
                        // log message.
                        _importDataFailNum += 1;
                        continue;
                    }
                    // Each failure branch below logs a warning (except the both-blank case),
                    // increments the failure count and skips the row, so one row counts at most
                    // once.
                    if (group.Length == 0)
                    {
                        Logger.Warn(StrImportFailEmptyGroup);
                        _importDataFailNum += 1;
                        continue;
                    }
                    //增加对分组名的检查
                    if (!this._groupList.Contains(group))
                    {
                        // A new group is added first, then removed again if the total would exceed
                        // 50; for example, with 50 groups already known, a 51st name is rejected.
                        // An accepted group stays in the list for the following rows.
                        this._groupList.Add(group);
                        if (this._groupList.Count > 50)
                        {
                            this._groupList.Remove(group);
                            Logger.Warn(String.Format(StrImportFailExceedGroupCount, group));
                            _importDataFailNum += 1;
                            continue;
                        }
                    }
                    if (contact.Length == 0)
                    {
                        Logger.Warn(StrImportFailEmptyContactor);
                        _importDataFailNum += 1;
                        continue;
                    }
                    //联系人中含有空格
                    if (contact.Contains(" "))
                    {
                        Logger.Warn(String.Format(StrImportFailSpaceContactor, contact));
                        _importDataFailNum += 1;
                        continue;
                    }
                    //增加对联系人的个数限制
                    if (!this._contactList.Contains(contact))
                    {
                        // Same add-then-check rule for contact names against the limit of 1000;
                        // names already present pass without counting again.
                        this._contactList.Add(contact);
                        if (this._contactList.Count > 1000)
                        {
                            this._contactList.Remove(contact);
                            Logger.Warn(String.Format(StrImportFailExceedContactCount, contact));
                            _importDataFailNum += 1;
                            continue;
                        }
                    }
                    //截断分组名称
                    if (Utils.GetStrBytesNum(group) > 16)
                    {
                        // Limits the name by Utils.GetStrBytesNum, counting bytes rather than
                        // characters, to 16.
                        group = Utils.GetStrLimit(group, 16);
                        group = group.TrimEnd(this._charTrim);
                    }
                    string sqlGroupExist;
                    string sqlGroupAdd;
                    string sqlContactorExist;
                    // The statements use the group after truncation but the contact name before
                    // its truncation below; the company variants omit the login name.
                    if (this._isPersonChecked)
                    {
                        sqlGroupExist = String.Format(GroupExistSql, EscapeSqlText(userName), EscapeSqlText(group));
                        sqlGroupAdd = String.Format(AddGroupSql, EscapeSqlText(group), EscapeSqlText(userName));
                        sqlContactorExist = String.Format(ContactorExistSql, EscapeSqlText(userName), EscapeSqlText(contact));
                    }
                    else
                    {
                        sqlGroupExist = String.Format(CompanyGroupExistSql, EscapeSqlText(group));
                        sqlGroupAdd = String.Format(AddCompanyGroupSql, EscapeSqlText(group));
                        sqlContactorExist = String.Format(CompanyContactorExistSql, EscapeSqlText(contact));
                    }
                    //截断联系人姓名
                    if (Utils.GetStrBytesNum(contact) > 16)
                    {
                        contact = Utils.GetStrLimit(contact, 16);
                        contact = contact.TrimEnd(this._charTrim);
                    }

                    //进行手机号的判断，如果不是有效号码则置为空
                    if (phone1.Length > 0 && !Utils.CheckTelePhone(phone1) || phone1.Length > 15)
                    {
                        // && binds tighter than ||, so a number is cleared when it is non-empty
                        // and fails Utils.CheckTelePhone, or when it is longer than 15 characters.
                        phone1 = string.Empty;
                    }
                    if (phone2.Length > 0 && !Utils.CheckTelePhone(phone2) || phone2.Length > 15)
                    {
                        phone2 = string.Empty;
                    }

                    //如果不为空且不为有效的邮箱，置为空处理
                    if ((email.Length > 0 && !Utils.CheckEmail(email)) || email.Length > 64)
                    {
                        // Invalid addresses and any address over 64 characters are blanked rather
                        // than failing the row.
                        email = string.Empty;
                    }

                    //截断备注
                    if (Utils.GetStrBytesNum(remark) > 50)
                    {
                        // Remarks are limited to 50 by Utils.GetStrBytesNum and cut with
                        // Utils.GetStrLimit, then trailing '.' characters are trimmed.
                        remark = Utils.GetStrLimit(remark, 50);
                        remark = remark.TrimEnd(this._charTrim);
                    }

                    // Reaching this point counts as a success even when phone or email fields were
                    // blanked.
                    _importDataSuccNum += 1;
                }
            }
        }
        //转义SQL字符串字面量中的特殊字符
        private static string EscapeSqlText(string value)
        {
            // Doubles backslashes and single quotes for use inside a quoted SQL literal; null is
            // returned as null. Example: O'Ne\a becomes O''Ne\\a.
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        //取消批量导入通讯录
        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            // Escape is ignored while an import is running; it closes the window only when idle.
            if (e.Key == Key.Escape && !_isInImport)
            //正在导入过程中加入escape会出错，所以导入时先不响应escape
            {
                Close();
            }
        }

        //窗口关闭按钮被点击
        void CloseIconClick(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        //鼠标放在窗口关闭按钮上
        void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            image_close.Source = this._biCloseHover;
        }
        //鼠标从窗口关闭按钮上移走
        void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_close.Source = this._biCloseNormal;
        }

        //标题栏拖拽
        void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        #endregion
        #region 按钮和控件的响应事件

        //选择批量导入的文件
        private void BtnFindFileClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The .xlsx filter is offered only when Validator detects Excel 2007 or 2010;
                // otherwise only .xls files are listed.
                bool hasOffice12Text = Validator.IsExistExcel2007();
                bool hasOffice14Text = Validator.IsExistExcel2010();
                string openFileFilter = "Excel文件(*.xls)|*.xls";

                if (hasOffice14Text || hasOffice12Text)
                {
                    openFileFilter = "Excel文件(*.xlsx,*.xls)|*.xlsx;*.xls";
                }
                Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog()
                {
                    RestoreDirectory = true,
                    Filter = openFileFilter
                };
                // The dialog result is not checked; cancelling leaves FileName empty and clears
                // the text box.
                openFileDlg.ShowDialog();
                TxbImportFile.Text = openFileDlg.FileName;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        //下载通讯录模板
        private void LinkLblDownLoadTemplateClicked(object sender, RoutedEventArgs e)
        {
            Forms.SaveFileDialog fileDlg = new Forms.SaveFileDialog()
            {
                DefaultExt = ImportAddress.StrDefaultFileExtension2003,
                Filter = "Excel文件(*.xls)|*.xls",
                FileName = ImportAddress.StrTemplateFile

            };
            //如果操作不成功直接返回
            if (fileDlg.ShowDialog() != Forms.DialogResult.OK) return;
            // Nothing is written unless the dialog returned OK with a non-blank file name.
            if (fileDlg.FileName.Trim().Length == 0) return;

            Utils.DownLoadExcelTemplate(ImportAddress.StrTemplateName, fileDlg.FileName);
        }

        //选择导入到个人通讯录
        private void RbtnPersonChecked(object sender, RoutedEventArgs e)
        {
            // Returns early while _groupList is still null, as it is before the constructor
            // assigns it; otherwise the lists are reloaded from the personal book.
            if (this._groupList == null) return;
            this._groupList = this._newsLetterObj.GetPersonGroupList();
            _contactList.Clear();
            foreach (ContactorEntity temp in this._newsLetterObj.GetPersonConcactList())
            {
                this._contactList.Add(temp.ContactName);
            }
        }
        //选择导入到企业通讯录
        private void RbtnCompanyChecked(object sender, RoutedEventArgs e)
        {
            // Replaces both limit lists with the company book's groups and contact names, so the
            // 50 and 1000 limits apply to that book.
            this._groupList = this._newsLetterObj.GetCompanyGroupList();
            _contactList.Clear();
            foreach (ContactorEntity temp in this._newsLetterObj.GetCompanyConcactList())
            {
                this._contactList.Add(temp.ContactName);
            }
        }
        #endregion
        private void WindowClosing(object sender,CancelEventArgs e)
        {
            // Detaches the worker's handlers when the window closes, so they no longer reference
            // this window.
            this._bgWorker.DoWork -= this.BgWorkerDoWork;
            this._bgWorker.ProgressChanged -= this.BgWorkerProgressChanged;
            this._bgWorker.RunWorkerCompleted -= this.BgWorkerRunWorkerCompleted;
        }

    }
}
