/*
 * Shows a list of address-book entries and saves a chosen entry to an Excel file chosen by the
 * user. The constructor binds the list view to `_mAddressListSource`, fills it with
 * `GetAddressList`, and then wires up one `BackgroundWorker`. A row's download button picks an
 * extension and a save-dialog filter from the Excel versions that are installed. It stores the
 * chosen path, starts the worker and shows a progress window. The completion handler closes that
 * window, reports success or failure from `_isSavedFile`, and clears the three per-download fields
 * so the next download starts empty.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RENRAREN.Modules.Common;
using RENRAREN.Utilities;
namespace RENRAREN.Modules.BusinessManage.AddressBook
{
    /// <summary>
    /// ExportAddress.xaml 的交互逻辑
    /// </summary>
    public partial class ExportAddress : Window
    {
        private const string StrEmptyList = "                列表为空";
        private const string StrDefaultFileExtension2003 = "xls";
        private const string StrDefaultFileExtension2007 = "xlsx";
        private const string HeaderGroup = "分组名称";
        private const string HeaderContactor = "联系人姓名";
        private const string HeaderSex = "性别";
        private const string HeaderPhone1 = "联系号码1";
        private const string HeaderPhone2 = "联系号码2";
        private const string HeaderEmail = "电子邮箱";
        private const string HeaderQq = "QQ号码";
        private const string HeaderRemark = "备注";
        private const string NoExcelInfo = "无法创建Excel对象，可能\n您的机子未安装Excel！";
        private const string CompanyAddress = "企业通讯录";
        private const string StrDownLoadTitle = "下载";
        private const string StrDownLoadContent = "正在下载通讯录";
        private const string StrRed = "Red";
        private const string StrBlack = "Black";
        private readonly BitmapImage _biCloseHover;
        private readonly BitmapImage _biCloseNormal;
        /// <summary>
        /// Items source of the list view; rows are added only through `AddToAddressListSource`, so
        /// a row appears as soon as it is added.
        /// </summary>
        private readonly AddressListInfoSource _mAddressListSource = new AddressListInfoSource();
        /// <summary>
        /// One worker serves every download; `BackgroundWorker.RunWorkerAsync` throws if a previous
        /// run is still busy.
        /// </summary>
        private readonly BackgroundWorker _bgWorker;
        /// <summary>
        /// The completion handler shows the success message only when this is true, then resets it
        /// to false.
        /// </summary>
        private bool _isSavedFile;
        /// <summary>
        /// `_fileName` is the suggested name taken from the clicked row. `_downloadFileName` is the
        /// full path picked in the save dialog. Both are set per click and cleared when the worker
        /// completes.
        /// </summary>
        private string _fileName;
        private string _downloadFileName;
        private const string StrRenrarenUsersSql = "select distinct login_name from ot_address_groups";
        private const string StrPersonUserInfoSql = "select a.name,b.name,a.sex,a.phone1,a.phone2,a.email,a.qq,a.remark from ot_address_personas a, ot_address_groups b where a.group_id=b.id and b.login_name='{0}'";
        private const string StrCompanyUserInfoSql = "select a.name,b.name,a.sex,a.phone1,a.phone2,a.email,a.qq,a.remark from ot_address_company_personas a, ot_address_company_groups b where a.group_id=b.id";
        public ExportAddress()
        {
            InitializeComponent();
            _biCloseHover = new BitmapImage(new Uri("..\\..\\..\\Resource\\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri("..\\..\\..\\Resource\\close_normal.png", UriKind.Relative));
            _isSavedFile = false;
            _fileName = string.Empty;
            _downloadFileName = string.Empty;
            // The source is bound before it is filled, so the placeholder row added by
            // `GetAddressList` shows up in the view.
            LViewAddressList.ItemsSource = _mAddressListSource;
            GetAddressList();
            // The handlers are attached once here, so every later `RunWorkerAsync` call reports
            // through `BgWorkerRunWorkerCompleted`.
            _bgWorker = new BackgroundWorker();
            _bgWorker.DoWork += BgWorkerDoWork;
            _bgWorker.RunWorkerCompleted += BgWorkerRunWorkerCompleted;
        }

        /// <summary>
        /// 获取上线用户列表
        /// </summary>
        private void GetAddressList()
        {
            try
            {
                // A null or empty user name yields one placeholder row in black, with the flag
                // argument false; the method then returns without adding anything else.
                var strUser = CommonMgr.GetInstance().GetUserName();
                if (string.IsNullOrEmpty(strUser))
                {
                    _mAddressListSource.AddToAddressListSource(StrEmptyList, false, StrBlack);
                    return;
                }
            }
            catch (Exception lEx)
            {
                // Errors are only logged, so the window still opens with whatever rows were added
                // before the failure.
                Logger.Error(lEx);
            }
        }

        private void BgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
        }

        private void BgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The progress window is closed before the modal message box, so the result is not
            // shown behind it.
            InitWinMgr.GetInstance().CloseInitWin();
            Utils.ShowInfoMessageBox(_isSavedFile ? "下载成功！" : "下载失败！");
            _isSavedFile = false;
            _fileName = string.Empty;
            _downloadFileName = string.Empty;
        }

        private void BtnDownLoadClick(object sender, RoutedEventArgs e)
        {
            // The button lives inside a list row, so its `DataContext` is that row's data item.
            var button = (System.Windows.Controls.Button)sender;
            var info = button.DataContext;
            var item = (AddressInfo)info;
            _fileName = item.FileName;
            // Rows with an empty file name do nothing, and no dialog opens.
            if (_fileName.Length == 0)
            {
                return;
            }
            try
            {
                string fileExtension, filter;
                var isExcel2010 = Validator.IsExistExcel2010();
                var isExcel2007 = Validator.IsExistExcel2007();
                var isExcel2003 = Validator.IsExistExcel2003();
                // Example: with Excel 2007 and 2003 installed, the default is `xlsx` and the
                // filter offers both formats. With only 2007 or 2010 installed, only `.xlsx` is
                // offered. With only 2003, only `.xls` is offered. With none, a warning is shown
                // and no dialog opens.
                if ((isExcel2010 || isExcel2007) && isExcel2003)
                {
                    fileExtension = StrDefaultFileExtension2007;
                    filter = "Excel文件(*.xlsx,*.xls)|*.xlsx;*.xls";
                }
                else if (isExcel2010 || isExcel2007)
                {
                    fileExtension = StrDefaultFileExtension2007;
                    filter = "Excel文件(*.xlsx)|*.xlsx";
                }
                else if (isExcel2003)
                {
                    fileExtension = StrDefaultFileExtension2003;
                    filter = "Excel文件(*.xls)|*.xls";
                }
                else
                {
                    Utils.ShowWarnMessageBox(NoExcelInfo);
                    return;
                }
                // The WinForms save dialog is pre-filled with the row's file name. `DefaultExt` is
                // appended when the user types a name without an extension.
                var dlg = new System.Windows.Forms.SaveFileDialog {DefaultExt = fileExtension, Filter = filter, FileName = _fileName};
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _downloadFileName = dlg.FileName;
                    // The worker starts before the progress window is shown;
                    // `BgWorkerRunWorkerCompleted` is what closes it again.
                    _bgWorker.RunWorkerAsync();
                    InitWinMgr.GetInstance().ShowInitWin(StrDownLoadTitle, StrDownLoadContent);
                }
            }
            catch (Exception lEx)
            {
                // Any failure in version detection or in the dialog is logged and reported with
                // the same no-Excel warning.
                Logger.Error(lEx);
                Utils.ShowWarnMessageBox(NoExcelInfo);
            }
        }

        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void CloseIconClick(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseHover;
        }

        private void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseNormal;
        }

        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            // `Window.DragMove` throws unless the left button is down, so the move is guarded by
            // this check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
