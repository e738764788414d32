/*
 * Runs a group-management window with three tabs: a searchable list of groups, a member tab that
 * moves extensions into and out of a chosen group, and a relation tab that links one group to
 * others. User actions send requests through WrapBridgeService. Replies come back as events on the
 * shared sink. Each Handle* method reads the event arguments on the thread that raised the event,
 * then queues a UI-thread method with Dispatcher.BeginInvoke, and that method updates the
 * observable collections bound to the list views and combo boxes. Sink handlers are attached in
 * the constructor and detached in WindowClosing. Member and relation edits stay in pending lists
 * until Apply or Save sends them in batches.
 */
using System.Windows.Controls;
using RENRAREN.Utilities;
using RENRAREN.UserControls;
using System.Windows;
using System.Collections.Generic;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Globalization;

namespace RENRAREN.Modules.GroupManage
{
    /// <summary>
    /// GroupManage.xaml 的交互逻辑
    /// </summary>
    public partial class GroupManage : Window
    {
        private const string StrDefaultNotDelete = "默认分组不能被删除！";
        private const string StrMaxGroupCount = "对不起，分组数量已达到100个的上限，无法继续添加。";
        private const string StrMaxGroupRelevanceCount = "对不起，分组关联数量已达到50个的上限，无法继续添加。";
        private const string StrWaitForDelete = "正在删除分组中，请等待！";
        private const string StrGetGroupExtenFail = "获取组分机失败！";
        private const string StrGetGroupRelevanceFail = "获取组关联失败！";
        private const string StrSetLinkGroup = "设置组关联失败！";
        private const string StrSetGroupMemberFail = "设置分组成员失败！";
        /// <summary>
        /// Upper limit checked against _groupCount in BtnQueryAddGroupClick before the add dialog
        /// opens; with 100 groups already counted, the dialog never opens.
        /// </summary>
        private const int MaxGroupCount = 100;
        /// <summary>
        /// VerifyGroupRelevance compares the related-group count label with this using "greater
        /// than", so exactly 50 related groups pass and 51 are refused.
        /// </summary>
        private const int MaxGroupRelevanceCount = 50;
        /// <summary>
        /// Batch size for SaveGroupRelation: 23 related groups are sent as three calls carrying 10,
        /// 10 and 3 names.
        /// </summary>
        private const int MaxSendGroupReleCount = 10;

        /// <summary>
        /// Extensions shown as members of the group selected on the member tab. QueryGroupExtens
        /// and the add/remove buttons keep this list and _mDefaultExts disjoint, so an extension
        /// appears in only one of them.
        /// </summary>
        private readonly StringCollections _mGroupExts;

        /// <summary>
        /// Extensions not in the selected group, offered for adding. QueryGroupExtens builds it as
        /// all known extensions minus the current members.
        /// </summary>
        private readonly StringCollections _mDefaultExts;

        /// <summary>
        /// Groups that may still be linked to the group selected on the relation tab. It excludes
        /// that group itself and any group already related.
        /// </summary>
        private readonly StringCollections _mWaitGroup;

        /// <summary>
        /// Groups currently shown as related to the selected group. SaveGroupRelation sends this
        /// whole list, not just the pending differences.
        /// </summary>
        private readonly StringCollections _mRelatedGroup;

        /// <summary>
        /// Items of the member-tab combo. ReloadGroups keeps any "default" entry in place and
        /// re-adds the other groups after it.
        /// </summary>
        private readonly StringCollections _mManageGroup = new StringCollections();

        private readonly StringCollections _mRightGroup = new StringCollections();

        /// <summary>
        /// Extensions moved into the group since the last send. Cleared on a group change and after
        /// GroupMemberChange.
        /// </summary>
        private readonly List<string> _mManageJoinGroup;

        /// <summary>
        /// Extensions moved out of the group since the last send. The add/remove buttons toggle
        /// entries between this list and the join list, so undoing a move cancels it.
        /// </summary>
        private readonly List<string> _mManageQuitGroup;

        /// <summary>
        /// Pending relation edit list. Together with _mRemoveGroupRelevance it only decides whether
        /// the Apply button is enabled; SaveGroupRelation clears both lists.
        /// </summary>
        private readonly List<string> _mAddGroupRelevance;

        private readonly List<string> _mRemoveGroupRelevance;

        private readonly GroupSearchListSource _mQueryGroupsListSource;

        private readonly SinkBridgeService _mSink;

        /// <summary>
        /// Snapshot of group names from MgrHelp. It is re-read before each rebuild, so it reflects
        /// changes made by other operators.
        /// </summary>
        private List<string> _allGroups;

        /// <summary>
        /// Local group count used for the 100-group limit. It starts from MgrHelp's count, is
        /// incremented on each successful create reply, and is decremented on each successful
        /// delete reply.
        /// </summary>
        private int _groupCount;

        /// <summary>
        /// Handlers are kept in fields so WindowClosing can remove the same delegate instances that
        /// SetSink added.
        /// </summary>
        private SinkBridgeService.CommonEventHandle _mAddGroupHandleEvent;
        private SinkBridgeService.CommonEventHandle _mEditGroupHandleEvent;
        private SinkBridgeService.CommonEventHandle _mDeleteGroupHandleEvent;
        private SinkBridgeService.CommonEventHandle _mQueryGroupInfoHandleEvent;
        private SinkBridgeService.CommonEventHandle _mQueryGroupExtenHandleEvent;
        private SinkBridgeService.CommonEventHandle _mQueryGroupRelevanceHandleEvent;
        private SinkBridgeService.CommonEventHandle _mSetGroupRelevanceHandleEvent;
        private SinkBridgeService.CommonEventHandle _mJoinGroupHandleEvent;
        private SinkBridgeService.CommonEventHandle _mQuitGroupHandleEvent;

        /// <summary>
        /// False while a delete started from this window has no reply yet. DeleteGroup sets it back
        /// when a delete event arrives whose operator is the logged-in user.
        /// </summary>
        private bool _isDeleteReturn = true;

        /// <summary>
        /// Running row number across the stream of QueryGroupInfo replies. It is reset to 0 once it
        /// reaches the reported total.
        /// </summary>
        private int _mQueryGroupInfoIndex;

        /// <summary>
        /// Name of the logged-in user. Replies are compared with it to tell this user's own
        /// operations from changes made by others.
        /// </summary>
        private readonly string _loginUser;

        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;

        public GroupManage()
        {
            // Named controls exist only after InitializeComponent, so every binding below must
            // come after it.
            InitializeComponent();
            InitBitmapImages();
            _mSink = App.GetSink();
            // Subscribes before any request is sent, so no reply from the query in WindowLoaded
            // can arrive unhandled.
            SetSink();
            _mQueryGroupInfoIndex = 0;
            _mQueryGroupsListSource = new GroupSearchListSource();
            LViewQueryGroupsList.ItemsSource = _mQueryGroupsListSource;
            CmbManageGroupList.ItemsSource = _mManageGroup;
            CmbRightSettingGroup.ItemsSource = _mRightGroup;

            // Both combos start with every group, the default group included. Later rebuilds go
            // through ReloadGroups.
            _allGroups = MgrHelp.GetInstance().GetAllGroups();
            _groupCount = _allGroups.Count;
            foreach (string group in _allGroups)
            {
                _mManageGroup.Add(group);
                _mRightGroup.Add(group);
            }


            _mDefaultExts = new StringCollections();
            LViewManageWaitExt.ItemsSource = _mDefaultExts;
            _mGroupExts = new StringCollections();
            LViewManageGroupsExt.ItemsSource = _mGroupExts;
            _mWaitGroup = new StringCollections();
            LViewRightWaitGroup.ItemsSource = _mWaitGroup;
            _mRelatedGroup = new StringCollections();
            LViewRightRelatedGroup.ItemsSource = _mRelatedGroup;
            _mManageJoinGroup = new List<string>();
            _mManageQuitGroup = new List<string>();
            _mAddGroupRelevance = new List<string>();
            _mRemoveGroupRelevance = new List<string>();
            // Apply stays disabled until an add or remove button leaves a pending change.
            BtnRightsApply.IsEnabled = false;
            BtnManageApply.IsEnabled = false;

            TxbQueryGroupName.Focus();
            _loginUser = CommonMgr.GetInstance().GetUserName();
            // Registers this window as shown. WindowClosing clears the flag.
            SubWinController.GetInstance().SetGroupManageWinShow(true);
        }

        /// <summary>
        /// Both close-icon images are created once, so the mouse enter and leave handlers only swap
        /// existing instances.
        /// </summary>
        private void InitBitmapImages()
        {
            _biCloseHover = new BitmapImage(new Uri(@"..\..\Resource\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri(@"..\..\Resource\close_normal.png", UriKind.Relative));
        }

        /// <summary>
        /// Stores each handler in its field before attaching it to the sink. This lets
        /// WindowClosing detach exactly these delegates.
        /// </summary>
        private void SetSink()
        {
            _mAddGroupHandleEvent = HandleCreateGroup;
            _mEditGroupHandleEvent = HandleSetGroupPropEvent;
            _mDeleteGroupHandleEvent = HandleDeleteGroupEvent;
            _mQueryGroupInfoHandleEvent = HandleQueryGroupInfoEvent;
            _mQueryGroupExtenHandleEvent = HandleQueryGroupExtensEvent;
            _mQueryGroupRelevanceHandleEvent = HandleQueryGroupRelevanceEvent;
            _mSetGroupRelevanceHandleEvent = HandleLinkGroup;
            _mJoinGroupHandleEvent = HandleJoinGroup;
            _mQuitGroupHandleEvent = HandleQuitGroup;

            _mSink.CreateGroupEvent += _mAddGroupHandleEvent;
            _mSink.SetGroupPropEvent += _mEditGroupHandleEvent;
            _mSink.DeleteGroupEvent += _mDeleteGroupHandleEvent;
            _mSink.QueryGroupInfoEvent += _mQueryGroupInfoHandleEvent;
            _mSink.QueryGroupExtenEvent += _mQueryGroupExtenHandleEvent;
            _mSink.QueryGroupRelevanceEvent += _mQueryGroupRelevanceHandleEvent;
            _mSink.LinkGroupEvent += _mSetGroupRelevanceHandleEvent;
            _mSink.JoinGroupEvent += _mJoinGroupHandleEvent;
            _mSink.QuitGroupEvent += _mQuitGroupHandleEvent;
        }

        /// <summary>
        /// Queries group info with an empty name once the window is loaded. QueryGroupInfo numbers
        /// the replies against their reported total.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            WrapBridgeService.BsQueryGroupInfo(string.Empty);
        }

        /// <summary>
        /// Sink callback for group creation. It reads all values out of the event arguments through
        /// ref parameters on the raising thread, then posts CreateGroup to the UI thread, where the
        /// bound collections may be changed.
        /// </summary>
        private void HandleCreateGroup(object sender, EventArgs e)
        {
            CreateGroupEventArgs getEvent = (CreateGroupEventArgs)e;
            string strGroup = string.Empty;
            CsExtLimit eLimit = CsExtLimit.ExtLimitUnknown;
            CsExtDndStatus eDnd = CsExtDndStatus.ExtDndCancel;
            int iAllowOut = 0;
            int iAllowMemberCall = 1;
            string strErrMsg = string.Empty;
            string strOperator = string.Empty;
            bool bSuccess = false;
            getEvent.GetCreateGroupInfo(ref strGroup, ref eLimit, ref eDnd,
                                        ref iAllowOut, ref iAllowMemberCall,
                                        ref strErrMsg, ref strOperator, ref bSuccess);

            // The array entries fill CreateGroupDelegate's parameters by position after nouse, so
            // their order and count must match that signature.
            object[] objects = new object[7];
            objects[0] = strGroup;
            objects[1] = eLimit;
            objects[2] = eDnd;
            objects[3] = iAllowOut;
            objects[4] = iAllowMemberCall;
            objects[5] = strOperator;
            objects[6] = bSuccess;
            CreateGroupDelegate createGroup = CreateGroup;
            // With this BeginInvoke overload, the separate null argument becomes the delegate's
            // first parameter (nouse), and the array elements follow as the remaining arguments.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, createGroup, null, objects);
        }

        /// <summary>
        /// Sink callback for group property changes, including renames. The same read-and-post
        /// pattern as HandleCreateGroup hands the values to EditGroup.
        /// </summary>
        private void HandleSetGroupPropEvent(object sender, EventArgs e)
        {
            SetGroupPropEventArgs getEvent = (SetGroupPropEventArgs)e;
            string strOGroup = string.Empty;
            string strNewGroup = string.Empty;
            string strErrMsg = string.Empty;
            CsExtLimit eLimit = CsExtLimit.ExtLimitUnknown;
            CsExtDndStatus eDnd = CsExtDndStatus.ExtDndUnknown;
            string strOperator = string.Empty;
            string strEffTime = string.Empty;
            int iAllowout = 0;
            int iAllowInGroup = 1;
            string strStart = string.Empty;
            string strEnd = string.Empty;
            bool bSuccess = false;
            getEvent.GetGroupPropInfo(ref strOGroup, ref strNewGroup, ref strErrMsg,
                                      ref eLimit, ref eDnd, ref strOperator, ref strEffTime,
                                      ref iAllowout, ref iAllowInGroup,
                                      ref strStart, ref strEnd, ref bSuccess);
            // Ten entries for the ten parameters after nouse in SetGroupPropDelegate, matched by
            // position.
            object[] objects = new object[10];
            objects[0] = strOGroup;
            objects[1] = strNewGroup;
            objects[2] = eLimit;
            objects[3] = eDnd;
            objects[4] = strOperator;
            objects[5] = strEffTime;
            objects[6] = iAllowout;
            objects[7] = iAllowInGroup;
            objects[8] = strEnd;
            objects[9] = bSuccess;
            SetGroupPropDelegate setGroupPro = EditGroup;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, setGroupPro, null, objects);
        }

        /// <summary>
        /// Posts every delete reply, failures included. DeleteGroup must see failed replies too,
        /// because it releases the delete wait flag before checking success.
        /// </summary>
        private void HandleDeleteGroupEvent(object sender, EventArgs e)
        {
            DeleteGroupEventArgs getEvent = (DeleteGroupEventArgs)e;
            string strOGroup = string.Empty;
            string strOperator = string.Empty;
            int iKeepExtInfo = 1;
            string strErrMsg = string.Empty;
            bool bSuccess = false;
            getEvent.GetInfo(ref strOGroup, ref iKeepExtInfo, ref strOperator, ref strErrMsg, ref bSuccess);
            object[] objects = new object[5];
            objects[0] = strOGroup;
            objects[1] = iKeepExtInfo;
            objects[2] = strOperator;
            objects[3] = strErrMsg;
            objects[4] = bSuccess;
            DeleteGroupDelegate delgroup = DeleteGroup;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, delgroup, null, objects);
        }

        /// <summary>
        /// Sink callback for each group-info reply. Only successful replies are posted, so a failed
        /// one adds no row and does not advance the row counter.
        /// </summary>
        private void HandleQueryGroupInfoEvent(object sender, EventArgs e)
        {
            QueryGroupInfoArgs getEvent = (QueryGroupInfoArgs)e;
            string strGroup = string.Empty;
            CsExtLimit eLimit = CsExtLimit.ExtLimitUnknown;
            CsExtDndStatus eDnd = CsExtDndStatus.ExtDndUnknown;
            string strStart = string.Empty;
            string strEnd = string.Empty;
            int iAllowOut = 0;
            int iAllowMemberCall = 1;
            int iTotalCount = 0;
            bool bSuccess = false;
            getEvent.GetInfo(ref strGroup, ref eLimit, ref eDnd, ref strStart, ref strEnd,
                             ref iAllowOut, ref iAllowMemberCall, ref iTotalCount, ref bSuccess);
            if (bSuccess)
            {
                object[] objects = new object[8];
                objects[0] = strGroup;
                objects[1] = eLimit;
                objects[2] = eDnd;
                objects[3] = strStart;
                objects[4] = strEnd;
                objects[5] = iAllowOut;
                objects[6] = iAllowMemberCall;
                objects[7] = iTotalCount;
                QueryGroupInfoDelegate queryGroupInfo = QueryGroupInfo;
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, queryGroupInfo, null, objects);
            }
        }

        /// <summary>
        /// A failed member query shows a warning and posts nothing, so both member lists keep their
        /// previous contents.
        /// </summary>
        private void HandleQueryGroupExtensEvent(object sender, EventArgs e)
        {
            QueryGroupExtEventArgs getInfo = (QueryGroupExtEventArgs)e;
            string strGroup = string.Empty;
            string strExtens = string.Empty;
            bool bSuccess = false;
            getInfo.GetInfo(ref strGroup, ref strExtens, ref bSuccess);
            if (!bSuccess)
            {
                Utils.ShowWarnMessageBox(StrGetGroupExtenFail);
                return;
            }

            object[] objects = new object[2];
            objects[0] = strGroup;
            objects[1] = strExtens;
            QueryGroupExtenDelegate queryExtens = QueryGroupExtens;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, queryExtens, null, objects);
        }

        /// <summary>
        /// A failed relation query likewise warns and leaves the relation lists unchanged.
        /// </summary>
        private void HandleQueryGroupRelevanceEvent(object sender, EventArgs e)
        {
            GroupRelevanceArgs getInfo = (GroupRelevanceArgs)e;
            string strGroup = string.Empty;
            string strRelevance = string.Empty;
            bool bSuccess = false;
            getInfo.GetInfo(ref strGroup, ref strRelevance, ref bSuccess);
            if (!bSuccess)
            {
                Utils.ShowWarnMessageBox(StrGetGroupRelevanceFail);
                return;
            }

            object[] objects = new object[2];
            objects[0] = strGroup;
            objects[1] = strRelevance;
            QueryGroupRelevanceDelegate queryRelevance = QueryGroupRelevance;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, queryRelevance, null, objects);
        }

        /// <summary>
        /// Posts link replies whether or not they succeeded. LinkGroup decides whether to warn and
        /// re-query.
        /// </summary>
        private void HandleLinkGroup(object sender, EventArgs e)
        {
            LinkGroupEventArgs getInfo = (LinkGroupEventArgs)e;
            string strGroup = string.Empty;
            string strRelevance = string.Empty;
            string strErrMsg = string.Empty;
            int total = 0;
            string strOperator = string.Empty;
            bool bSuccess = false;
            getInfo.GetInfo(ref strGroup, ref strRelevance, ref strErrMsg, ref total, ref strOperator, ref bSuccess);
            object[] objects = new object[6];
            objects[0] = strGroup;
            objects[1] = strRelevance;
            objects[2] = strErrMsg;
            objects[3] = total;
            objects[4] = strOperator;
            objects[5] = bSuccess;
            LinkGroupDelegate linkGroup = LinkGroup;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, linkGroup, null, objects);
        }

        /// <summary>
        /// Sink callback for extensions joining a group. Success and failure are both posted to
        /// JoinGroup.
        /// </summary>
        private void HandleJoinGroup(object sender, EventArgs e)
        {
            JoinGroupEventArgs getInfo = (JoinGroupEventArgs)e;
            string strGroup = string.Empty;
            string strExts = string.Empty;
            string strErrMsg = string.Empty;
            CsExtLimit eLimit = CsExtLimit.ExtLimitUnknown;
            string syncLimit = string.Empty;
            string strOperator = string.Empty;
            bool bSuccess = false;
            getInfo.GetJoinGroupInfo(ref strGroup, ref strExts, ref strErrMsg, 
                ref eLimit, ref syncLimit, ref strOperator, ref bSuccess);
            object[] objects = new object[7];
            objects[0] = strGroup;
            objects[1] = strExts;
            objects[2] = strErrMsg;
            objects[3] = eLimit;
            objects[4] = syncLimit;
            objects[5] = strOperator;
            objects[6] = bSuccess;
            JoinGroupDelegate joinGroup = JoinGroup;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, joinGroup, null, objects);
        }

        /// <summary>
        /// Sink callback for extensions leaving a group. It carries both the group left and the
        /// group joined, and QuitGroup uses the group left.
        /// </summary>
        private void HandleQuitGroup(object sender, EventArgs e)
        {
            QuitGroupEventArgs getInfo = (QuitGroupEventArgs)e;
            string strExt = string.Empty;
            string strQGroup = string.Empty;
            string strJGroup = string.Empty;
            CsExtLimit eJLimit = CsExtLimit.ExtLimitPbx;
            string syncLimit = string.Empty;
            string strOperator = string.Empty;
            string strErrMsg = string.Empty;
            bool bSuccess = false;
            getInfo.GetInfo(ref strExt, ref strQGroup, ref strJGroup, ref eJLimit,
                            ref syncLimit, ref strOperator, ref strErrMsg, ref bSuccess);
            object[] objects = new object[8];
            objects[0] = strExt;
            objects[1] = strQGroup;
            objects[2] = strJGroup;
            objects[3] = eJLimit;
            objects[4] = syncLimit;
            objects[5] = strOperator;
            objects[6] = strErrMsg;
            objects[7] = bSuccess;
            QuitGroupDelegate quitGroup = QuitGroup;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, quitGroup,
                null, objects);
        }

        /// <summary>
        /// Every delegate below starts with nouse, which receives the null passed separately to
        /// BeginInvoke. The real values begin at the second parameter.
        /// </summary>
        private delegate void CreateGroupDelegate(string nouse, string strGroup, CsExtLimit eLimit,
                                                          CsExtDndStatus eDnd, int iAllowOut,
                                                          int iAllowMemberCall,
                                                          string strErrMsg, bool bSuccess);

        private delegate void SetGroupPropDelegate(string nouse, string strOldGroup, string strNewGroup,
                                                          CsExtLimit eLimit, CsExtDndStatus eDnd,
                                                          string strStart, string strEnd,
                                                          int iAllowOut, int iAllowMemberCall,
                                                          string strErrMsg, bool bSuccess);

        private delegate void DeleteGroupDelegate(string nouse, string strGroup, int iKeepExtenInfo,
                                                         string strOperator,
                                                         string strErrMsg, bool bSuccess);

        private delegate void QueryGroupInfoDelegate(string nouse, string strGroup, CsExtLimit eLimit,
                                                            CsExtDndStatus eDnd, string strStart, string strEnd,
                                                            int iAllowOut, int iAllowMemberCall,
                                                            int iTotalCount);

        private delegate void QueryGroupExtenDelegate(string nouse, string strGroup, string strExts);

        private delegate void QueryGroupRelevanceDelegate(string nouse, string strGroup, string strRelevance);

        private delegate void LinkGroupDelegate(string nouse, string strGroup, string strReleavance,
                                                       string strErrMsg, int total, string strOperator, bool bSuccess);

        private delegate void JoinGroupDelegate(string nouse, string strGroup, string strExts,
                                                       string strErrMsg, CsExtLimit eLimit,
                                                       string syncLimit, string strOperator, bool bSuccess);

        private delegate void QuitGroupDelegate(string nouse, string strExt, string strQuitGroup,
                                                       string strJoinGroup, CsExtLimit eJoinLimit,
                                                       string syncLimit, string strOperator, string strErrMsg, bool bSuccess);

        /// <summary>
        /// Runs on the UI thread after a create reply. Replies without a group name are ignored.
        /// Any named reply, success or failure, re-enables the Add button that
        /// BtnQueryAddGroupClick disabled.
        /// </summary>
        private void CreateGroup(string nouse, string strGroup, CsExtLimit eLimit, CsExtDndStatus eDnd,
                                 int iAllowOut, int iAllowMemberCall, string strErrMsg, bool bSuccess)
        {
            if (string.IsNullOrEmpty(strGroup)) return;
            BtnQueryAdd.IsEnabled = true;
            if (bSuccess)
            {
                try
                {
                    // Counted only on success, since this is the value the 100-group limit reads.
                    _groupCount++;
                    string strLimit = Utils.GetLimitationStr(eLimit);
                    // Zero maps to the "no" text and any other value to "yes".
                    string strAllowOut = iAllowOut == 0 ? "否" : "是";
                    string strAllowCall = iAllowMemberCall == 0 ? "否" : "是";
                    // Appends a row numbered after the current rows, for example "6" when 5 rows
                    // exist. GetSearchGroups below then clears and rebuilds the whole list from
                    // MgrHelp anyway.
                    _mQueryGroupsListSource.AddToGroupSearchList(
                        (_mQueryGroupsListSource.Count + 1).ToString(CultureInfo.InvariantCulture),
                        strGroup, strLimit, strAllowOut, strAllowCall, true, true);
                    ReloadGroups();
                    GetSearchGroups(string.Empty);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after a property reply. It updates the row found by the old name
        /// in place, then refreshes the combos so a renamed group shows its new name there.
        /// </summary>
        private void EditGroup(string nouse, string strOldGroup, string strNewGroup, CsExtLimit eLimit,
                               CsExtDndStatus eDnd, string strStart, string strEnd, int iAllowOut,
                               int iAllowMemberCall, string strErrMsg, bool bSuccess)
        {
            if (string.IsNullOrEmpty(strOldGroup)) return;
            if (bSuccess)
            {
                try
                {
                    string strLimit = Utils.GetLimitationStr(eLimit);
                    string strAllowOut = iAllowOut == 0 ? "否" : "是";
                    string strAllowCall = iAllowMemberCall == 0 ? "否" : "是";
                    // A group renamed to "default", in any letter case, gets the last row flag
                    // cleared, matching how QueryGroupInfo and GetSearchGroups treat the default
                    // group.
                    bool edit = !(strNewGroup.ToLower() == "default".ToLower());

                    _mQueryGroupsListSource.UpdateGroupSearchList(strOldGroup, strNewGroup, strLimit,
                                                                  strAllowOut, strAllowCall, true, edit);
                    ReloadGroups();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after a delete reply. A reply caused by this user releases the
        /// delete wait flag, whether or not the delete succeeded, so the next delete can start.
        /// </summary>
        private void DeleteGroup(string nouse, string strGroup, int iKeepExtenInfo, string strOperator,
                                 string strErrMsg, bool bSuccess)
        {
            if (strOperator == _loginUser)
            {
                _isDeleteReturn = true;
            }
            if (bSuccess)
            {
                try
                {
                    // On success the row is removed and the remaining rows are renumbered from 1.
                    // For example, rows A=1, B=2, C=3 become A=1, C=2 after B is deleted.
                    _groupCount--;
                    _mQueryGroupsListSource.RemoveFromGroupSearchList(strGroup);
                    int i = 1;
                    // Rows are copied into a separate source during enumeration, so the list is
                    // cleared only after the foreach over it has ended.
                    GroupSearchListSource tempSource = new GroupSearchListSource();
                    foreach (GroupSearchInfo item in _mQueryGroupsListSource)
                    {
                        item.GroupNo = (i++).ToString(CultureInfo.InvariantCulture);
                        tempSource.Add(item);
                    }
                    _mQueryGroupsListSource.Clear();
                    foreach (GroupSearchInfo it in tempSource)
                    {
                        _mQueryGroupsListSource.AddToGroupSearchList(it.GroupNo, it.GroupName, it.GroupRight,
                                                                     it.AllowOutSide, it.AllowMemberInCall,
                                                                     it.EnableEditStatus, it.EnableDeleteStatus);
                    }
                    // Refreshes the combos and reruns an unfiltered search, which rebuilds the
                    // rows again from MgrHelp's current groups.
                    ReloadGroups();
                    GetSearchGroups(string.Empty);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Handles one group-info reply. The counter is incremented first, so the first row of a
        /// stream is numbered 1. Rows are appended, never replaced.
        /// </summary>
        private void QueryGroupInfo(string nouse, string strGroup, CsExtLimit eLimit, CsExtDndStatus eDnd,
                                   string strStart, string strEnd, int iAllowOut, int iAllowMemberCall, int iTotalCount)
        {
            try
            {
                _mQueryGroupInfoIndex++;
                if (_mQueryGroupInfoIndex == 0)
                {
                    _mQueryGroupsListSource.Clear();
                }

                // Default (any case) and the group named RENRAREN get the last row flag cleared,
                // so their row buttons differ from ordinary groups.
                bool b = !(strGroup.ToLower() == "default".ToLower())
                    && strGroup != "RENRAREN";
                string strLimit = Utils.GetLimitationStr(eLimit);
                _mQueryGroupsListSource.AddToGroupSearchList(_mQueryGroupInfoIndex.ToString(CultureInfo.InvariantCulture),
                                                                strGroup, strLimit, iAllowOut == 1 ? "是" : "否",
                                                                iAllowMemberCall == 1 ? "是" : "否", true, b);
                // Selecting the first row, scrolling to it, and clearing the selection brings the
                // list back to its top without leaving a row selected.
                if (LViewQueryGroupsList.Items.Count > 0)
                {
                    LViewQueryGroupsList.SelectedIndex = 0;
                    LViewQueryGroupsList.ScrollIntoView(LViewQueryGroupsList.SelectedItem);
                    LViewQueryGroupsList.SelectedIndex = -1;
                }
                // A reported total of zero adds a placeholder row with the empty-result text in
                // the outside-call column, and both row flags false.
                if (iTotalCount == 0)
                {
                    _mQueryGroupsListSource.AddToGroupSearchList(string.Empty, string.Empty, string.Empty,
                                                                 "查询结果为空", string.Empty, false, false);
                }
                // When the counter reaches the total, for example the third reply of three, it
                // returns to 0 so the next stream is numbered from 1 again.
                if (_mQueryGroupInfoIndex == iTotalCount)
                {
                    _mQueryGroupInfoIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Fills both member-tab lists from a member reply. The extensions parsed from strExtens
        /// become members, and every known extension not among them goes to the waiting list.
        /// </summary>
        private void QueryGroupExtens(string nouse, string strGroup, string strExtens)
        {
            try
            {
                _mGroupExts.Clear();
                _mDefaultExts.Clear();
                List<string> relatedExts;
                // Parser.ParseExtsWithAnd turns the reply's extension string into the list of
                // member extensions.
                Parser.ParseExtsWithAnd(strExtens, out relatedExts);
                foreach (string ext in relatedExts)
                {
                    _mGroupExts.Add(ext);
                }
                List<string> allExts = MgrHelp.GetInstance().GetAllExts();
                foreach (string ext in allExts)
                {
                    // List.Contains is a linear scan, so this loop costs members times all
                    // extensions.
                    if (relatedExts.Contains(ext)) continue;
                    _mDefaultExts.Add(ext);
                }
                // The count is read from the list view after the bound collection has changed, so
                // it equals the new member count.
                LblDisplayMemberCount.Content = LViewManageGroupsExt.Items.Count;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Fills both relation-tab lists. The reply is split on commas and empty pieces are
        /// dropped, so "B,C," yields B and C.
        /// </summary>
        private void QueryGroupRelevance(string nouse, string strGroup, string strRelevance)
        {
            try
            {
                _mRelatedGroup.Clear();
                var links = strRelevance.Split(',');
                foreach (string link in links)
                {
                    if (link.Length == 0) continue;
                    _mRelatedGroup.Add(link);
                }
                _mWaitGroup.Clear();
                // For example, with groups Default, A, B and C, selected group A and related "B,",
                // the waiting list becomes Default and C.
                _allGroups = MgrHelp.GetInstance().GetAllGroups();
                foreach (string group in _allGroups)
                {
                    if (group == strGroup || _mRelatedGroup.Contains(group)) continue;
                    _mWaitGroup.Add(group);
                }
                LblDisplayLinkGroupCount.Content = LViewRightRelatedGroup.Items.Count;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// On failure, warns and re-queries strGroup's relations so the lists match the stored
        /// state again. On success, re-queries only when the reply concerns the group shown in the
        /// relation combo and another operator made the change; this user's own edits are already
        /// on screen.
        /// </summary>
        private void LinkGroup(string nouse, string strGroup, string strReleavance,
                                      string strErrMsg, int total, string strOperator, bool bSuccess)
        {
            try
            {
                if (!bSuccess)
                {
                    Utils.ShowWarnMessageBox(StrSetLinkGroup);
                    WrapBridgeService.BsQueryGroupRelevance(strGroup);
                }
                if (CmbRightSettingGroup.SelectedValue != null
                    && CmbRightSettingGroup.SelectedValue.ToString() == strGroup
                    && strOperator != _loginUser)
                {
                    WrapBridgeService.BsQueryGroupRelevance(strGroup);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// A failed join warns and re-queries the group's members so the moved extensions return to
        /// their stored lists. A successful join by another operator re-queries only when that
        /// group is the one selected.
        /// </summary>
        private void JoinGroup(string nouse, string strGroup, string strExts,
                                      string strErrMsg, CsExtLimit eLimit, string syncLimit,
                                      string strOperator, bool bSuccess)
        {
            if (!bSuccess)
            {
                Utils.ShowWarnMessageBox(StrSetGroupMemberFail);
                WrapBridgeService.BsQueryGroupExten(strGroup);
                return;
            }
            try
            {
                if (CmbManageGroupList.SelectedValue != null
                    && CmbManageGroupList.SelectedValue.ToString() == strGroup
                    && strOperator != _loginUser)
                {
                    WrapBridgeService.BsQueryGroupExten(strGroup);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Like JoinGroup, but keyed on the group that was left, since that is the group whose
        /// member list changed.
        /// </summary>
        private void QuitGroup(string nouse, string strExt, string strQuitGroup,
                                      string strJoinGroup, CsExtLimit eJoinLimit,
                                      string syncLimit, string strOperator,
                                      string strErrMsg, bool bSuccess)
        {
            if (!bSuccess)
            {
                WrapBridgeService.BsQueryGroupExten(strQuitGroup);
                Utils.ShowWarnMessageBox(StrSetGroupMemberFail);
                return;
            }
            try
            {
                if (CmbManageGroupList.SelectedValue != null
                    && CmbManageGroupList.SelectedValue.ToString() == strQuitGroup
                    && strOperator != _loginUser)
                {
                    WrapBridgeService.BsQueryGroupExten(strQuitGroup);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Leading and trailing spaces in the search text are ignored.
        /// </summary>
        private void BtnQuerySearchClick(object sender, RoutedEventArgs e)
        {
            GetSearchGroups(TxbQueryGroupName.Text.Trim());
        }

        /// <summary>
        /// Rebuilds the query list from MgrHelp's groups whose names contain keyWords, ignoring
        /// letter case. An empty keyword matches every group, because IndexOf of an empty string
        /// returns 0.
        /// </summary>
        private void GetSearchGroups(string keyWords)
        {
            _mQueryGroupsListSource.Clear();
            try
            {
                int totalCount = 0;
                _allGroups = MgrHelp.GetInstance().GetAllGroups();
                foreach (var group in _allGroups)
                {
                    if (group.ToLower().IndexOf(keyWords.ToLower(), StringComparison.Ordinal) >= 0)
                    {
                        totalCount++;
                        // Default, in any letter case, and the group named RENRAREN get the last
                        // row flag cleared, as in QueryGroupInfo.
                        bool edit = !(group.ToLower() == "default".ToLower())
                            && group != "RENRAREN";
                        CsExtLimit csExtLimit = MgrHelp.GetInstance().GetGroupLimit(group);
                        string strLimit = Utils.GetLimitationStr(csExtLimit);
                        // allow[0] feeds the outside-call column and allow[1] the member-call
                        // column. Zero shows "no" and anything else "yes".
                        int[] allow = MgrHelp.GetInstance().GetGroupAllowRights(group);
                        string strOut = allow[0] == 0 ? "否" : "是";
                        string strCall = allow[1] == 0 ? "否" : "是";
                        // Rows are numbered by match order, so the numbers stay consecutive when
                        // the filter skips groups.
                        _mQueryGroupsListSource.AddToGroupSearchList(
                            totalCount.ToString(CultureInfo.InvariantCulture),
                            group, strLimit, strOut, strCall, true, edit);
                    }
                }

                // With no match, a single placeholder row shows the empty-result text with both
                // flags false.
                if (totalCount == 0)
                {
                    _mQueryGroupsListSource.AddToGroupSearchList(string.Empty, string.Empty, string.Empty,
                                                                    "查询结果为空", string.Empty, false, false);
                }
                if (LViewQueryGroupsList.Items.Count > 0)
                {
                    LViewQueryGroupsList.SelectedIndex = 0;
                    LViewQueryGroupsList.ScrollIntoView(LViewQueryGroupsList.SelectedItem);
                    LViewQueryGroupsList.SelectedIndex = -1;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Row delete button. It refuses to start while an earlier delete from this window is
        /// unanswered. The button's DataContext is the row's GroupSearchInfo.
        /// </summary>
        private void BtnQueryDeleteGroupClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!_isDeleteReturn)
                {
                    Utils.ShowWarnMessageBox(StrWaitForDelete);
                    return;
                }

                Button btn = (Button)sender;
                object obj = btn.DataContext;
                GroupSearchInfo item = (GroupSearchInfo)obj;
                // The default group is refused locally in any letter case, without sending a
                // request.
                if (item.GroupName.ToLower() == "default".ToLower())
                {
                    Utils.ShowWarnMessageBox(StrDefaultNotDelete);
                    return;
                }

                GroupDeleteConfirmDlg tempDlg = new GroupDeleteConfirmDlg();
                tempDlg.ShowDialog();
                // Nothing is sent unless the confirmation dialog returns true. Its checkbox state
                // goes with the request.
                if (!tempDlg.GetResult()) return;

                WrapBridgeService.BsDeleteGroup(item.GroupName, tempDlg.GetIsChecked());
                // Set only after the request is sent. DeleteGroup clears it when this user's reply
                // arrives.
                _isDeleteReturn = false;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Checks the local count before opening the add dialog. The Add button stays disabled
        /// until either CreateGroup receives a named reply or the dialog raises its cancel event.
        /// </summary>
        private void BtnQueryAddGroupClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_groupCount >= MaxGroupCount)
                {
                    Utils.ShowWarnMessageBox(StrMaxGroupCount);
                    return;
                }
                BtnQueryAdd.IsEnabled = false;
                AddGroupDlg tempDlg = new AddGroupDlg(string.Empty);
                tempDlg.CancelAddGroupEvent += CancelAddGroup;
                tempDlg.ShowDialog();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void CancelAddGroup()
        {
            BtnQueryAdd.IsEnabled = true;
        }

        /// <summary>
        /// Opens the same dialog with the row's group name. A cancel here re-enables the Add button
        /// through the shared handler.
        /// </summary>
        private void BtnQueryEditGroupClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                object obj = btn.DataContext;
                GroupSearchInfo item = (GroupSearchInfo)obj;
                AddGroupDlg tempDlg = new AddGroupDlg(item.GroupName);
                tempDlg.CancelAddGroupEvent += CancelAddGroup;
                tempDlg.ShowDialog();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Sends pending member changes, if there are any, before closing. The window stays open
        /// only when GroupMemberChange returns false, which happens when no group is selected.
        /// </summary>
        private void BtnManageSaveClick(object sender, RoutedEventArgs e)
        {
            if (_mManageJoinGroup.Count > 0 || _mManageQuitGroup.Count > 0)
            {
                if (!GroupMemberChange()) return;
            }
            Close();
        }

        /// <summary>
        /// Sends pending member changes and disables Apply until a new move is made.
        /// </summary>
        private void BtnManageApplyClick(object sender, RoutedEventArgs e)
        {
            if (GroupMemberChange())
            {
                BtnManageApply.IsEnabled = false;
            }
        }

        /// <summary>
        /// Sends pending member changes for the selected group in batches of 60 extensions. Returns
        /// false only when no group is selected.
        /// </summary>
        private bool GroupMemberChange()
        {
            var obj = CmbManageGroupList.SelectedValue;
            if (obj == null)
            {
                Utils.ShowWarnMessageBox("请选择分组！");
                return false;
            }

            // A checked keep box sends 0 as the in-group call flag, and an unchecked box sends 1.
            int allowInGroup = (CkbKeepCallRights.IsChecked == true) ? 0 : 1;
            try
            {
                string strGroup = obj.ToString();
                if (_mManageJoinGroup.Count > 0)
                {
                    // Joins carry the target group's own limit, read once before the loop.
                    var eLimit = MgrHelp.GetInstance().GetGroupLimit(strGroup);
                    int i = 1;
                    string strExts = string.Empty;
                    foreach (var join in _mManageJoinGroup)
                    {
                        strExts += join + ",";
                        // The counter starts at 1, so a batch goes out after the 60th, 120th and
                        // later items. For 130 joins the calls carry 60, 60 and 10 extensions.
                        // When the count is an exact multiple of 60, nothing is left after the
                        // loop and no extra call is made.
                        if (i % 60 == 0)
                        {
                            strExts = strExts.TrimEnd(',');
                            WrapBridgeService.BsJoinGroup(strGroup, strExts, (int) eLimit, allowInGroup);
                            strExts = string.Empty;
                        }
                        i++;
                    }
                    strExts = strExts.TrimEnd(',');
                    if (strExts.Length != 0)
                    {
                        WrapBridgeService.BsJoinGroup(strGroup, strExts, (int) eLimit, allowInGroup);
                    }
                }
                if (_mManageQuitGroup.Count > 0)
                {
                    int i = 1;
                    var exts = string.Empty;
                    // Quits carry the Default group's limit, read once. BsQuitGroup takes the
                    // extensions before the group name, the reverse of BsJoinGroup.
                    var defaultLimit = MgrHelp.GetInstance().GetGroupLimit("Default");
                    foreach (var item in _mManageQuitGroup)
                    {
                        exts += item + ",";
                        if (i % 60 == 0)
                        {
                            exts = exts.TrimEnd(',');
                            WrapBridgeService.BsQuitGroup(exts, strGroup, allowInGroup, (int)defaultLimit);
                            exts = string.Empty;
                        }
                        i++;
                    }
                    exts = exts.TrimEnd(',');
                    if (exts.Length != 0)
                    {
                        WrapBridgeService.BsQuitGroup(exts, strGroup, allowInGroup, (int)defaultLimit);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            // The pending lists are cleared and true is returned even after a logged exception, so
            // batches that were not sent are dropped.
            _mManageJoinGroup.Clear();
            _mManageQuitGroup.Clear();
            return true;
        }

        /// <summary>
        /// Member-tab combo change. Null or empty selections are ignored. A group that no longer
        /// exists in MgrHelp triggers a combo rebuild instead of a query.
        /// </summary>
        private void CmbManageGroupListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var obj = CmbManageGroupList.SelectedValue;
                if (obj == null) return;

                string strGroup = obj.ToString();
                if (strGroup.Length == 0) return;

                if (!MgrHelp.GetInstance().GetAllGroups().Contains(strGroup))
                {
                    ReloadGroups();
                    return;
                }
                // This comparison is case-sensitive. Only a group named exactly "Default" disables
                // moving extensions.
                if (strGroup == "Default")
                {
                    BtnManageAdd.IsEnabled = false;
                    BtnManageRemove.IsEnabled = false;
                }
                else
                {
                    BtnManageAdd.IsEnabled = true;
                    BtnManageRemove.IsEnabled = true;
                }
                // The member lists are refilled when QueryGroupExtens receives the reply.
                WrapBridgeService.BsQueryGroupExten(strGroup);
                // Picking another group disables Apply and drops the pending join and quit entries
                // of the earlier group.
                BtnManageApply.IsEnabled = false;
                _mManageJoinGroup.Clear();
                _mManageQuitGroup.Clear();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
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

        /// <summary>
        /// DragMove is called only while the left button is down, because it throws if that button
        /// is not pressed.
        /// </summary>
        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void BtnManageCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Moves the selected waiting extensions into the group. An extension that was pending
        /// removal just loses that pending entry, so a remove followed by an add leaves no change
        /// to send.
        /// </summary>
        private void BtnManageAddClick(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> selected = new List<string>();
                foreach (string item in LViewManageWaitExt.SelectedItems)
                {
                    if (_mManageQuitGroup.Contains(item))
                    {
                        _mManageQuitGroup.Remove(item);
                    }
                    else
                    {
                        _mManageJoinGroup.Add(item);
                    }
                    // The selection is collected first and moved afterwards, so SelectedItems is
                    // not enumerated while the bound collections change.
                    selected.Add(item);
                }
                // Apply is enabled only while some pending join or quit remains.
                if (_mManageJoinGroup.Count == 0 && _mManageQuitGroup.Count == 0)
                {
                    BtnManageApply.IsEnabled = false;
                }
                else
                {
                    BtnManageApply.IsEnabled = true;
                }
                foreach (string item in selected)
                {
                    _mDefaultExts.Remove(item);
                    _mGroupExts.Add(item);
                }
                LblDisplayMemberCount.Content = LViewManageGroupsExt.Items.Count;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Mirror of BtnManageAddClick. A pending join is cancelled, and any other selected member
        /// becomes a pending quit.
        /// </summary>
        private void BtnManageRemoveClick(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> selected = new List<string>();
                foreach (string item in LViewManageGroupsExt.SelectedItems)
                {
                    if (_mManageJoinGroup.Contains(item))
                    {
                        _mManageJoinGroup.Remove(item);
                    }
                    else
                    {
                        _mManageQuitGroup.Add(item);
                    }
                    selected.Add(item);
                }
                if (_mManageJoinGroup.Count == 0 && _mManageQuitGroup.Count == 0)
                {
                    BtnManageApply.IsEnabled = false;
                }
                else
                {
                    BtnManageApply.IsEnabled = true;
                }
                foreach (string item in selected)
                {
                    _mDefaultExts.Add(item);
                    _mGroupExts.Remove(item);
                }

                LblDisplayMemberCount.Content = LViewManageGroupsExt.Items.Count;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// With Apply disabled there is nothing unsent, so the window just closes. Otherwise a
        /// failed count check keeps it open. An exception while saving is logged and the window
        /// still closes.
        /// </summary>
        private void BtnRightSaveClick(object sender, RoutedEventArgs e)
        {
            if (!BtnRightsApply.IsEnabled)
            {
                Close();
                return;
            }
            try
            {
                if (!VerifyGroupRelevance()) return;
                SaveGroupRelation();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            Close();
        }

        /// <summary>
        /// Validates the related count, sends the relation list, and disables Apply until the next
        /// change.
        /// </summary>
        private void BtnRightsApplyClick(object sender, RoutedEventArgs e)
        {
            if (!VerifyGroupRelevance()) return;
            SaveGroupRelation();
            BtnRightsApply.IsEnabled = false;
        }

        /// <summary>
        /// Reads the related count from the label's text, which the add and remove buttons keep in
        /// step with the list. An empty label passes.
        /// </summary>
        private bool VerifyGroupRelevance()
        {
            var str = LblDisplayLinkGroupCount.Content.ToString();
            if (str.Length != 0 && (Convert.ToInt32(str) > MaxGroupRelevanceCount))
            {
                Utils.ShowWarnMessageBox(StrMaxGroupRelevanceCount);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the selected group's full related list in chunks of MaxSendGroupReleCount. Each
        /// chunk carries a zero-based index, the total, and a finish flag set on the last chunk.
        /// Each chunk's names keep a trailing comma.
        /// </summary>
        private void SaveGroupRelation()
        {
            if (CmbRightSettingGroup.SelectedItem == null || CmbRightSettingGroup.SelectedValue == null) return;
            string strGroup = CmbRightSettingGroup.SelectedValue.ToString();
            string relevance = string.Empty;
            int total = LViewRightRelatedGroup.Items.Count;
            int i = 1;
            int index = 0;
            int isFinish = 0;
            if (LViewRightRelatedGroup.Items.Count > 0)
            {
                foreach (string item in LViewRightRelatedGroup.Items)
                {
                    // isFinish becomes 1 on the last item. With 20 items the second chunk goes out
                    // at i=20 with finish 1, and nothing is left afterwards. With 23 items, chunks
                    // 0 and 1 go out with finish 0, and names 21 to 23 follow after the loop as
                    // chunk 2 with finish 1.
                    if (i == total)
                    {
                        isFinish = 1;
                    }
                    relevance += item + ",";
                    if (i%MaxSendGroupReleCount == 0)
                    {
                        WrapBridgeService.BsSetGroupRelation(strGroup, relevance, total, index, isFinish);
                        index++;
                        relevance = string.Empty;
                    }
                    i++;
                }
                if (relevance.Length != 0)
                {
                    WrapBridgeService.BsSetGroupRelation(strGroup, relevance, total, index, 1);
                }
            }
            else
            {
                // An empty related list still sends one call with an empty string, total 0, index
                // 0 and finish 1.
                WrapBridgeService.BsSetGroupRelation(strGroup, relevance, total, index, 1);
            }
            _mAddGroupRelevance.Clear();
            _mRemoveGroupRelevance.Clear();
        }

        /// <summary>
        /// Relation-tab combo change. It performs the same existence check as the member tab,
        /// requests the group's relations, and disables Apply.
        /// </summary>
        private void CmbRightSettingGroupSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var obj = CmbRightSettingGroup.SelectedValue;
                if (obj == null) return;

                string strGroup = obj.ToString();
                if (strGroup.Length == 0) return;

                if (!MgrHelp.GetInstance().GetAllGroups().Contains(strGroup))
                {
                    ReloadGroups();
                    return;
                }
                WrapBridgeService.BsQueryGroupRelevance(strGroup);
                BtnRightsApply.IsEnabled = false;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void BtnRightsCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Moves the selected waiting groups to the related list and toggles them in the pending
        /// relation lists, so moving a group back and forth leaves nothing pending. Apply follows
        /// whether either list is non-empty.
        /// </summary>
        private void BtnRightsAddClick(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> selected = new List<string>();
                foreach (string item in LViewRightWaitGroup.SelectedItems)
                {
                    if (_mAddGroupRelevance.Contains(item))
                    {
                        _mAddGroupRelevance.Remove(item);
                    }
                    else
                    {
                        _mRemoveGroupRelevance.Add(item);
                    }
                    selected.Add(item);
                }
                if (_mAddGroupRelevance.Count == 0 && _mRemoveGroupRelevance.Count == 0)
                {
                    BtnRightsApply.IsEnabled = false;
                }
                else
                {
                    BtnRightsApply.IsEnabled = true;
                }
                foreach (string item in selected)
                {
                    _mWaitGroup.Remove(item);
                    _mRelatedGroup.Add(item);
                }
                // VerifyGroupRelevance reads this label later.
                LblDisplayLinkGroupCount.Content = LViewRightRelatedGroup.Items.Count;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Mirror of BtnRightsAddClick for groups moved out of the related list.
        /// </summary>
        private void BtnRightRemoveClick(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> selected = new List<string>();
                foreach (string item in LViewRightRelatedGroup.SelectedItems)
                {
                    if (_mRemoveGroupRelevance.Contains(item))
                    {
                        _mRemoveGroupRelevance.Remove(item);
                    }
                    else
                    {
                        _mAddGroupRelevance.Add(item);
                    }
                    selected.Add(item);
                }
                if (_mAddGroupRelevance.Count == 0 && _mRemoveGroupRelevance.Count == 0)
                {
                    BtnRightsApply.IsEnabled = false;
                }
                else
                {
                    BtnRightsApply.IsEnabled = true;
                }
                foreach (string item in selected)
                {
                    _mWaitGroup.Add(item);
                    _mRelatedGroup.Remove(item);
                }
                LblDisplayLinkGroupCount.Content = LViewRightRelatedGroup.Items.Count;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Rebuilds both combo sources from MgrHelp. Any "default" entry stays where it is, and
        /// every other group is removed and re-added in MgrHelp's order. Both relation lists are
        /// emptied.
        /// </summary>
        private void ReloadGroups()
        {
            // The names are copied first, so the collection is not changed while the foreach walks
            // it.
            StringCollections tempColl = new StringCollections();
            foreach (string item in _mManageGroup)
            {
                if (item.ToLower() == "default".ToLower()) continue;
                tempColl.Add(item);
            }
            foreach (string item in tempColl)
            {
                _mManageGroup.Remove(item);
                _mRightGroup.Remove(item);
            }
            _allGroups = MgrHelp.GetInstance().GetAllGroups();
            foreach (string group in _allGroups)
            {
                if (group.ToLower() == "default".ToLower()) continue;
                _mManageGroup.Add(group);
                _mRightGroup.Add(group);
            } 
            // The relation lists are cleared because the relation combo's selection may no longer
            // match them. The member lists are left as they are.
            _mWaitGroup.Clear();
            _mRelatedGroup.Clear();
        }


        private void GroupManageTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can be raised while InitializeComponent is still building the
            // window, before the named tab fields are assigned.
            if (TabItemManage == null || TabItemRight == null) return;
            if (TabItemQuery.IsSelected)
            {
                // Returning to the query tab clears both combo texts, the member and related
                // lists, and both counters.
                CmbManageGroupList.Text = string.Empty;
                CmbRightSettingGroup.Text = string.Empty;
                _mGroupExts.Clear();
                _mRelatedGroup.Clear();
                LblDisplayLinkGroupCount.Content = 0;
                LblDisplayMemberCount.Content = 0;
            }
        }

        /// <summary>
        /// Detaches the same delegate instances SetSink attached. While they stay attached, the
        /// sink keeps this window reachable and its handlers keep posting to it after close.
        /// </summary>
        private void WindowClosing(object sender, CancelEventArgs e)
        {
            _mSink.CreateGroupEvent -= _mAddGroupHandleEvent;
            _mSink.SetGroupPropEvent -= _mEditGroupHandleEvent;
            _mSink.DeleteGroupEvent -= _mDeleteGroupHandleEvent;
            _mSink.QueryGroupInfoEvent -= _mQueryGroupInfoHandleEvent;
            _mSink.QueryGroupExtenEvent -= _mQueryGroupExtenHandleEvent;
            _mSink.QueryGroupRelevanceEvent -= _mQueryGroupRelevanceHandleEvent;
            _mSink.LinkGroupEvent -= _mSetGroupRelevanceHandleEvent;
            _mSink.JoinGroupEvent -= _mJoinGroupHandleEvent;
            _mSink.QuitGroupEvent -= _mQuitGroupHandleEvent;

            SubWinController.GetInstance().SetGroupManageWinShow(false);
        }
    }
}
