/*
 * Handles events from the call server on the main window and replays each one on the UI thread.
 * Most handlers follow one pattern: cast the EventArgs to its specific type, read the fields
 * through a ref-based GetInfo call into locals, pack them into an object array, and post the
 * matching window method through Dispatcher.BeginInvoke at Normal priority, so the UI work runs
 * later on the dispatcher thread. HandleCdr also prices the call against the telecode table and
 * writes a row to huadan over OleDb before posting SaveCdr. The private helpers below drive login,
 * logout, phone binding, heartbeat and PBX reconnect, and share the fields _mIsLoginSuccess,
 * _mBDisconnect, _mIsReconnect, _bindPhone and _loginUser.
 */
using System;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Forms;
using log4net.Config;
using RENRAREN.Modules.BusinessManage.AddressBook;
using RENRAREN.Modules.Common;
using RENRAREN.Utilities;
using TextBox=System.Windows.Controls.TextBox;

namespace RENRAREN
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
    /// 主窗口
	/// </summary>
	public partial class MainWindow
	{
        #region 事件处理方法
        private void HandleAnswerQueCallIn(object sender, EventArgs e)
        {
            // The direct cast throws InvalidCastException if this handler is wired to an event
            // that raises a different EventArgs type, so each handler must stay subscribed only to
            // its own event.
            AnswerQueCallinArgs args = (AnswerQueCallinArgs)e;
            // Every local is initialised before GetInfo because C# requires a ref argument to be
            // definitely assigned. These starting values are what gets dispatched for any field
            // that GetInfo leaves unassigned.
            string strCtrlDn = string.Empty;
            string strCallIn = string.Empty;
            string strUui = string.Empty;
            string strGroup = string.Empty;
            string strAddress = string.Empty;
            bool bBindPhone = false;
			
            args.GetInfo(ref strCtrlDn, ref strCallIn, ref strUui, ref strGroup, ref strAddress, ref bBindPhone);
            // The element order of this array is the order in which the dispatched method receives
            // its values, so it must follow the AnswerQueCallInDelegate signature. The bool is
            // boxed here and must still match that parameter's type when the delegate is invoked.
            object[] tempArray = { strCtrlDn, strCallIn, strUui, strGroup, strAddress, bBindPhone };
            AnswerQueCallInDelegate callInDelegate = AnswerQueCallIn;
            // BeginInvoke only queues the call and returns at once, so AnswerQueCallIn runs after
            // this handler has finished, on the thread that owns the window. Nothing here waits
            // for it or sees its exceptions.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, callInDelegate, null, tempArray);
        }

        private void HandleHold(object sender, EventArgs e)
        {
            HoldEventArgs args = (HoldEventArgs)e;
            string strHolder = string.Empty;
            string strHolded = string.Empty;
            string strCaller = string.Empty;
            string strCallee = string.Empty;
            string strGroup = string.Empty;
            bool bIsBindPhone = false;
			
            // Hold and cancel-hold read the same HoldEventArgs fields in the same order. Only the
            // delegate that is posted differs between the two handlers.
            args.GetInfo(ref strHolder, ref strHolded, ref strCaller, ref strCallee, ref strGroup, ref bIsBindPhone);
            object[] tempArray = { strHolder, strHolded, strCaller, strCallee, strGroup, bIsBindPhone };
            HoldDelegate holdDelegate = Hold;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, holdDelegate, null, tempArray);
        }

        private void HandleCancelHold(object sender, EventArgs e)
        {
            HoldEventArgs args = (HoldEventArgs)e;
            string strHolder = string.Empty;
            string strHolded = string.Empty;
            string strCaller = string.Empty;
            string strCallee = string.Empty;
            string strGroup = string.Empty;
            bool bIsBindPhone = false;
			
            // This is the same extraction as HandleHold, but the values go to CancelHold, so one
            // args type serves both directions of the hold state.
            args.GetInfo(ref strHolder, ref strHolded, ref strCaller, ref strCallee, ref strGroup, ref bIsBindPhone);
            object[] tempArray = { strHolder, strHolded, strCaller, strCallee, strGroup, bIsBindPhone };
            CancelHoldDelegate cancelHoldDelegate = CancelHold;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, cancelHoldDelegate, null, tempArray);
        }

        private void HandleTransSwitch(object sender, EventArgs e)
        {
            TransSwitchEventArgs args = (TransSwitchEventArgs)e;
            string strExten = string.Empty;
            string strDStatus = string.Empty;
            string strGrpNum = string.Empty;
            string strGroup = string.Empty;
            string strCallers = string.Empty;
            string strCallees = string.Empty;
            string strCurCaller = string.Empty;
            bool bBindPhone = false;
			
            // GetInfo fills eight values here, seven strings and the bind-phone flag. The array
            // below must list them in exactly that order for TransSwitchDelegate.
            args.GetInfo(ref strExten, ref strDStatus, ref strGrpNum, ref strGroup, ref strCallers, ref strCallees, ref strCurCaller, ref bBindPhone);
            object[] tempArray = { strExten, strDStatus, strGrpNum, strGroup, strCallers, strCallees, strCurCaller, bBindPhone };
            TransSwitchDelegate transSwitchDelegate = TransSwitch;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, transSwitchDelegate, null, tempArray);
        }

        private void HandleVoiceMessageUpdate(object sender, EventArgs e)
        {
            UpdateVoiceMsgArgs args = (UpdateVoiceMsgArgs)e;
            string strGroupId = string.Empty;
            int iNew = 0;
            int iTotal = 0;
			
            // The two counters come back as ints and are boxed into the array, so MessageUpdate
            // must accept int parameters in those positions.
            args.GetInfo(ref strGroupId, ref iNew, ref iTotal);
            object[] tempArray = { strGroupId, iNew, iTotal };
            VoiceMessageUpdateDelegate voiceMessageUpdateDelegate = MessageUpdate;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, voiceMessageUpdateDelegate, null, tempArray);
        }

        private void HandleAlarmUpdate(object sender, EventArgs e)
        {
            UpdateAlarmArgs args = (UpdateAlarmArgs) e;
            string strUser = string.Empty;
            string strDevice = string.Empty;
			
            args.GetInfo(ref strUser, ref strDevice);
            object[] tempArray = {strUser, strDevice};
            AlarmUpdateDelegate alarmUpdateDelegate = AlarmUpdate;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, alarmUpdateDelegate, null, tempArray);
        }

        private void HandleAlarmReport(object sender, EventArgs e)
        {
            AlarmReportArgs args = (AlarmReportArgs)e;
            string caller = string.Empty;
            string callee = string.Empty;
            string groupNo = string.Empty;

            // Caller, callee and group number pass through untouched. Any interpretation of them
            // happens in AlarmReport on the UI thread.
            args.GetInfo(ref caller, ref callee, ref groupNo);
            object[] tempArray = { caller, callee, groupNo };
            AlarmReportDelegate alarmReportDelegate = AlarmReport;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, alarmReportDelegate, null, tempArray);
        }

        private void HandleExtStatusChange(object sender, EventArgs e)
        {
            ExtStatusChangeEventArgs args = (ExtStatusChangeEventArgs)e;
            string strUser = string.Empty;
            string strExten = string.Empty;
            // dStatus starts at ExtAvailable, so an extension whose status GetInfo does not set is
            // reported as available.
            CsExtStatus dStatus = CsExtStatus.ExtAvailable;
            string strCaller = string.Empty;
            string strCallee = string.Empty;
			
            args.GetInfo(ref strUser, ref strExten, ref dStatus, ref strCaller, ref strCallee);
            object[] tempArray = { strUser, strExten, dStatus, strCaller, strCallee };
            ExtStatusChangeDelegate exStatusChangeDelegate = ExtStatusChange;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, exStatusChangeDelegate, null, tempArray);
        }

        private void HandleCdr(object sender, EventArgs e)
        {
            ExtCDRArgs args = (ExtCDRArgs)e;
            string callFrom = string.Empty;
            string callerNo = string.Empty;
            string calleeNo = string.Empty;
            string startTime = string.Empty;
            string endTime = string.Empty;
            string talkDuration = string.Empty;
            string overStatus = string.Empty;
            string currTime = string.Empty;
            // The CDR args use GetHd instead of GetInfo. currTime doubles as a flag: the text
            // "free" skips the billing block, and any other value causes the call to be priced and
            // stored.
            args.GetHd(ref callFrom, ref callerNo, ref calleeNo, ref startTime, ref endTime, ref talkDuration, ref overStatus,ref currTime);
            // The array is built before billing runs, so SaveCdr receives talkDuration as it
            // arrived, even when the billing step below changes the local from "0" to "1".
            object[] tempArray = { callFrom, callerNo, calleeNo, startTime, endTime, talkDuration, overStatus, currTime };
            //话单计费并写入数据库
            if (currTime != "free")
            {
                // This block runs on whatever thread raised the event, not the dispatcher. It
                // opens its own connection from the LuJing connection string and closes it at the
                // end of the block.
                OleDbConnection myConn = new OleDbConnection(LuJing);
                myConn.Open();
                // OleDb binds "?" placeholders by position, not by name, so the "@code" name below
                // is only a label and the first parameter is what the later lookups reassign.
                string strCmd = "select everytime,everyrate,addr from telecode where code=?";
                string strCode;
                // The area-code lookup tries prefixes from longest to shortest: the first 5
                // digits, then 4, then 3. A number shorter than the current prefix length is used
                // whole.
                if (callerNo.Length >= 5)
                {
                    strCode = callerNo.Substring(0, 5);
                }
                else
                {
                    strCode = callerNo;
                }
                OleDbCommand myCmd = new OleDbCommand(strCmd, myConn);
                myCmd.Parameters.AddWithValue("@code", strCode);
                OleDbDataReader myReader = myCmd.ExecuteReader();
                // These defaults apply when no telecode row matches any prefix: 60 seconds per
                // unit, a rate of 60, and the address text meaning a number of unknown origin.
                double rate = 60;
                int everytime = 60;
                string fromAdd = "未知归属地号码";
                double totalmoney=0  , price;
                string isRight = "F";
                // If several rows share a code, each row overwrites the values, so the last row
                // read wins. isRight records whether any row matched.
                while (myReader.Read())
                {
                    everytime = Convert.ToInt32(myReader["everytime"].ToString());
                    fromAdd = myReader["addr"].ToString();
                    rate = Convert.ToInt32(myReader["everyrate"].ToString());
                    isRight = "T";
                }
                myReader.Close();
                // The 4-digit lookup runs only when the 5-digit one found nothing. For example, a
                // caller number of "0731888" first tries "07318", then "0731".
                if (isRight == "F")
                {
                    if (callerNo.Length >= 4)
                    {
                        strCode = callerNo.Substring(0, 4);
                    }
                    else
                    {
                        strCode = callerNo;
                        Console.WriteLine("strCallee.0, 3) ");
                    }
                    // The same command object is reused. Only the positional parameter value
                    // changes, because the SQL text is identical.
                    myCmd.CommandText = strCmd;
                    myCmd.Parameters[0].Value = strCode;
                    myReader = myCmd.ExecuteReader();
                    isRight = "F";
                    while (myReader.Read())
                    {
                        everytime = Convert.ToInt32(myReader["everytime"].ToString());
                        fromAdd = myReader["addr"].ToString();
                        rate = Convert.ToInt32(myReader["everyrate"].ToString());
                        isRight = "T";
                    }
                }
                myReader.Close();
                // The 3-digit lookup runs only if both longer prefixes failed. When an earlier
                // lookup matched, isRight is already "T" and the values found there are kept.
                if (isRight == "F")
                {
                    if (callerNo.Length >= 3)
                    {
                        strCode = callerNo.Substring(0, 3);
                    }
                    else
                    {
                        strCode = callerNo;
                        Console.WriteLine("strCallee.0, 3) ");
                    }
                    myCmd.CommandText = strCmd;
                    myCmd.Parameters[0].Value = strCode;
                    myReader = myCmd.ExecuteReader();
                    isRight = "F";
                    while (myReader.Read())
                    {
                        everytime = Convert.ToInt32(myReader["everytime"].ToString());
                        fromAdd = myReader["addr"].ToString();
                        rate = Convert.ToInt32(myReader["everyrate"].ToString());
                        isRight = "T";
                    }
                }
                myReader.Close();
                // A telecode row with everytime 0 would cause a division by zero below, so it
                // falls back to 60-second units.
                if (everytime == 0)
                {
                    everytime = 60;
                }
                int sum = 1;
                int i = 1;
                int g = 1;

                // int.Parse throws on non-numeric text, and that exception escapes the handler
                // before the insert or the SaveCdr dispatch. talkDuration must therefore be a
                // whole number of seconds.
                sum= int.Parse(talkDuration);
                // Billing units are rounded up, so any partial unit costs a full one. For example,
                // with 125 s and everytime 60: i is 2, g is 5, so i becomes 3.
                i = sum / everytime;
                g = sum % everytime;
                if (g != 0)
                {
                    i++;
                }
                // Only a duration of 0 gives i 0, and it is raised to 1, so every billed call is
                // charged for at least one unit.
                if (i == 0)
                {
                    i = 1;
                }
                // The total is rate times units, scaled down by 100. With rate 60 and 3 units, 180
                // / 100 gives 1.8. Math.Round to 2 places uses banker's rounding by default.
                totalmoney = rate * i;
                price = totalmoney / 100;
                totalmoney = Math.Round(price, 2);
                // A zero-second call is stored with a usetime of 1, which matches the minimum of
                // one charged unit above.
                if (Convert.ToInt32(talkDuration) == 0)
                {
                    talkDuration = "1";
                }
                
                string comText = "insert into huadan(calling,starttime,endtime,calledno,addr,usetime,price,totalfee)values(?,?,?,?,?,?,?,?)";
                myCmd.CommandText = comText;
                // The lookup parameter is cleared so that the eight values added next line up, in
                // order, with the eight "?" placeholders of the insert.
                myCmd.Parameters.Clear();
                myCmd.Parameters.AddWithValue("@calling", callFrom);
                myCmd.Parameters.AddWithValue("@starttime", startTime);
                myCmd.Parameters.AddWithValue("@endtime", endTime);
                myCmd.Parameters.AddWithValue("@calledno", callerNo);
                myCmd.Parameters.AddWithValue("@addr", fromAdd);
                myCmd.Parameters.AddWithValue("@usetime", Convert.ToInt32(talkDuration));
                // The per-unit price is stored as rate / 100, the same scale as totalfee, so rate
                // 60 is saved as 0.6.
                myCmd.Parameters.AddWithValue("@price", rate / 100);
                myCmd.Parameters.AddWithValue("@totalfee", totalmoney);
                myCmd.ExecuteNonQuery();
                myConn.Close();
            }
            ExtStatusChangeDelegatehd exStatusChangeDelegate = SaveCdr;
            // SaveCdr is posted whether or not billing ran. It receives the original CDR fields,
            // not the computed fee.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, exStatusChangeDelegate, null, tempArray);
        }

        private void HandleExtenName(object sender, EventArgs e)
        {
            ExtenNameEventArgs args = (ExtenNameEventArgs)e;
            string currIp = string.Empty;
            string strUser = string.Empty;
            string strExtNum = string.Empty;
            string strExtName = string.Empty;
            bool bSuccess = false;
			
            // The IP, user, extension number, name and success flag are all forwarded. ExtenName
            // decides what to do when bSuccess is false.
            args.GetInfo(ref currIp, ref strUser, ref strExtNum, ref strExtName, ref bSuccess);
            object[] tempArray = { currIp, strUser, strExtNum, strExtName, bSuccess };
            ExtenNameDelegate extNameDelegate = ExtenName;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, extNameDelegate, null, tempArray);
        }

        private void HandleSetExtAlarm(object sender, EventArgs e)
        {
            SetExtAlarmEventArgs args = (SetExtAlarmEventArgs)e;
            string strCaller = string.Empty;
            string strCallId = string.Empty;
            string strCallee = string.Empty;
            string strReason = string.Empty;
            bool bSuccess = false;
			
            args.GetInfo(ref strCaller, ref strCallId, ref strCallee, ref strReason, ref bSuccess);
            object[] tempArray = { strCaller, strCallId, strCallee, strReason, bSuccess };
            SetExtAlarmDelegate setExtAlarmDelegate = SetExtAlarm;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, setExtAlarmDelegate, null, tempArray);
        }

        private void HandleSetExtLimit(object sender, EventArgs e)
        {
            SetExtLimitEventArgs args = (SetExtLimitEventArgs)e;
            string strUser = string.Empty;
            CsExtLimit dExtLimit = CsExtLimit.ExtLimitPbx;
            string strExten = string.Empty;
            string strReason = string.Empty;
            bool bSuccess = false;
            // This args type exposes GetExtLimitInfo rather than GetInfo. The limit starts at
            // ExtLimitPbx in case it is not assigned.
            args.GetExtLimitInfo(ref strUser, ref dExtLimit, ref strExten, ref strReason, ref bSuccess);
            object[] tempArray = { strUser, dExtLimit, strExten, strReason, bSuccess };
            SetExtLimitDelegate extLimitDelegate = SetExtLimit;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, extLimitDelegate, null, tempArray);
        }

        private void HandleSetExtDnd(object sender, EventArgs e)
        {
            SetDndStatusEventArgs args = (SetDndStatusEventArgs)e;
            string strUser = string.Empty;
            CsExtDndStatus dExtDnd = CsExtDndStatus.ExtDndCancel;
            string strSubordinate = string.Empty;
            string strGroupNo = string.Empty;
            string strExten = string.Empty;
            string strReason = string.Empty;
            bool bSuccess = false;
            // The DND values are read through GetDndStatusInfo. The array keeps the enum boxed in
            // the second position, where SetExtDnd expects it.
            args.GetDndStatusInfo(ref strUser, ref dExtDnd, ref strSubordinate, ref strGroupNo, ref strExten, ref strReason, ref bSuccess);
            object[] tempArray = { strUser, dExtDnd, strSubordinate, strGroupNo, strExten, strReason, bSuccess };
            SetExtDndDelegate extDndDelegate = SetExtDnd;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, extDndDelegate, null, tempArray);
        }

        private void HandleExtenClean(object sender, EventArgs e)
        {
            ExtenCleanArgs args = (ExtenCleanArgs)e;
            string strUser = string.Empty;
            string strGroupId = string.Empty;
            string strExten = string.Empty;
            bool isOpenService = false;

            args.GetInfo(ref strUser, ref strGroupId, ref strExten, ref isOpenService);
            object[] tempArray = { strUser, strGroupId, strExten, isOpenService };
            ExtenCleanDelegate extenCleanDelegate = ExtenClean;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, extenCleanDelegate, null, tempArray);
        }

        private void HandleCreateGroup(object sender, EventArgs e)
        {
            CreateGroupEventArgs args = (CreateGroupEventArgs)e;
            string strNouse = string.Empty;
            // For group creation, the limit and DND default to ExtLimitUnknown and ExtDndCancel,
            // and the group state defaults to 1.
            CsExtLimit dExtLimit = CsExtLimit.ExtLimitUnknown;
            CsExtDndStatus dExtDnd = CsExtDndStatus.ExtDndCancel;
            int iOnduty = 0;
            int iGroupState = 1;
            string strGroupId = string.Empty;
            string strComment = string.Empty;
            bool isOpenService = false;
            // All eight out values, including the on-duty count and group state as ints, go to
            // CreateGroup in the order read.
            args.GetCreateGroupInfo(ref strNouse, ref dExtLimit, ref dExtDnd, ref iOnduty, ref iGroupState, ref strGroupId, ref strComment, ref isOpenService);
            object[] tempArray = { strNouse, dExtLimit, dExtDnd, iOnduty, iGroupState, strGroupId, strComment, isOpenService };
            CreateGroupDelegate createGroupDelegate = CreateGroup;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, createGroupDelegate, null, tempArray);
        }

        private void HandleSetGroupProp(object sender, EventArgs e)
        {
            SetGroupPropEventArgs args = (SetGroupPropEventArgs)e;
            string strUser = string.Empty;
            string strNouse = string.Empty;
            string strGroupId = string.Empty;
            CsExtLimit dExtLimit = CsExtLimit.ExtLimitUnknown;
            CsExtDndStatus dExtDnd = CsExtDndStatus.ExtDndUnknown;
            string strRecOrderExt = string.Empty;
            string strExts = string.Empty;
            int iOnduty = 0;
            int iGroupState = 1;
            string strComment = string.Empty;
            string strPara2 = string.Empty;
            bool bSuccess = false;
            // This is the widest payload in the file, with twelve values. The array must keep
            // GetGroupPropInfo's order, because SetGroupProp receives the values by position.
            args.GetGroupPropInfo(ref strUser, ref strNouse, ref strGroupId, ref dExtLimit, ref dExtDnd, ref strRecOrderExt, ref strExts, ref iOnduty, ref iGroupState, ref strComment, ref strPara2, ref bSuccess);
            object[] tempArray = { strUser, strNouse, strGroupId, dExtLimit, dExtDnd, strRecOrderExt, strExts, iOnduty, iGroupState, strComment, strPara2, bSuccess };
            SetGroupPropDelegate setGroupPropDelegate = SetGroupProp;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, setGroupPropDelegate, null, tempArray);
        }

        private void HandleJoinGroup(object sender, EventArgs e)
        {
            JoinGroupEventArgs args = (JoinGroupEventArgs)e;
            string strGrpNum = string.Empty;
            string strExten = string.Empty;
            string strUserName = string.Empty;
            CsExtLimit extLimit = CsExtLimit.ExtLimitUnknown;
            string strSubordinate = string.Empty;
            string strSuperior = string.Empty;
            bool isOpenService = false;
            // Join and quit carry the same leading six values, but quit adds a reason before the
            // service flag. The two arrays are therefore not interchangeable.
            args.GetJoinGroupInfo(ref strGrpNum, ref strExten, ref strUserName, ref extLimit, ref strSubordinate, ref strSuperior, ref isOpenService);
            object[] tempArray = { strGrpNum, strExten, strUserName, extLimit, strSubordinate, strSuperior, isOpenService };
            JoinGroupDelegate joinGroupDelegate = JoinGroup;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, joinGroupDelegate, null, tempArray);
        }

        private void HandleQuitGroup(object sender, EventArgs e)
        {
            QuitGroupEventArgs args = (QuitGroupEventArgs)e;
            string strGrpNum = string.Empty;
            string strExten = string.Empty;
            string strUserName = string.Empty;
            // Unlike join, quit starts the limit at ExtLimitPbx instead of ExtLimitUnknown, which
            // matters only if GetInfo leaves it unassigned.
            CsExtLimit extLimit = CsExtLimit.ExtLimitPbx;
            string strSubordinate = string.Empty;
            string strSuperior = string.Empty;
            string strReason = string.Empty;
            bool isOpenService = false;
            args.GetInfo(ref strGrpNum, ref strExten, ref strUserName, ref extLimit, ref strSubordinate, ref strSuperior, ref strReason, ref isOpenService);
            object[] tempArray = { strGrpNum, strExten, strUserName, extLimit, strSubordinate, strSuperior, strReason, isOpenService };
            QuitGroupDelegate quitGroupDelegate = QuitGroup;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, quitGroupDelegate, null, tempArray);
        }

        private void HandleLinkGroup(object sender, EventArgs e)
        {
            LinkGroupEventArgs args = (LinkGroupEventArgs)e;
            string strNouse = string.Empty;
            string strLinkedGroup = string.Empty;
            string strLinkingGroup = string.Empty;
            int iCallNum = 0;

            string strReason = string.Empty;
            bool bSuccess = false;
            // iCallNum is read as an int between the two group numbers and the reason, and is
            // forwarded in that position.
            args.GetInfo(ref strNouse, ref strLinkedGroup, ref strLinkingGroup, ref iCallNum, ref strReason, ref bSuccess);
            object[] tempArray = { strNouse, strLinkedGroup, strLinkingGroup, iCallNum, strReason, bSuccess };
            LinkGroupDelegate linkGroupDelegate = LinkGroup;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, linkGroupDelegate, null, tempArray);
        }

        private void HandleDeleteGroup(object sender, EventArgs e)
        {
            DeleteGroupEventArgs args = (DeleteGroupEventArgs)e;
            string strUser = string.Empty;
            string strGroupId = string.Empty;
            int iGorupState = 1;
            string strReason = string.Empty;
            bool isOpenService = false;

            // This GetInfo takes the group state before the group id, and the array below keeps
            // that order.
            args.GetInfo(ref strUser, ref iGorupState, ref strGroupId, ref strReason, ref isOpenService);
            object[] tempArray = { strUser, iGorupState, strGroupId, strReason, isOpenService };
            DeleteGroupDelegate deleteGroupDelegate = DeleteGroup;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, deleteGroupDelegate, null, tempArray);
        }

        private void HandleSetGroupAlarm(object sender, EventArgs e)
        {
            SetGroupAlarmEventArgs args = (SetGroupAlarmEventArgs)e;
            string strCaller = string.Empty;
            string strCallId = string.Empty;
            string strCallee = string.Empty;
            string strReason = string.Empty;
            bool bSuccess = false;

            args.GetInfo(ref strCaller, ref strCallId, ref strCallee, ref strReason, ref bSuccess);
            object[] tempArray = { strCaller, strCallId, strCallee, strReason, bSuccess };
            SetGroupAlarmDelegate setGroupAlarmDelegate = SetGroupAlarm;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, setGroupAlarmDelegate, null, tempArray);
        }

        private void HandleSetGroupDnd(object sender, EventArgs e)
        {
            SetGroupDndEventArgs args = (SetGroupDndEventArgs) e;
            string strUser = string.Empty;
            CsExtDndStatus dExtDnd = CsExtDndStatus.ExtDndCancel;
            string strSubordinate = string.Empty;
            string strGroupNo = string.Empty;
            string strExten = string.Empty;
            string strReason = string.Empty;
            bool bSuccess = false;
            // Group DND uses the same field layout as HandleSetExtDnd but is read through
            // GetGroupDndInfo and dispatched to SetGroupDnd.
            args.GetGroupDndInfo(ref strUser, ref dExtDnd, ref strSubordinate, ref strGroupNo, ref strExten, ref strReason, ref bSuccess);
            object[] tempArray = { strUser, dExtDnd, strSubordinate, strGroupNo, strExten, strReason, bSuccess };
            SetGroupDndDelegate groupDndDelegate = SetGroupDnd;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, groupDndDelegate, null, tempArray);
            }

        private void HandleChangeRoom(object sender, EventArgs e)
        {
            ChangeRoomEventArgs args = (ChangeRoomEventArgs)e;
            string strGroup = string.Empty;
            string strExten = string.Empty;
            string strCurrentUser = string.Empty;
            string strNewUser = string.Empty;
            bool isOpenService = false;

            // The group, extension and the current and new user are forwarded as a single move.
            // ChangeRoom applies the change on the UI thread.
            args.GetInfo(ref strGroup, ref strExten, ref strCurrentUser, ref strNewUser, ref isOpenService);
            object[] tempArray = { strGroup, strExten, strCurrentUser, strNewUser, isOpenService };
            ChangeRoomDelegate changeRoomDelegate = ChangeRoom;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, changeRoomDelegate, null, tempArray);
        }

        //工作签到回应事件
        private void HandleCheckIn(object sender, EventArgs e)
        {
            CheckInEventArgs args = (CheckInEventArgs)e;
            string strUser = string.Empty;
            string strGroup = string.Empty;
            CsExtLimit extLimit = CsExtLimit.ExtLimitUnknown;
            string strHostExten = string.Empty;
            string strSubExten = string.Empty;
            bool bSuccess = false;
        
            // The check-in reply carries both a host and a sub extension plus a success flag.
            // CheckIn receives all of them, including failed check-ins.
            args.GetInfo(ref strUser, ref strGroup, ref extLimit, ref strHostExten, ref strSubExten, ref bSuccess);
            object[] tempArray = { strUser, strGroup, extLimit, strHostExten, strSubExten, bSuccess };
            CheckInDelegate checkInDelegate = CheckIn;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, checkInDelegate, null, tempArray);
        }


        /// <summary>
        /// 接受并处理服务器发送过来的外线信息回应包
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleOutRoutes(object sender, EventArgs e)
        {
            QueryOutRoutesEventArgs args = (QueryOutRoutesEventArgs)e;
            string strallout = string.Empty;
            bool isOpenService = false;

            // All outside routes arrive as one string, strallout, which is forwarded as is.
            // Splitting it is left to OutRoutes.
            args.GetInfo(ref strallout, ref isOpenService);
            object[] tempArray = { strallout, isOpenService };
            OutRouteDelegate outRouteDelegate = OutRoutes;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, outRouteDelegate, null, tempArray);
        }

        /// <summary>
        /// 收到人员小结发送消息包时更新人员小结列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleSetSyncMsg(object sender, EventArgs e)
        {
            SyncMsgEventArgs args = (SyncMsgEventArgs) e;
            string strHostExten = string.Empty;
            string strChanNum = string.Empty;
            // iTryTimes starts at -1, so a value GetInfo does not set is distinguishable from a
            // real count of 0.
            int iTryTimes = -1;
            string strAddress = string.Empty;
            string strMessage = string.Empty;
            bool isOpenService = false;
            args.GetInfo(ref strHostExten, ref strChanNum, ref iTryTimes, ref strAddress, ref strMessage, ref isOpenService);
            object[] tempArray = { strHostExten, strChanNum, iTryTimes, strAddress, strMessage, isOpenService };
            SetSyncMsgDelegate syncMsgDelegate = SetSyncMsg;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, syncMsgDelegate, null, tempArray);
        }
        #endregion

        #region 文件私有方法
        private void LoginSuccess()
        {
            //登录成功
            _mIsLoginSuccess = true;
        }

        private void LoginFail()
        {
            // The shared CommonMgr login-return flag lets only the first failure report run. Later
            // calls return at once until something clears that flag.
            if (RENRAREN.Utilities.CommonMgr.GetInstance().GetLoginReturn()) 
                return;

            RENRAREN.Utilities.CommonMgr.GetInstance().SetLoginReturn(true);	
            // The warning is shown before the socket is dropped, and it may close the window when
            // no attempts remain.
            ShowLoginFailInfo(StrLoginFail);
            _mIsLoginSuccess = true;
            WrapBridgeService.BsDisConnectSocket();
        }

        private void ShowLoginFailInfo(string errInfo)
        {
            string strInfo;

            // MaxLoginFailTimes is a shared counter of remaining attempts. With 3 left, the
            // message says 3 and the counter then drops to 2. At 0 the user is told to restart the
            // console, and the window closes.
            if (RENRAREN.Utilities.CommonMgr.MaxLoginFailTimes > 0)
            {
                strInfo = errInfo + string.Format("您当前还有{0}次登录机会！", RENRAREN.Utilities.CommonMgr.MaxLoginFailTimes);
                RENRAREN.Utilities.CommonMgr.MaxLoginFailTimes--;
                RENRAREN.Utilities.Utils.ShowWarnMessageBox(strInfo);
            }
            else
            {
                strInfo = errInfo + @"请重新启动话务台！";
                RENRAREN.Utilities.Utils.ShowWarnMessageBox(strInfo);
                Close();
            }
        }

        private void Logout()
        {
            // The night-service and exit timers are stopped before Close, so neither can tick into
            // a window that is shutting down. Application Shutdown then ends the process's message
            // loop.
            _nightServiceTimer.Stop();
            _exitTimer.Stop();
            Close();
            System.Windows.Application.Current.Shutdown();
        }

        private void BindPhoneNum(string nouse, string strUser, string strPhoneNum, string strRights,
                                string serverType, string serverVersion, string strErrMsg, bool bSuccess)
        {
            // A failed bind is only logged with the server's error text. The window stays hidden
            // and no state changes.
            if (!bSuccess)
            {
                Logger.Warn(string.Format(ReasonInfo, "登录失败！", strErrMsg));
                return;
            }
            try
            {
                // Every step of the successful bind runs inside one try block, so an exception at
                // any point is logged and the remaining steps are skipped.
                Show();
                _mIsLoginSuccess = true;
                // The phone and user are stored in three places: CommonMgr for the session,
                // RegMgr, and the window's own fields used by heartbeat and reconnect.
                RENRAREN.Utilities.CommonMgr.GetInstance().SetBindPhone(strPhoneNum);
                RENRAREN.Utilities.CommonMgr.GetInstance().SetUserName(strUser);
                _bindPhone = strPhoneNum;
                _loginUser = strUser;
                RENRAREN.Utilities.RegMgr.GetInstance().SetPhone(strPhoneNum);
                RENRAREN.Utilities.RegMgr.GetInstance().SetUser(strUser);
                ParseUserRights(strRights);
                RENRAREN.Utilities.CommonMgr.GetInstance().SaveLoginTime(string.Format("{0:yyyy年MM月dd日 HH:mm:ss}", DateTime.Now));
                UpdateStatusBar();
                UpdateUiGrade();
                _mBDisconnect = false;
                UpdateLog(_loginUser + StrLoginSuccess);
                // HandleInitTimer is added as a new Tick handler on each successful bind. The
                // timer fires after 90 seconds.
                _initTimer.Tick += HandleInitTimer;
                _initTimer.Interval = TimeSpan.FromSeconds(90);
                _initTimer.Start();
                EnablePallet();
                PalletAddClick();
                ImgStatusBall.Source = _biBlue;
                LblHeartBeat.Content = StrConnectionProper;
                // The extension query is sent before the background worker starts.
                // BackgroundWorker.RunWorkerAsync throws if the worker is still busy, and that
                // exception lands in the catch below.
                WrapBridgeService.BsQueryAllExtens();
                _bgWorker.RunWorkerAsync();
                // _mIsReconnect is set by ConnectPbxSocket. After a reconnect, the existing init
                // window only gets new text instead of being shown again.
                if (_mIsReconnect)
                {
                    InitWinMgr.GetInstance().SetDisplayContent(StrFetchExtenInfo);
                }
                else
                {
                    InitWinMgr.GetInstance().ShowInitWin(StrIntitialize, StrFetchExtenInfo);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void HeartBeat(string nouse, bool bSuccess)
        {
            try
            {
                // A successful heartbeat clears the waiting flag and restarts the timeout.
                if (bSuccess)
                {
                    SetWaitHeart(false);
                    ResetTimeout();
                }
                else
                {
                    // _mBDisconnect makes the disconnect handling run once per outage: the red
                    // status, the disabled buttons, menus and pallet, the stopped talk timer and
                    // the warning. Repeated failed heartbeats do nothing more until the flag is
                    // cleared, which BindPhoneNum does.
                    if (!_mBDisconnect)
                    {
                        ImgStatusBall.Source = _biRed;
                        LblHeartBeat.Content = StrConnectionCorrupt;
                        MenuReconnect.Header = StrMenuReconnect;
									
                        _mBDisconnect = true;
                        SetAllButtonAvailable(false);
                        SetAllMenusAvailable(false);
                        SetPalletAvailable(false);
                        // The newsletter list is hidden only when _currentVersion is positive.
                        if (_currentVersion > 0)
                        {
                            NewsLetterListDlg.GetInstance().Visibility = Visibility.Hidden;
                        }
                        _mExtMgr.SetExtenIconAvailable(false);
                        _talkTimer.Stop();
                        RENRAREN.Utilities.Utils.ShowWarnMessageBox(_bindPhone + StrReLogin);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void ConnectPbxSocket(string nouse, bool bSuccess)
        {
            // A failed socket connection is ignored here. The reconnect timer is stopped only on
            // success.
            if (bSuccess)
            {
                MenuReconnect.Header = StrMenuReconnect;
                // Setting _mIsReconnect makes the next BindPhoneNum update the init window rather
                // than open it, and the send counter is reset for the new connection.
                _mIsReconnect = true;
                SetWaitHeart(false);
                _mSendSocketTimes = 0;
                _reConnectTimer.Stop();
                Logger.Warn(StrReconnectPbxSuccess);
                UpdateLog(StrReconnectPbxSuccess);
                // Rebinding uses the stored login user, the password kept in CommonMgr and the
                // bound phone. The server's bind reply then goes through BindPhoneNum again.
                WrapBridgeService.BsReBindPhone(_loginUser, RENRAREN.Utilities.CommonMgr.GetInstance().GetPassword(), _bindPhone);
            }
        }
        #endregion
    }
}
