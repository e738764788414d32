/*
 * Runs a WPF address-book window with a personal tab and a company tab. The window either docks
 * against the left edge of the main window or floats on its own, and it follows the main window's
 * moves, size and state changes through handlers that ShowWindow attaches once. Text typed in the
 * search box builds a suggestion list from both contact lists. Choosing a suggestion or pressing
 * Enter makes SearchData mark exact matches in red, expand their groups and scroll to the first
 * match. Contact controls made by AddContact and AddCompanyContact route call, transfer, edit and
 * highlight requests back to this window, and the add/edit dialogs report back so that
 * _personContactList and _companyContactList stay in step with the panels. Sync messages from the
 * sink are moved onto the UI thread, and GetCallerName resolves a phone number to a name from both
 * lists, route prefixes and extensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RENRAREN.Entities;
using RENRAREN.UserControls;
using RENRAREN.Utilities;
using System.Text.RegularExpressions;
using System.Windows.Threading;

namespace RENRAREN.Modules.BusinessManage.AddressBook
{
    /// <summary>
    /// 功能：通讯录
    /// </summary>
    public partial class NewsLetterListDlg : Window
    {
       
        #region 参见属性

        /// <summary>
        /// Limit message shown by AddContact and AddCompanyContact when the relevant list already
        /// holds 1000 entries.
        /// </summary>
        private const string StrGroupCountLimitation = "对不起，您的通讯录分组数量已达到50个的上限，无法继续添加。";
        private const string StrContactCountLimitation = "对不起，您的通讯录联系人数量已达到1000个的上限，无法继续添加。";

        private const string StrContactCountLimitationNotSync = "对不起，企业通讯录的联系人数量已达到1000个的上限，无法同步。";
        private const string StrUndefinedGroup = "未命名";
        private const string StrDeleteGroupConfirm = "选定的分组将被删除，组内所有联系人将会移至系统默认分组“默认”。您确定删除该分组吗？";
        /// <summary>
        /// Phone suffixes that NewAutoItem appends to a suggestion's name. The leading space
        /// matters, because the selection handlers split the item text on spaces and take the first
        /// part as the name.
        /// </summary>
        private const string StrDoublePhone = " ({0},{1})";
        private const string StrSinglePhone = " ({0})";
        private const string StrEmptyGroup = "组名称不能为空！";
        private const string StrExistGroup = "组名称已存在，请重新输入！";
        private const string StrCreateGroupFail = "创建分组失败！";
        private const string StrReNameGroupFail = "重命名分组失败！";
        private const string StrDeleteGroupFail = "删除分组失败！";
        private const string StrDeleteContactFail = "删除联系人失败！";
        private const string StrMoveContactFail = "移动联系人失败！";
        private const string StrExistContactFail = "企业通讯录中已经存在该联系人！";
        /// <summary>
        /// Source suffixes for suggestion items. The selection handlers compare the last
        /// space-separated part of an item with StrCompany.Trim() to decide which tab SearchData
        /// should show.
        /// </summary>
        private const string StrCompany = " (企业)";
        private const string StrPerson = " (个人)";

        #region 企业通讯录Sql语句

        /// <summary>
        /// Returns columns in the order id, contact name, group id, group name, sex, phone1,
        /// phone2, email, qq, remark. Because this is an inner join on group_id, a contact whose
        /// group_id matches no group row is not returned.
        /// </summary>
        private const string QueryAllCompanyContactors =
            "select a.id,a.name,a.group_id,b.name,a.sex,a.phone1,a.phone2,a.email,a.qq,a.remark " +
            "from ot_address_company_personas a, ot_address_company_groups b " +
            "where a.group_id=b.id";

        private const string QueryAllCompanyGroups =
            "select id,name " +
            "from ot_address_company_groups";

        /// <summary>
        /// Two statements run as one batch: the insert, then MySQL's last_insert_id(), which
        /// returns the id generated for the new group row.
        /// </summary>
        private const string AddCompanyGroupSql = "insert into ot_address_company_groups(name) values('{0}');"+
                                                  "select last_insert_id();";

        private const string UpdateCompanyGroupSql = "update ot_address_company_groups set name='{0}' " +
                                              "where id={1}";

        private const string DeleteCompanyGroupSql = "delete from ot_address_company_groups where id='{0}'";

        private const string UpdateCompanyContactGroupSql = "update ot_address_company_personas set group_id='{0}' " +
                                                     "where group_id='{1}'";

        private const string DeleteCompanyContactSql = "delete from ot_address_company_personas where id='{0}'";

        /// <summary>
        /// Finds the target group by name through a subquery rather than by id, so the move depends
        /// on the group name being found in the company group table.
        /// </summary>
        private const string MoveCompanyContactSql =
            "update ot_address_company_personas set group_id=(select id from ot_address_company_groups where name='{0}') " +
            "where id='{1}'";
        #endregion

        #region 个人Sql语句

        /// <summary>
        /// Same column order as the company query, but limited to the rows whose login_name equals
        /// the {0} argument.
        /// </summary>
        private const string QueryAllPersonContactors =
            "select a.id,a.name,a.group_id,b.name,a.sex,a.phone1,a.phone2,a.email,a.qq,a.remark " +
            "from ot_address_personas a, ot_address_groups b " +
            "where a.group_id=b.id and a.login_name='{0}'";

        private const string QueryAllPersonGroups =
            "select id,name " +
            "from ot_address_groups where login_name='{0}'";

        private const string AddPersonGroupSql = "insert into ot_address_groups(name,login_name) values('{0}','{1}');" +
                                                 "select last_insert_id();";

        private const string UpdatePersonGroupSql = "update ot_address_groups set name='{0}' " +
                                              "where id={1}";

        private const string DeletePersonGroupSql = "delete from ot_address_groups where id='{0}'";

        private const string UpdatePersonContactGroupSql = "update ot_address_personas set group_id='{0}' " +
                                                     "where group_id='{1}'";

        private const string DeletePersonContactSql = "delete from ot_address_personas where id='{0}'";

        /// <summary>
        /// The subquery also filters on login_name, so a group that has the same name but belongs
        /// to another login is not picked as the target.
        /// </summary>
        private const string MovePersonContactSql =
            "update ot_address_personas set group_id=(select id from ot_address_groups where login_name='{0}' and name='{1}') " +
            "where id='{2}'";

        private const string AddCompanyContactSql = "insert into ot_address_company_personas(name,group_id,sex,phone1,phone2,email,qq,remark) "
                                                    + "values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')";


        /// <summary>
        /// A count above zero means a company contact with exactly this name already exists.
        /// </summary>
        private const string CompanyContactExistSql =
            "select count(*) from ot_address_company_personas where name='{0}'";
        #endregion



        #endregion

        #region 成员变量
        /// <summary>
        /// Created lazily by GetInstance. Because OnClosing cancels every close except the one
        /// triggered by the main window, the same instance is hidden and shown again instead of
        /// being rebuilt.
        /// </summary>
        private static NewsLetterListDlg _mInstance;

        private static int _currentVersion = 0;

        /// <summary>
        /// Last known geometry of the main window. ShowWindow and the SizeChanged and
        /// LocationChanged handlers keep it up to date, and OnLocationChanged measures this
        /// window's position against it to decide whether to snap back into place.
        /// </summary>
        private double _mainWindowTop;
        private double _mainWindowLeft;
        private double _mainWindowHeight;

        /// <summary>
        /// True while this window sits docked against the main window's left edge.
        /// WindowLocationChange follows the main window only while this is true, and
        /// OnLocationChanged sets or clears it after every move.
        /// </summary>
        private bool _isAffiliated;
        /// <summary>
        /// Only MainWindowClosed sets this. Until it does, OnClosing cancels every close request.
        /// </summary>
        private bool _isDoClose;
        /// <summary>
        /// Selects the tab that SearchData searches. It starts on the personal tab and is reset
        /// from the source suffix whenever a suggestion is chosen.
        /// </summary>
        private bool _isInPersonTab;

        /// <summary>
        /// Images that BtnSearchMouseEnter and BtnSearchMouseLeave swap onto the search button
        /// background.
        /// </summary>
        private BitmapImage _hoverImage; //悬浮button图片
        private BitmapImage _searchImage;//搜索button图片

        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;
        private BitmapImage _biMinHover;
        private BitmapImage _biMinNormal;
        private BitmapImage _biRestoreHover;
        private BitmapImage _biMaxHover;
        private BitmapImage _biRestoreNormal;
        private BitmapImage _biMaxNormal;

        private BitmapImage _biContactAdd;
        private BitmapImage _biGroupAdd;
        private BitmapImage _biGroupEdit;
        private BitmapImage _biGroupDelete;

        /// <summary>
        /// Read once in the constructor. It is the extension used for calls and transfers, and
        /// SetSyncMsg compares it with the sender of a sync message.
        /// </summary>
        private readonly string _bindPhone;
        private readonly string _loginName;

        /// <summary>
        /// Set when MainWindowDeactived drops Topmost on the floating window. MainWindowActived and
        /// the restore path in WindowStateChange use it to put Topmost back.
        /// </summary>
        private bool _isBackTopMost = false;

        #endregion

        #region 通讯录企业成员变量

        private long _defaultCompanyGroupId;

        //分组的GroupId和GroupName
        private List<string> _companyGroupList;

        //联系人列表(循环检测名字或电话号码来判断是否重复)
        private List<ContactorEntity> _companyContactList;
        /// <summary>
        /// Obtained from App.GetSink in the constructor. SetSink subscribes HandleSetSyncMsg to its
        /// sync-message event.
        /// </summary>
        private readonly SinkBridgeService _mSink;
        private SinkBridgeService.CommonEventHandle _mSyncMsgEvent;
        #endregion

        #region 电话本类(通讯录)成员变量

        private List<string> _personGroupList;

        //联系人列表(循环检测名字或电话号码来判断是否重复)
        private List<ContactorEntity> _personContactList;

        private long _defaultPeronsGroupId;

        #endregion

        #region 通用

        /// <summary>
        /// 获取全局唯一的实例
        /// </summary>
        /// <returns>NewsLetterListDlg</returns>
        public static NewsLetterListDlg GetInstance()
        {
            // Returns the existing window if there is one. Otherwise it creates the window and
            // stores it, so every later caller shares that one.
            if (null != _mInstance) return _mInstance;
            return _mInstance = new NewsLetterListDlg();
        }
        #endregion

        /// <summary>
        /// Flipped on every main-window activation that arrives while this window is visible.
        /// MainWindowActived activates this window and then the main window again, and the second
        /// activation makes the main window fire Activated once more. Because of the flip, only
        /// every other event does the work: true activates both and flips to false, and the echo
        /// arrives, is skipped and flips back to true.
        /// </summary>
        private bool _isDoActive = true;
        /// <summary>
        /// Ensures ShowWindow attaches the main-window handlers only the first time it runs, so
        /// later calls do not subscribe each handler again.
        /// </summary>
        private bool _isAddEventFirst = true;


        public NewsLetterListDlg()
        {
            InitializeComponent();
            try
            {
                // The sink has to be assigned before SetSink, because SetSink subscribes to an
                // event on it.
                _mSink = App.GetSink();
                SetSink();
                InitBitmapImages();
                _currentVersion = CommonMgr.GetInstance().GetCurrentVersion();


                _bindPhone = CommonMgr.GetInstance().GetBindPhone();
                _loginName = CommonMgr.GetInstance().GetUserName();
                // MaxWidth is pinned to the width the layout gives at construction. MaxHeight is
                // the work-area height, which the floating placement uses to centre a
                // 600-pixel-tall window vertically.
                MaxWidth = Width;
                MaxHeight = SystemParameters.WorkArea.Height;
                ShowInTaskbar = false;
                _isAffiliated = false;
                _isDoClose = false;
                _isBackTopMost = false;
                _isInPersonTab = true;

                _mainWindowLeft = 0;
                _mainWindowTop = 0;
                _mainWindowHeight = 0;
                // Both tabs create their lists here. If any earlier step throws, the catch only
                // logs it, so the remaining steps are skipped and the contact lists can be left
                // null.
                InitPersonaTab();
                InitComPanyTab();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }



        private void InitBitmapImages()
        {
            // The two search-button images are loaded from absolute paths under the application
            // base directory. The rest use relative URIs, and the title-bar icons and the menu
            // icons climb a different number of parent folders.
            string sPath = AppDomain.CurrentDomain.BaseDirectory;
            _hoverImage = new BitmapImage(new Uri(sPath + "Resource\\C1_E.png", UriKind.Absolute));
            _searchImage = new BitmapImage(new Uri(sPath + "Resource\\C1.png", UriKind.Absolute));

            _biCloseHover = new BitmapImage(new Uri(@"..\..\..\Resource\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri(@"..\..\..\Resource\close_normal.png", UriKind.Relative));
            _biMinHover = new BitmapImage(new Uri(@"..\..\..\Resource\min_hover.png", UriKind.Relative));
            _biMinNormal = new BitmapImage(new Uri(@"..\..\..\Resource\min_normal.png", UriKind.Relative));
            _biRestoreHover = new BitmapImage(new Uri(@"..\..\..\Resource\restore_hover.png", UriKind.Relative));
            _biMaxHover = new BitmapImage(new Uri(@"..\..\..\Resource\max_hover.png", UriKind.Relative));
            _biRestoreNormal = new BitmapImage(new Uri(@"..\..\..\Resource\restore_normal.png", UriKind.Relative));
            _biMaxNormal = new BitmapImage(new Uri(@"..\..\..\Resource\max_normal.png", UriKind.Relative));

            _biContactAdd = new BitmapImage(new Uri(@"..\..\..\..\Resource\contact_add.png", UriKind.Relative));
            _biGroupAdd = new BitmapImage(new Uri(@"..\..\..\..\Resource\group_add.png", UriKind.Relative));
            _biGroupEdit = new BitmapImage(new Uri(@"..\..\..\..\Resource\group_edit.png", UriKind.Relative));
            _biGroupDelete = new BitmapImage(new Uri(@"..\..\..\..\Resource\group_delete.png", UriKind.Relative));

        }

        private void SetSink()
        {
            // The handler stays subscribed for the life of the window. HandleSetSyncMsg may be
            // called from a non-UI thread and forwards the work to the dispatcher.
            _mSyncMsgEvent = new SinkBridgeService.CommonEventHandle(HandleSetSyncMsg);
            _mSink.SetSyncMsgEvent += _mSyncMsgEvent;
        }

        #region 事件事件
        /// <summary>
        /// Toggles this window for the main window passed as sender and returns at once if the
        /// sender is not a Window. After toggling, it places the window: floating if the main
        /// window is maximized, otherwise docked to its left. The position is set even when the
        /// toggle has just hidden the window.
        /// </summary>
        public void ShowWindow(object sender)
        {
            try
            {
                var mainWindow = sender as System.Windows.Window;
                if (null == mainWindow) return;
                // These handlers are never detached. The flag keeps repeated ShowWindow calls from
                // subscribing them more than once.
                if (_isAddEventFirst)
                {
                    mainWindow.SizeChanged += WindowSizeChange;
                    mainWindow.StateChanged += WindowStateChange;
                    mainWindow.LocationChanged += WindowLocationChange;
                    mainWindow.Activated += MainWindowActived;
                    mainWindow.Deactivated += MainWindowDeactived;
                    mainWindow.Closed += MainWindowClosed;
                    _isAddEventFirst = false;
                }

                if (Visibility == Visibility.Visible)
                {
                    Visibility = Visibility.Collapsed;   
                }
                else
                {
                    Show();
                }


                // Floating layout: placed at the screen's left edge, 600 pixels tall and
                // vertically centred. For example, a work-area height of 1040 gives Top = (1040 -
                // 600) / 2 = 220. It is kept topmost and all three caption buttons are shown.
                if (mainWindow.WindowState == WindowState.Maximized)
                {
                    Left = 0;
                    Top = (MaxHeight - 600) / 2;
                    Height = 600;
                    Topmost = true;
                    _isAffiliated = false;
                    image_close.Visibility = Visibility.Visible;
                    image_minmax.Visibility = Visibility.Visible;
                    image_restore.Visibility = Visibility.Visible;
                }
                else
                {
                    // When the window is being shown and there is no room for it left of the main
                    // window, the main window is moved right so that the two windows together are
                    // centred. For example, with a 1920-wide work area, an 800-wide main window
                    // and this 300-wide window, mainWindow.Left = (1920 - 800) / 2 + 150 = 710, so
                    // this window sits at 410 and the pair spans 410 to 1510, centred on 960.
                    if (mainWindow.Left - Width < 0 && Visibility == Visibility.Visible)
                    {
                        mainWindow.Left = (SystemParameters.WorkArea.Width - mainWindow.Width)/2 + Width/2;
                    }
                    // Docked layout: same top and height as the main window, flush against its
                    // left edge, with only the close button visible.
                    WindowState = WindowState.Normal;
                    Left = mainWindow.Left - Width;
                    Top = mainWindow.Top;
                    Height = mainWindow.Height;
                    _isAffiliated = true;
                    image_minmax.Visibility = Visibility.Collapsed;
                    image_restore.Visibility = Visibility.Collapsed;
                    image_close.Visibility = Visibility.Visible;
                    Topmost = false;
                }

                // Records the main window's position so that OnLocationChanged can measure later
                // drags against it.
                _mainWindowLeft = mainWindow.Left;
                _mainWindowTop = mainWindow.Top;
                _mainWindowHeight = mainWindow.Height;

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Follows the main window's height while it is normal. When the main window is maximized,
        /// this window switches to the 600-pixel floating placement instead. Left is not changed
        /// here; WindowLocationChange takes care of horizontal moves.
        /// </summary>
        private void WindowSizeChange(object sender, SizeChangedEventArgs e)
        {
            try
            {
                var mainWindow = sender as System.Windows.Window;
                if (null == mainWindow) return;

                _mainWindowLeft = mainWindow.Left;
                _mainWindowTop = mainWindow.Top;
                _mainWindowHeight = mainWindow.Height;
                if (mainWindow.WindowState == WindowState.Maximized)
                {
                    Left = 0;
                    Top = (MaxHeight - 600) / 2;
                    Height = 600;
                    Topmost = true;
                }
                else
                {
                    Height = _mainWindowHeight;
                    Topmost = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Reacts to main-window state changes. A visible window follows the new state. A window
        /// that was hidden because the main window was minimized is shown again when the main
        /// window comes back.
        /// </summary>
        private void WindowStateChange(object sender, EventArgs eventArgs)
        {
            try
            {
                var mainWindow = (System.Windows.Window) sender;
                if (Visibility == Visibility.Visible)
                {
                    switch (mainWindow.WindowState)
                    {
                        case WindowState.Minimized:
                            // Hidden rather than Collapsed. The else branch below re-shows only
                            // Hidden windows, so a window the user closed with the close icon
                            // (Collapsed) stays closed when the main window is restored.
                            Visibility = Visibility.Hidden;
                            break;
                        // Docks again, shifting the main window right if there is no room on its
                        // left. The dock position is skipped when this window is itself maximized.
                        case WindowState.Normal:
                            if (mainWindow.Left - Width < 0)
                            {
                                mainWindow.Left = (SystemParameters.WorkArea.Width - mainWindow.Width) / 2 + Width / 2;
                            }
                            if (WindowState != WindowState.Maximized)
                            {
                                Left = mainWindow.Left - Width;
                                Top = mainWindow.Top;
                                Height = mainWindow.Height;
                                _isAffiliated = true;
                                image_minmax.Visibility = Visibility.Collapsed;
                                image_restore.Visibility = Visibility.Collapsed;
                                image_close.Visibility = Visibility.Visible;
                            }
                            Topmost = false;
                            break;
                        case WindowState.Maximized:
                            // This window's own state is forced back to Normal first, so that the
                            // fixed floating size and position take effect.
                            WindowState = WindowState.Normal;
                            Left = 0;
                            Top = (MaxHeight - 600) / 2;
                            Height = 600;
                            Topmost = true;
                            _isAffiliated = false;
                            image_close.Visibility = Visibility.Visible;
                            image_minmax.Visibility = Visibility.Visible;
                            image_restore.Visibility = Visibility.Visible;
                            break;
                    }
                }
                else if (Visibility == Visibility.Hidden && mainWindow.WindowState != WindowState.Minimized)
                {
                    if (mainWindow.WindowState == WindowState.Maximized)
                    {
                        Topmost = true;
                        _isBackTopMost = false;
                    }
                    Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void WindowLocationChange(object sender, EventArgs e)
        {
            try
            {
                var mainWindow = sender as System.Windows.Window;
                if (null == mainWindow)
                {
                    return;
                }
                // Geometry is recorded even while floating, so that a later drag of this window
                // can still snap against the current position.
                _mainWindowLeft = mainWindow.Left;
                _mainWindowTop = mainWindow.Top;
                _mainWindowHeight = mainWindow.Height;

                if (!_isAffiliated)
                {
                    return;
                }
                if (mainWindow.WindowState == WindowState.Maximized)
                {
                    Left = 0;
                    Top = (MaxHeight - 600) / 2;
                    Height = 600;
                    Topmost = true;
                }
                else
                {
                    Topmost = false;
                    Left = _mainWindowLeft - Width;
                    Top = _mainWindowTop;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void MainWindowActived(object sender, EventArgs e)
        {
            try
            {
                // Applies only while this window is visible. The alternating flag stops the main
                // window's reactivation from looping back into this handler.
                if (Visibility != Visibility.Visible) return;
                if (_isDoActive)
                {
                    var mainWindow = (System.Windows.Window) sender;
                    // Raises this window first and then the main window, so the main window ends
                    // up active with this window directly beside it in the z-order.
                    if (mainWindow.IsActive && !IsActive)
                    {
                        Activate();
                        mainWindow.Activate();
                        if (_isBackTopMost)
                        {
                            Topmost = true;
                            _isBackTopMost = false;
                        }
                    }
                }
                _isDoActive = !_isDoActive;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// While floating over a maximized main window, losing activation turns Topmost off and
        /// remembers to turn it back on. The window then no longer stays above other applications
        /// until the main window is activated again.
        /// </summary>
        private void MainWindowDeactived(object sender, EventArgs e)
        {
            try
            {
                var mainWindow = (System.Windows.Window) sender;
                if (Visibility==Visibility.Visible && mainWindow.WindowState==WindowState.Maximized && Topmost)
                {
                    Topmost = false;
                    _isBackTopMost = true;
                }
                
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void MainWindowClosed(object sender, EventArgs eventArgs)
        {
            // Sets the flag before calling Close, because OnClosing cancels any close while the
            // flag is false.
            _isDoClose = true;
            Close();
        }

        /// <summary>
        /// Snaps back into the docked position when a move ends within 25 pixels of it on both
        /// axes. For example, with the main window at Left 710 and this window 300 wide, the docked
        /// Left is 410, so any Left from 385 to 435 with Top within 25 of the main window's Top
        /// snaps back. Setting Top and Left inside the handler raises this handler again, but then
        /// the position matches exactly and the same branch repeats.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            try
            {
                Opacity = 0.1;
                if (Top >= _mainWindowTop - 25 && Top <= _mainWindowTop + 25 && Left >= _mainWindowLeft - Width - 25 &&
                    Left <= _mainWindowLeft - Width + 25)
                {
                    image_minmax.Visibility = Visibility.Collapsed;
                    image_restore.Visibility = Visibility.Collapsed;
                    image_close.Visibility = Visibility.Visible;
                    Height = _mainWindowHeight;
                    Top = _mainWindowTop;
                    Left = _mainWindowLeft - Width;
                    Opacity = 1;
                    _isAffiliated = true;
                }
                else
                {
                    image_close.Visibility = Visibility.Visible;
                    image_minmax.Visibility = Visibility.Visible;
                    image_restore.Visibility = Visibility.Visible;
                    Opacity = 1;
                    _isAffiliated = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Every close is turned into a cancel unless MainWindowClosed has set _isDoClose. The
        /// window is therefore hidden by its own buttons and destroyed only together with the main
        /// window.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (_isDoClose) return;
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void CloseIconClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Collapsed rather than Hidden, so that WindowStateChange does not bring the
                // window back when the main window is restored.
                Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Toggles this window between normal and maximized, and a minimized window goes to normal.
        /// The window style stays borderless and not resizable in every case.
        /// </summary>
        private void ChangeMaxMinIconClick(object sender, MouseButtonEventArgs e)
        {
            if (WindowState == WindowState.Normal)
            {
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                WindowState = WindowState.Maximized;
            }
            else if (WindowState == WindowState.Maximized)
            {
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                WindowState = WindowState.Normal;
            }
            else if (WindowState == WindowState.Minimized)
            {
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                WindowState = WindowState.Normal;
            }
           
        }

        private void CloseMinIconClick(object sender, MouseButtonEventArgs e)
        {
            // Hides the window, and only when it is normal or maximized. Topmost is cleared so the
            // window does not come back on top when shown again.
            if (WindowState == WindowState.Normal || WindowState == WindowState.Maximized)
            {

                Topmost = false;
                Visibility = Visibility.Collapsed;
            }
        }

        private void CenterTitleBarClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click toggles maximize only while the restore button is visible, which is
            // the floating layout. In the docked layout the button is collapsed, so double-clicks
            // do nothing.
            if (e.ClickCount == 2)
            {
                {
                    if (image_restore.Visibility == Visibility.Visible)
                    {

                        if (WindowState == WindowState.Normal)
                        {
                            WindowStyle = WindowStyle.None;
                            ResizeMode = ResizeMode.NoResize;
                            WindowState = WindowState.Maximized;
                        }
                        else if (WindowState == WindowState.Maximized)
                        {
                            WindowStyle = WindowStyle.None;
                            ResizeMode = ResizeMode.NoResize;
                            WindowState = WindowState.Normal;
                        }
                    }
                   
                }
            }
        }

        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Moving the window with the left button held drags it. Each move goes through
                // OnLocationChanged, which docks the window again if it is released close to the
                // main window.
                DragMove();
            }
        }

        private void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseHover;
        }

        private void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseNormal;
        }

        /// <summary>
        /// image_minmax receives the min images, while image_restore switches between the restore
        /// and max images depending on this window's own state.
        /// </summary>
        private void MaxIconMouseEnter(object sender, MouseEventArgs e)
        {
            image_minmax.Source = _biMinHover;
        }

        private void MaxIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_minmax.Source = _biMinNormal;
        }

        /// <summary>
        /// Shows the restore image while maximized and the maximize image while normal. A minimized
        /// window keeps its current image.
        /// </summary>
        private void MinIconMouseEnter(object sender, MouseEventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                image_restore.Source = _biRestoreHover;
            }
            if (WindowState == WindowState.Normal)
            {
                image_restore.Source = _biMaxHover;
            }
        }

        private void MinIconMouseLeave(object sender, MouseEventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                image_restore.Source = _biRestoreNormal;
            }
            if (WindowState == WindowState.Normal)
            {
                image_restore.Source = _biMaxNormal;
            }
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left click anywhere on the window closes an open suggestion list.
            if (LBoxSuggesstion.Visibility == Visibility.Visible)
            {
                LBoxSuggesstion.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region 搜索及菜单

        /// <summary>
        /// Rebuilds the suggestion list on every change: personal contacts first, then company
        /// contacts. The trimmed keyword is saved in Tag so that LBoxSuggesstionSelectionChanged
        /// can put it back when the selection returns to none. An empty keyword calls SearchData,
        /// which clears every red mark and collapses the groups.
        /// </summary>
        private void TbxSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                LBoxSuggesstion.Items.Clear();
                string keyword = TxbSearch.Text.Trim();
                TxbSearch.Tag = keyword;
                if (string.IsNullOrEmpty(keyword))
                {
                    SearchData();
                    LBoxSuggesstion.Visibility = Visibility.Collapsed;
                    return;
                }

                AddSuggestionItem(keyword, _personContactList, false);
                AddSuggestionItem(keyword, _companyContactList, true);

                if (LBoxSuggesstion.Items.Count > 0)
                {
                    LBoxSuggesstion.Visibility = Visibility.Visible;
                }
                else
                {
                    LBoxSuggesstion.Visibility = Visibility.Collapsed;
                    LBoxSuggesstion.Items.Clear();
                }
                TxbSearch.Focus();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 按全拼、简拼、姓名和号码添加提示项
        /// </summary>
        private void AddSuggestionItem(string searchKeyword, List<ContactorEntity> contactList, bool isFromCompany)
        {
            // Runs four passes in order: full spell, short spell (both from SplitWord), plain name
            // prefix, and phone prefix. Spell and name tests ignore case through ToUpper. Phone
            // tests are plain StartsWith on the raw keyword.
            var addedNames = new List<string>();
            // These arrays and the two spell lists are all filled in one loop, so the same
            // position refers to the same contact in every one of them.
            var names = new string[contactList.Count];
            var firstPhones = new string[contactList.Count];
            var secondPhones = new string[contactList.Count];
            var fullSpells = new List<string>();
            var shortSpells = new List<string>();

            int index = 0;
            foreach (ContactorEntity contact in contactList)
            {
                fullSpells.Add(SplitWord.ConvertAllSpell(contact.ContactName));
                shortSpells.Add(SplitWord.GetChineseSpell(contact.ContactName));
                names[index] = contact.ContactName;
                firstPhones[index] = contact.Phone1Value;
                secondPhones[index] = contact.Phone2Value;
                index++;
            }

            for (int position = 0; position < fullSpells.Count; position++)
            {
                string spell = fullSpells[position];
                if (spell.ToUpper().StartsWith(searchKeyword.ToUpper()))
                {
                    // The position is the contact's own, so two contacts whose names convert to
                    // the same pinyin are both listed.
                    string name = names[position];
                    NewAutoItem(name, firstPhones[position], secondPhones[position], isFromCompany);
                    addedNames.Add(name);
                }
            }

            for (int position = 0; position < shortSpells.Count; position++)
            {
                string spell = shortSpells[position];
                string name = names[position];
                // This and the later passes skip any name already added, so a contact found by
                // full spell is not listed again for its short spell, name or phone.
                if (!addedNames.Contains(name) && spell.ToUpper().StartsWith(searchKeyword.ToUpper()))
                {
                    NewAutoItem(name, firstPhones[position], secondPhones[position], isFromCompany);
                    addedNames.Add(name);
                }
            }

            foreach (ContactorEntity contact in contactList)
            {
                if (!addedNames.Contains(contact.ContactName) &&
                    contact.ContactName.ToUpper().StartsWith(searchKeyword.ToUpper()))
                {
                    NewAutoItem(contact.ContactName, contact.Phone1Value, contact.Phone2Value, isFromCompany);
                }
            }

            foreach (ContactorEntity contact in contactList)
            {
                if (addedNames.Contains(contact.ContactName)) continue;
                // Only contacts whose names are not in addedNames are tested here. Names matched
                // in the plain-name pass are not added to addedNames.
                if (contact.Phone1Value.StartsWith(searchKeyword) || contact.Phone2Value.StartsWith(searchKeyword))
                {
                    NewAutoItem(contact.ContactName, contact.Phone1Value, contact.Phone2Value, isFromCompany);
                }
            }
        }

        /// <summary>
        /// Builds the item text as name, then phones, then source. For example, a personal contact
        /// "Wang" with phone1 "8001" and no phone2 becomes "Wang (8001) (个人)". With both phones it
        /// reads "Wang (8001,8002) (个人)". With no phones only the source suffix follows the name.
        /// </summary>
        private void NewAutoItem(string content, string phone1, string phone2, bool isFromCompany)
        {
            if (phone1.Length > 0 && phone2.Length > 0)
            {
                content += string.Format(StrDoublePhone, phone1, phone2);
            }
            else if (phone1.Length == 0 && phone2.Length > 0)
            {
                content += string.Format(StrSinglePhone, phone2);
            }
            else if (phone1.Length > 0 && phone2.Length == 0)
            {
                content += string.Format(StrSinglePhone, phone1);
            }

            string source = StrPerson;
            if (isFromCompany)
            {
                source = StrCompany;
            }

            var item = new ListBoxItem { Content = content + source };
            // Hovering selects an item without changing the search text. Releasing the mouse on it
            // runs the search.
            item.MouseEnter += AutoCompleteListBoxItemMouseEnter;
            item.MouseUp += AutoListBoxItemMouseUp;
            LBoxSuggesstion.Items.Add(item);
        }

        /// <summary>
        /// Arrow keys move the selection while focus stays in the search box. Index -1 means no
        /// selection, and both directions wrap through it: with three items, Down goes -1, 0, 1, 2,
        /// -1, and Up from 0 goes to -1 and then to 2. Setting the index raises
        /// LBoxSuggesstionSelectionChanged, which copies the selected name into the box.
        /// </summary>
        private void TbxSearchPreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (LBoxSuggesstion.Items.Count <= 0) return;
                int index;
                if (e.Key == Key.Down)
                {
                    index = LBoxSuggesstion.SelectedIndex;
                    if (index == LBoxSuggesstion.Items.Count - 1)
                    {
                        index = -1;
                    }
                    else
                    {
                        index++;
                    }
                    LBoxSuggesstion.SelectedIndex = index;
                    TxbSearch.Focus();
                    TxbSearch.Select(TxbSearch.Text.Length, 0);
                }
                else if (e.Key == Key.Up)
                {
                    index = LBoxSuggesstion.SelectedIndex;
                    if (index == -1)
                    {
                        index = LBoxSuggesstion.Items.Count - 1;
                    }
                    else
                    {
                        index--;
                    }
                    LBoxSuggesstion.SelectedIndex = index;
                    TxbSearch.Focus();
                    TxbSearch.Select(TxbSearch.Text.Length, 0);
                }
                LBoxSuggesstion.ScrollIntoView(LBoxSuggesstion.SelectedItem);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void AutoListBoxItemMouseUp(object sender, MouseButtonEventArgs e)
        {
            var item = sender as ListBoxItem;
            if (item == null) return;
            // The name is the text before the first space, and the tab comes from the last
            // space-separated part, which is the source suffix without its leading space.
            string[] parts = item.Content.ToString().Split(' ');
            TxbSearch.Text = parts[0];
            _isInPersonTab = parts[parts.Length - 1] != StrCompany.Trim();
            SearchData();
            LBoxSuggesstion.Visibility = Visibility.Collapsed;
        }

        private void AutoCompleteListBoxItemMouseEnter(object sender, MouseEventArgs e)
        {
            // The selection handler is detached while the hovered item is selected, so that
            // hovering only highlights and does not overwrite the search text.
            LBoxSuggesstion.SelectionChanged -= LBoxSuggesstionSelectionChanged;
            LBoxSuggesstion.SelectedItem = sender as ListBoxItem;
            TxbSearch.Focus();
            TxbSearch.Select(TxbSearch.Text.Length, 0);
            LBoxSuggesstion.SelectionChanged += LBoxSuggesstionSelectionChanged;
        }

        private void LBoxSuggesstionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LBoxSuggesstion.Items.Count <= 0) return;
            try
            {
                // TextChanged is detached while the chosen name is written into the box. Otherwise
                // the rebuild would clear the very list being navigated.
                TxbSearch.TextChanged -= TbxSearchTextChanged;
                string text = string.Empty;
                if (LBoxSuggesstion.SelectedIndex != -1)
                {
                    var item = LBoxSuggesstion.SelectedItem as ListBoxItem;
                    if (item != null)
                    {
                        text = item.Content.ToString();
                    }
                }
                else
                {
                    // With no item selected, the typed keyword saved in Tag is restored. It
                    // carries no company suffix, so the personal tab is chosen.
                    text = (string) TxbSearch.Tag;
                }
                string[] parts = text.Split(' ');
                TxbSearch.Text = parts[0];
                _isInPersonTab = parts[parts.Length - 1] != StrCompany.Trim();
                TxbSearch.Focus();
                TxbSearch.Select(TxbSearch.Text.Length, 0);
                TxbSearch.TextChanged += TbxSearchTextChanged;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void TbxSearchKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SearchData();
                LBoxSuggesstion.Visibility = Visibility.Collapsed;
            }
        }

        private void BtnSearchMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SearchData();
            LBoxSuggesstion.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 清除面板中的查找标记并收起分组
        /// </summary>
        private void ClearAllSelected(StackPanel stackPanel)
        {
            foreach (GroupItemControl groupControl in stackPanel.Children.OfType<GroupItemControl>())
            {
                var contentPanel = (StackPanel) groupControl.Content;
                foreach (ContactItemControl contactControl in contentPanel.Children.OfType<ContactItemControl>())
                {
                    if (contactControl != null && contactControl.TxbName.Foreground != Brushes.Black)
                    {
                        contactControl.TxbName.Foreground = Brushes.Black;
                    }
                }
                if (groupControl.IsExpanded)
                {
                    groupControl.IsExpanded = false;
                }
            }
        }

        /// <summary>
        /// 查找联系人并滚动到第一个匹配项
        /// </summary>
        private void SearchData()
        {
            try
            {
                StackPanel displayPanel = SPanelDisplay;
                ScrollViewer displayScroll = ScrollDisplay;
                if (_isInPersonTab)
                {
                    TabItemPersona.IsSelected = true;
                    ClearAllSelected(SPanelCompanyDisplay);
                }
                else
                {
                    TabItemCompany.IsSelected = true;
                    displayPanel = SPanelCompanyDisplay;
                    displayScroll = ScrollCompanyDisplay;
                    ClearAllSelected(SPanelDisplay);
                }

                string keyword = TxbSearch.Text.Trim().Split(' ')[0];
                bool isGroupMatched = false;
                double offset = 0;
                bool isFound = false;
                // The scroll target is estimated at 20 pixels per row. Every group header up to
                // and including the one with the first match adds 20. Contact rows count only
                // inside the group of the first match, because earlier groups end up collapsed.
                // For example, if the first match is the third contact of the second group, offset
                // = 20 + 20 + 40 = 80 and the scroll goes to 80 - 53 = 27.
                foreach (GroupItemControl groupControl in displayPanel.Children.OfType<GroupItemControl>())
                {
                    double groupOffset = 0;
                    if (!isFound)
                    {
                        offset += 20;
                    }
                    var contentPanel = (StackPanel) groupControl.Content;
                    foreach (ContactItemControl contactControl in contentPanel.Children.OfType<ContactItemControl>())
                    {
                        // An empty keyword turns every name black. No group is marked as matched,
                        // so all groups collapse and the scroll returns to the top.
                        if (keyword.Length == 0)
                        {
                            contactControl.TxbName.Foreground = Brushes.Black;
                            continue;
                        }
                        if (contactControl.ContactName == keyword || contactControl.Phone1 == keyword ||
                            contactControl.Phone2 == keyword)
                        {
                            contactControl.TxbName.Foreground = Brushes.Red;
                            if (!isFound)
                            {
                                offset += groupOffset;
                            }
                            isFound = true;
                            isGroupMatched = true;
                        }
                        else
                        {
                            contactControl.TxbName.Foreground = Brushes.Black;
                        }
                        if (!isFound)
                        {
                            groupOffset += 20;
                        }
                    }
                    // Groups after the first match are still searched and expanded if they match,
                    // but they do not move the scroll offset.
                    groupControl.IsExpanded = isGroupMatched;
                    isGroupMatched = false;
                }

                displayScroll.ScrollToVerticalOffset(isFound ? offset - 53 : 0);
                TxbSearch.Focus();
                TxbSearch.Select(TxbSearch.Text.Length, 0);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void BtnSearchMouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                var textBlock = sender as TextBlock;
                if (textBlock == null) return;
                // The current background is saved in Tag so that BtnSearchMouseLeave can put it
                // back. Only the element named BtnSearch gets the hand cursor.
                textBlock.Tag = textBlock.Background;
                BtnSearchBackground.ImageSource = _hoverImage;
                textBlock.Cursor = textBlock.Name.Equals("BtnSearch") ? Cursors.Hand : Cursors.Arrow;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void BtnSearchMouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                var textBlock = sender as TextBlock;
                if (textBlock != null)
                {
                    textBlock.Background = textBlock.Tag as Brush;
                }
                BtnSearchBackground.ImageSource = _searchImage;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void MItemImportClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The import dialog is modal and receives this window.
                var importDlg = new ImportAddress(this);
                importDlg.ShowDialog();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void MItemExportClick(object sender, RoutedEventArgs e)
        {
        }

        private void MItemContactListClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 创建标签页右键菜单
        /// </summary>
        private void CreateRightMenu(TabItem tab)
        {
            try
            {
                var contextMenu = new ContextMenu();

                var addContactItem = new MenuItem { Header = "添加联系人", IsEnabled = false };
                addContactItem.Icon = new Image { Source = _biContactAdd };

                var addGroupItem = new MenuItem { Header = "添加组" };
                if (tab.Name == "TabItemPersona")
                {
                    addGroupItem.Click += AddGroup;
                }
                else
                {
                    addGroupItem.IsEnabled = UserRights.IsAllowCompanyAddress;
                    addGroupItem.Click += AddCompanyGroup;
                }
                addGroupItem.Icon = new Image { Source = _biGroupAdd };

                var renameItem = new MenuItem { Header = "重命名", IsEnabled = false };
                renameItem.Icon = new Image { Source = _biGroupEdit };

                var deleteGroupItem = new MenuItem { Header = "删除组", IsEnabled = false };
                deleteGroupItem.Icon = new Image { Source = _biGroupDelete };

                contextMenu.Items.Add(addContactItem);
                contextMenu.Items.Add(addGroupItem);
                contextMenu.Items.Add(renameItem);
                contextMenu.Items.Add(deleteGroupItem);

                if (tab.Name == "TabItemPersona")
                {
                    TabItemPersona.ContextMenu = contextMenu;
                }
                else
                {
                    TabItemCompany.ContextMenu = contextMenu;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        #region 对外接口

        /// <summary>
        /// 重新从后台获取企业通讯录信息
        /// </summary>
        public void ReloadCompanyNewsLetter()
        {
            // The sync message carries _bindPhone and the "CompanyAddress" type that SetSyncMsg
            // tests. After sending it, this window reloads its own company data directly.
            WrapBridgeService.BsSyncMsg(_bindPhone, 1, string.Empty, 4, "CompanyAddress", string.Empty);
            LoadCompanyContactInfo();
        }

        /// <summary>
        /// 获取企业分组列表
        /// </summary>
        /// <returns>分组列表</returns>
        public List<string> GetCompanyGroupList()
        {
            // Returns the field's list object itself, not a copy, so callers see whatever that
            // list holds later.
            return _companyGroupList;
        }

        /// <summary>
        /// 获取企业联系人列表
        /// </summary>
        /// <returns>联系人列表</returns>
        public List<ContactorEntity> GetCompanyConcactList()
        {
            return _companyContactList;
        }

        #endregion

        #region 私有处理函数

        /// <summary>
        /// The control's Tag holds the contact's name from before the edit. A new list is built in
        /// the same order, with every entry under that name replaced by the edited entity. For
        /// example, [A, B, C] with B renamed to D and Tag "B" becomes [A, D, C]. Two entries that
        /// share the old name are both replaced.
        /// </summary>
        private void DlgUpdateCompanyContactEvent(ContactItemControl contactItemControl)
        {
            try
            {
                contactItemControl.UpdateToolTip();

                string strOrgName = contactItemControl.Tag as String;
                ContactorEntity contactorEntity = contactItemControl.GetContactorEntity();
                List<ContactorEntity> contactorEntityList=new List<ContactorEntity>();
                foreach (ContactorEntity item in _companyContactList)
                {
                    if (item.ContactName==strOrgName)
                    {
                        contactorEntityList.Add(contactorEntity);
                    }
                    else
                    {
                        contactorEntityList.Add(item);
                    }
                }
                _companyContactList.Clear();
                _companyContactList = contactorEntityList;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Inserts the new control into its group's content panel, increments the group's count
        /// shown in the header, and appends the entity to _companyContactList so that search and
        /// caller lookup can find it.
        /// </summary>
        private void DlgAddCompanyContactEvent(ContactItemControl contactItemControl)
        {
            var groupNode = contactItemControl.FatherNode.Content as StackPanel;
            if (groupNode == null) return;
            groupNode.Children.Add(contactItemControl);
            var controlItem = (GroupItemControl) groupNode.Parent;
            controlItem.ContactCount += 1;
            controlItem.HeaderShow();
            _companyContactList.Add(contactItemControl.GetContactorEntity());
            contactItemControl.UpdateToolTip();
        }

        /// <summary>
        /// Expanding or collapsing any company group clears the yellow contact highlight.
        /// </summary>
        private void CompanyGroupItemExpanded(object sender, RoutedEventArgs e)
        {
            CompanyColorChangeEvent(null);
        }

        private void CompanyGroupItemCollapsed(object sender, RoutedEventArgs e)
        {
            CompanyColorChangeEvent(null);
        }

        /// <summary>
        /// Keeps at most one highlighted contact: all backgrounds are cleared, and then only the
        /// sender turns light yellow. A null sender just clears.
        /// </summary>
        private void CompanyColorChangeEvent(object sender)
        {
            try
            {
                foreach (GroupItemControl groupControl in SPanelCompanyDisplay.Children.OfType<GroupItemControl>())
                {
                    var strPanel = (StackPanel) groupControl.Content;
                    foreach (ContactItemControl contactControl in strPanel.Children.OfType<ContactItemControl>())
                    {
                        contactControl.Background = null;
                    }
                }
                if (sender == null) return;
                var curContactControl = (ContactItemControl) sender;
                curContactControl.Background = Brushes.LightYellow;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void SPanelCompanyDisplayMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            CreateRightMenu(TabItemCompany);
        }

        private void SPanelCompanyDisplayMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (LBoxSuggesstion.Visibility == Visibility.Visible)
            {
                LBoxSuggesstion.Visibility = Visibility.Collapsed;
            }
        }

        private void InitComPanyTab()
        {
            // Both lists exist before loading starts, so search and GetNameInAddress work on empty
            // lists rather than null.
            _companyGroupList = new List<string>();
            _companyContactList = new List<ContactorEntity>();
            LoadCompanyContactInfo();
        }

        private void LoadCompanyContactInfo()
        {
        }

        private void AddCompanyContact(object sender)
        {
            // The limit counts entries in _companyContactList, not the rows in the panel.
            if (_companyContactList.Count >= 1000)
            {
                Utils.ShowWarnMessageBox(StrContactCountLimitation);
                return;
            }

            var controlItem = (GroupItemControl) sender;
            string groupName = controlItem.GroupName;
            // The control is fully wired before the dialog opens. The dialog adds it to the group
            // through DlgAddCompanyContactEvent.
            var con = new ContactItemControl { Group = groupName, GroupId = controlItem.GroupId, IsInPerson = false };
            con.DeleteContactEvent += DelelteCompanyContact;
            con.MoveContactEvent += MoveCompanyContact;
            con.CallContactEvent += CallCompanyContactPhone;
            con.UpdateContactEvent += UpdateCompanyContact;
            con.GetGroupListEvent += GetCompanyGroupList;
            con.ColorChangeEvent += CompanyColorChangeEvent;
            con.FatherNode = controlItem;
            var contactDlg = new AddContactDlg(con, _companyContactList, true);
            contactDlg.UpdateContactInfoEvent += DlgUpdateCompanyContactEvent;
            contactDlg.AddContactEvent += DlgAddCompanyContactEvent;
            // Topmost is turned off while the modal dialog is open and turned back on after it
            // closes.
            if (Topmost)
            {
                Topmost = false;
                contactDlg.ShowDialog();
                Topmost = true;
            }
            else
            {
                contactDlg.ShowDialog();
            }
        }

        /// <summary>
        /// 删除联系人
        /// </summary>
        private void DelelteCompanyContact(object sender)
        {
        }

        /// <summary>
        /// 移动联系人
        /// </summary>
        private void MoveCompanyContact(object sender, string newGroup)
        {
        }

        /// <summary>
        /// 呼叫联系人电话
        /// </summary>
        private void CallCompanyContactPhone(object sender, bool isFirst, bool isTransfer)
        {
            // isFirst chooses phone1 or phone2. isTransfer chooses between dialling out from the
            // bound extension and transferring the current call to the number.
            var contactControl = (ContactItemControl) sender;
            string number = isFirst ? contactControl.Phone1 : contactControl.Phone2;
            if (!isTransfer)
            {
                // Both the number and the bound extension must be non-empty, and the bound
                // extension may not call itself. The call goes out only when the bound extension
                // is available or its status is unknown.
                if (string.IsNullOrEmpty(number)||string.IsNullOrEmpty(_bindPhone))
                {
                    Utils.ShowWarnMessageBox("号码为空，拨打失败!");
                    return;
                }
                if (_bindPhone==number)
                {
                    Utils.ShowWarnMessageBox("该号码为话务台号码，不能呼叫！");
                }
                else
                {
                    if ((MgrHelp.GetInstance().GetExtStatus(_bindPhone)==CsExtStatus.ExtAvailable||MgrHelp.GetInstance().GetExtStatus(_bindPhone)==CsExtStatus.ExtUnknown))
                    {
                        WrapBridgeService.BsCallOut(_bindPhone, ExpandInfo.GetInstance().GetId(), number, _bindPhone);
                    }
                    else
                    {
                        Utils.ShowWarnMessageBox("请先挂机，再进行拨号！"); 
                    }
                }
            }
            else 
            {
                // Transfer checks run in a fixed order, and the first one that applies returns:
                // empty number, forced-insert talk status, the number being the current outgoing
                // call, a dial in progress, no bound extension, an existing transfer, no talk, a
                // ringing bound extension, the number being the bound extension, the number being
                // the other party, and a busy target.
                if (string.IsNullOrEmpty(number))
                {
                    Utils.ShowWarnMessageBox("号码为空，无法转接！"); 
                    return;
                }

                if (CommonMgr.GetInstance().GetTalkStatus() == CsExtTalkStatus.ExtForceInsert)
                {
                    Utils.ShowWarnMessageBox("强插状态下不可以进行转接！");
                    return;
                }
                else if (CommonMgr.GetInstance().GetCallOutNum() == number)//正在取消呼出
                {
                    WrapBridgeService.BsCancelCallOut(_bindPhone, ExpandInfo.GetInstance().GetId());
                    return;
                }
                else
                {
                    if (ExpandInfo.GetInstance().GetStrTalkType() == "拨号中")
                    {
                        Utils.ShowWarnMessageBox("呼叫过程中不可以进行转接！");
                        return;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(_bindPhone))
                        {
                            return;
                        }
                        // While a transfer is already in progress, the same action cancels it
                        // instead of starting another.
                        if (MgrHelp.GetInstance().IsTransferStatus())
                        {
                            WrapBridgeService.BsCancelTransfer(_bindPhone, number, ExpandInfo.GetInstance().GetId());
                            return;
                        }
                        else
                        {
                            if (ExpandInfo.GetInstance().GetStrTalkType().Length == 0)
                            {
                                Utils.ShowWarnMessageBox("当前无通话，不可以转接！");
                                return;
                            }
                            else if (MgrHelp.GetInstance().GetExtStatus(_bindPhone) == CsExtStatus.ExtRing || MgrHelp.GetInstance().GetExtStatus(_bindPhone) == CsExtStatus.ExtRingback)
                            {
                                Utils.ShowWarnMessageBox("当前绑定分机正在振铃，不能进行转接！");
                                return;
                            }
                            else
                            {
                                if (_bindPhone == number)
                                {
                                    Utils.ShowWarnMessageBox("该分机为当前绑定分机,不可转接!");
                                    return;
                                }
                                if (ExpandInfo.GetInstance().GetStrTalkType().Length > 0)
                                {
                                    string strTalkingNum = ExpandInfo.GetInstance().GetStrTalkNumber();
                                    bool result = ((strTalkingNum == number) || Validator.IsOutLine(strTalkingNum, number)); //or判断是否符合座席转接到当前转接目标
                                    if (result)
                                    {
                                        Utils.ShowWarnMessageBox("该分机正在和本话务台的话务员通话中，不可以转接！");
                                        return;
                                    }
                                }
                                // The busy check applies only to numbers that MgrHelp knows as
                                // extensions. Other numbers go straight to the transfer.
                                if (MgrHelp.GetInstance().IsExtExisted(number) && (MgrHelp.GetInstance().GetExtStatus(number) != CsExtStatus.ExtAvailable && MgrHelp.GetInstance().GetExtStatus(number) != CsExtStatus.ExtUnknown))
                                {
                                    Utils.ShowWarnMessageBox("你要转接的分机正忙！");

                                    return;
                                }
                                else
                                {
                                    WrapBridgeService.BsTransfer(_bindPhone, number, ExpandInfo.GetInstance().GetId());

                                    // The target is recorded only after the transfer request has
                                    // been sent.
                                    CommonMgr.GetInstance().SetTransferNum(number);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新联系人
        /// </summary>
        private void UpdateCompanyContact(object sender)
        {
            // Reuses AddContactDlg in edit mode on the existing control. The dialog reports
            // through DlgUpdateCompanyContactEvent, which depends on the control's Tag holding the
            // old name.
            var contactControl = (ContactItemControl) sender;
            var contactDlg = new AddContactDlg(contactControl, _companyContactList, true);
           
            contactDlg.UpdateContactInfoEvent += DlgUpdateCompanyContactEvent;
            contactDlg.AddContactEvent += DlgAddCompanyContactEvent;
            if (Topmost)
            {
                Topmost = false;
                contactDlg.ShowDialog();
                Topmost = true;
            }
            else
            {
                contactDlg.ShowDialog();
            }
        }

        /// <summary>
        /// 添加组
        /// </summary>
        private void AddCompanyGroup(object sender, RoutedEventArgs routedEventArgs)
        {
        }

        /// <summary>
        /// 编辑组名称
        /// </summary>
        private void EditCompanyGroupName(object sender)
        {
            // Puts the group into rename mode by replacing its header with the rename text box,
            // filled with the current name and fully selected. The group is also expanded.
            try
            {
                var userControl = (GroupItemControl) sender;
                userControl.IsReName = true;
                userControl.TxbReName.Text = userControl.GroupName;
                userControl.Header = userControl.TxbReName;
                userControl.IsExpanded = true;
                userControl.TxbReName.SelectAll();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 重命名组名称
        /// </summary>
        private void ReNameCompanyGroup(object sender)
        {
        }

        /// <summary>
        /// 删除组
        /// </summary>
        private void DeleteCompanyGroup(object sender)
        {
        }

        #endregion

        #region 个人联系人所有响应函数

        /// <summary>
        /// Unpacks the event into six values and queues SetSyncMsg on the dispatcher, so that it
        /// runs on the UI thread. BeginInvoke passes null as the first argument and then the six
        /// values, so each value lands one parameter later than its name suggests: sMsg becomes
        /// strCaller, szOperator becomes strType, i becomes operate, sType becomes strMsg, sCaller
        /// becomes strOperator, and isDeleteCompany becomes bSuccess.
        /// </summary>
        private void HandleSetSyncMsg(object sender, EventArgs e)
        {
            var msg = (SyncMsgEventArgs)e;
            string sMsg = string.Empty;
            string szOperator = string.Empty;
            int i = -1;
            string sType = string.Empty;
            string sCaller = string.Empty;
            bool isDeleteCompany = false;
            msg.GetInfo(ref sMsg, ref szOperator, ref i, ref sType, ref sCaller, ref isDeleteCompany);
            object[] objs = new object[6];
            objs[0] = sMsg;
            objs[1] = szOperator;
            objs[2] = i;
            objs[3] = sType;
            objs[4] = sCaller;
            objs[5] = isDeleteCompany;
            NewsLetterListDlg.SetSyncMsgDelegate setMsg = SetSyncMsg;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, setMsg, null, objs);
        }

        private delegate void SetSyncMsgDelegate(string nouse, string strCaller, string strType, int operate,
            string strMsg, string strOperator, bool bSuccess);

        /// <summary>
        /// Given the argument order HandleSetSyncMsg uses, bSuccess carries the message's
        /// isDeleteCompany value, and strType and strCaller carry its operator and message text.
        /// </summary>
        private void SetSyncMsg(string nouse, string strCaller, string strType, int operate, string strMsg, string strOperator, bool bSuccess)
        {
            if (!bSuccess)
            {
                return;
            }
            try
            {
                // The reload is skipped when the message names this window's own bound extension,
                // so a sync this window sent itself does not trigger a second reload.
                if (strType== "CompanyAddress" && strCaller!=_bindPhone)
                {
                    LoadCompanyContactInfo();
                    
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion


        /// <summary>
        /// 右键列表
        /// </summary>
        private void SPanelDisplayMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The personal menu is built only when the click is raised with a TabItem as sender.
            if (sender is TabItem)
            {
                CreateRightMenu(TabItemPersona);
            }
        }

        private void SPanelDisplayMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (LBoxSuggesstion.Visibility == Visibility.Visible)
            {
                LBoxSuggesstion.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 初始化电话本模块
        /// </summary>
        private void InitPersonaTab()
        {
            //获取分组ID和name
            _personGroupList = new List<string>();
            //获取联系人列表
            _personContactList = new List<ContactorEntity>();
            LoadPersonaContactInfo();
            
        }

        /// <summary>
        /// 读取联系人信息
        /// </summary>
        private void LoadPersonaContactInfo()
        {
        }

        /// <summary>
        /// Rebuilds the personal tab from storage. Unlike ReloadCompanyNewsLetter, it sends no sync
        /// message.
        /// </summary>
        public void ReloadPersonNewsLetter()
        {
            LoadPersonaContactInfo();
        }

        /// <summary>
        /// 获取个人联系人列表
        /// </summary>
        /// <returns>个人联系人列表</returns>
        public List<ContactorEntity> GetPersonConcactList()
        {
            // Returns the live list object, the same one that AddContactDlg and GetNameInAddress
            // read.
            return _personContactList;
        }

        /// <summary>
        /// 获取个人分组列表
        /// </summary>
        /// <returns>个人分组列表</returns>
        public List<string> GetPersonGroupList()
        {
            return _personGroupList;
        }

        /// <summary>
        /// 添加组
        /// </summary>
        private void AddGroup(object sender, RoutedEventArgs routedEventArgs)
        {
        }

        /// <summary>
        /// 编辑组名称
        /// </summary>
        private void EditGroupName(object sender)
        {
            // Same rename set-up as EditCompanyGroupName, applied to a personal group.
            try
            {
                var userControl = (GroupItemControl) sender;
                userControl.IsReName = true;
                userControl.TxbReName.Text = userControl.GroupName;
                userControl.Header = userControl.TxbReName;
                userControl.IsExpanded = true;
                userControl.TxbReName.SelectAll();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 重命名组名称
        /// </summary>
        private void ReNameGroup(object sender)
        {
        }

        /// <summary>
        /// 删除组
        /// </summary>
        private void DeleteGroup(object sender)
        {
        }

        private void GroupItemExpanded(object sender, RoutedEventArgs e)
        {
            ColorChangeEvent(null);
        }

        private void GroupItemCollapsed(object sender, RoutedEventArgs e)
        {
            ColorChangeEvent(null);
        }

        /// <summary>
        /// Single-highlight rule for the personal panel: clear every contact's background, then
        /// paint the sender light yellow if one is given.
        /// </summary>
        private void ColorChangeEvent(object sender)
        {
            try
            {
                foreach (GroupItemControl groupControl in SPanelDisplay.Children.OfType<GroupItemControl>())
                {
                    var strPanel = (StackPanel) groupControl.Content;
                    foreach (ContactItemControl contactControl in strPanel.Children.OfType<ContactItemControl>())
                    {
                        contactControl.Background = null;
                    }
                }
                if (sender == null) return;
                var curContactControl = (ContactItemControl) sender;
                curContactControl.Background = Brushes.LightYellow;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #region 联系人管理函数

        /// <summary>
        /// 添加联系人
        /// </summary>
        private void AddContact(object sender)
        {
            // The 1000-contact limit is checked against _personContactList before any control is
            // built.
            if (_personContactList.Count >= 1000)
            {
                Utils.ShowWarnMessageBox(StrContactCountLimitation);
                return;
            }



            var controlItem = (GroupItemControl) sender;
            string groupName = controlItem.GroupName;
            // Personal contacts are also wired for syncing to the company book and for reading the
            // company group list, so they can target company groups.
            var con = new ContactItemControl { Group = groupName, GroupId = controlItem.GroupId, IsInPerson = true };
            con.DeleteContactEvent += DelelteContact;
            con.MoveContactEvent += MoveContact;
            con.SyncToCompanyContactEvent += SyncToCompanyContact;
            con.CallContactEvent += CallContactPhone;
            con.UpdateContactEvent += UpdateContact;
            con.GetGroupListEvent += GetPersonGroupList;
            con.GetCompanyGroupListEvent += GetCompanyGroupList;
            con.ColorChangeEvent += ColorChangeEvent;
            con.FatherNode = controlItem;
            var contactDlg = new AddContactDlg(con, _personContactList, false);
            contactDlg.UpdateContactInfoEvent += DlgUpdateContactEvent;
            contactDlg.AddContactEvent += DlgAddContactEvent;
            if (Topmost)
            {
                Topmost = false;
                contactDlg.ShowDialog();
                Topmost = true;
            }
            else
            {
                contactDlg.ShowDialog();
            }
        }

        /// <summary>
        /// 删除联系人
        /// </summary>
        private void DelelteContact(object sender)
        {
        }

        /// <summary>
        /// 移动联系人
        /// </summary>
        private void MoveContact(object sender, string newGroup)
        {
        }

        /// <summary>
        /// 同步到企业联系人
        /// </summary>
        private void SyncToCompanyContact(object sender, string newGroup)
        {
        }

        /// <summary>
        /// 呼叫联系人电话
        /// </summary>
        private void CallContactPhone(object sender, bool isFirst, bool isTransfer)
        {
            // Performs the same call and transfer checks, in the same order, as
            // CallCompanyContactPhone.
            var contactControl = (ContactItemControl) sender;
            string number = isFirst ? contactControl.Phone1 : contactControl.Phone2;
            if (!isTransfer)
            {
                if (string.IsNullOrEmpty(number) || string.IsNullOrEmpty(_bindPhone))
                {
                    Utils.ShowWarnMessageBox("号码为空，拨打失败!");
                    return;
                }
                if (_bindPhone == number)
                {
                    Utils.ShowWarnMessageBox("该号码为话务台号码，不能呼叫！");
                }
                else
                {
                    if ((MgrHelp.GetInstance().GetExtStatus(_bindPhone) == CsExtStatus.ExtAvailable || MgrHelp.GetInstance().GetExtStatus(_bindPhone) == CsExtStatus.ExtUnknown))
                    {
                        WrapBridgeService.BsCallOut(_bindPhone, ExpandInfo.GetInstance().GetId(), number, _bindPhone);
                    }
                    else
                    {
                        Utils.ShowWarnMessageBox("请先挂机，再进行拨号！"); 
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(number))
                {
                    Utils.ShowWarnMessageBox("号码为空，无法转接！"); 
                    return;
                }

                if (CommonMgr.GetInstance().GetTalkStatus() == CsExtTalkStatus.ExtForceInsert)
                {
                    Utils.ShowWarnMessageBox("强插状态下不可以进行转接！");
                    return;
                }
                else if (CommonMgr.GetInstance().GetCallOutNum() == number)//正在取消呼出
                {
                    WrapBridgeService.BsCancelCallOut(_bindPhone, ExpandInfo.GetInstance().GetId());
                    return;
                }
                else
                {
                    if (ExpandInfo.GetInstance().GetStrTalkType() == "拨号中")
                    {
                        Utils.ShowWarnMessageBox("呼叫过程中不可以进行转接！");
                        return;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(_bindPhone))
                        {
                            return;
                        }
                        // While a transfer is in progress, this cancels it rather than starting a
                        // new one.
                        if (MgrHelp.GetInstance().IsTransferStatus())
                        {
                            WrapBridgeService.BsCancelTransfer(_bindPhone, number, ExpandInfo.GetInstance().GetId());
                            return;
                        }
                        else
                        {
                            if (ExpandInfo.GetInstance().GetStrTalkType().Length == 0)
                            {
                                Utils.ShowWarnMessageBox("当前无通话，不可以转接！");
                                return;
                            }
                            else if (MgrHelp.GetInstance().GetExtStatus(_bindPhone) == CsExtStatus.ExtRing || MgrHelp.GetInstance().GetExtStatus(_bindPhone) == CsExtStatus.ExtRingback)
                            {
                                Utils.ShowWarnMessageBox("当前绑定分机正在振铃，不能进行转接！");
                                return;
                            }
                            else
                            {
                                if (_bindPhone == number)
                                {
                                    Utils.ShowWarnMessageBox("该分机为当前绑定分机,不可转接!");
                                    return;
                                }
                                if (ExpandInfo.GetInstance().GetStrTalkType().Length > 0)
                                {
                                    string strTalkingNum = ExpandInfo.GetInstance().GetStrTalkNumber();
                                    bool result = ((strTalkingNum == number) || Validator.IsOutLine(strTalkingNum, number)); //or判断是否符合座席转接到当前转接目标
                                    if (result)
                                    {
                                        Utils.ShowWarnMessageBox("该分机正在和本话务台的话务员通话中，不可以转接！");
                                        return;
                                    }
                                }
                                // Only numbers known as extensions are checked for being busy.
                                // Anything else is transferred directly.
                                if (MgrHelp.GetInstance().IsExtExisted(number) && (MgrHelp.GetInstance().GetExtStatus(number) != CsExtStatus.ExtAvailable && MgrHelp.GetInstance().GetExtStatus(number) != CsExtStatus.ExtUnknown))
                                {
                                    Utils.ShowWarnMessageBox("你要转接的分机正忙！");

                                    return;
                                }
                                else
                                {
                                    WrapBridgeService.BsTransfer(_bindPhone, number, ExpandInfo.GetInstance().GetId());

                                    CommonMgr.GetInstance().SetTransferNum(number);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新联系人
        /// </summary>
        private void UpdateContact(object sender)
        {
            var contactControl = (ContactItemControl) sender;
            // Opens the shared dialog in edit mode for a personal contact. It reports changes
            // through DlgUpdateContactEvent.
            var contactDlg = new AddContactDlg(contactControl, _personContactList, false);
            contactDlg.UpdateContactInfoEvent += DlgUpdateContactEvent;
            contactDlg.AddContactEvent += DlgAddContactEvent;
            if (Topmost)
            {
                Topmost = false;
                contactDlg.ShowDialog();
                Topmost = true;
            }
            else
            {
                contactDlg.ShowDialog();
            }
        }

        /// <summary>
        /// Adds the control to its group's panel, updates the group's count and header, and records
        /// the entity in _personContactList.
        /// </summary>
        private void DlgAddContactEvent(ContactItemControl contactItemControl)
        {
            var groupNode = contactItemControl.FatherNode.Content as StackPanel;
            if (groupNode == null) return;
            groupNode.Children.Add(contactItemControl);
            var controlItem = (GroupItemControl) groupNode.Parent;
            controlItem.ContactCount += 1;
            controlItem.HeaderShow();
            _personContactList.Add(contactItemControl.GetContactorEntity());
            contactItemControl.UpdateToolTip();
        }

        /// <summary>
        /// Replaces every entry whose name equals the pre-edit name kept in Tag, keeping the list
        /// order. The field is then pointed at the newly built list.
        /// </summary>
        private void DlgUpdateContactEvent(ContactItemControl contactItemControl)
        {
            try
            {
                contactItemControl.UpdateToolTip();

                string strOrgName = contactItemControl.Tag as String;
                ContactorEntity contactorEntity = contactItemControl.GetContactorEntity();
                List<ContactorEntity> contactorEntityList = new List<ContactorEntity>();
                foreach (ContactorEntity item in _personContactList)
                {
                    if (item.ContactName == strOrgName)
                    {
                        contactorEntityList.Add(contactorEntity);
                    }
                    else
                    {
                        contactorEntityList.Add(item);
                    }
                }
                _personContactList.Clear();
                _personContactList = contactorEntityList;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 获取定位用户信息.
        /// </summary>
        /// <param name="strNum">来电号码</param>
        /// <returns>人名</returns>
        public string GetCallerName(string strNum)
        {
            string result = GetNameInAddress(strNum);
            if (String.IsNullOrEmpty(result))
            {
                List<RouteEntity> listRoutes = CommonMgr.GetInstance().GetRoutes();
                foreach (RouteEntity route in listRoutes)
                {
                    result = GetNameInAddress(route.RoutePrefix + strNum);
                    if (!String.IsNullOrEmpty(result))
                    {
                        break;
                    }
                }
            }

            if (String.IsNullOrEmpty(result) && MgrHelp.GetInstance().IsExtExisted(strNum))
            {
                result = MgrHelp.GetInstance().GetExtName(strNum);
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Exact string match on phone1 or phone2. Personal contacts are checked before company
        /// contacts, so a personal name wins when both books hold the number. Returns an empty
        /// string when nothing matches.
        /// </summary>
        private string GetNameInAddress(string strNum)
        {
            foreach (ContactorEntity item in _personContactList)
            {
                if (item.Phone1Value == strNum || item.Phone2Value == strNum)
                {
                    return item.ContactName;
                }
            }
            foreach (ContactorEntity item in _companyContactList)
            {
                if (item.Phone1Value == strNum || item.Phone2Value == strNum)
                {
                    return item.ContactName;
                }
            }
            return string.Empty;
        }
    }
}
