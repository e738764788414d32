/*
 * Handles replies and broadcasts from the bridge service and copies them into the window's
 * extension manager, group list, operator list, queue state and log panes. Most handlers return
 * early while _mExtMgr is null. On a failed operation they write a failure line with UpdateFailLog
 * and a Logger.Warn that carries strErrMsg; on success they update _mExtMgr and write a success
 * line with UpdateLog. Group changes rebuild _mainGroupSource with the all-groups entry first and
 * raise CommonMgr's group-update flag, and membership changes refresh the list view only when the
 * current display range could show an affected extension. During start-up QueryGroupInfo gathers
 * group replies until all have arrived and then asks for each group's extensions. ExtStatusChange
 * resets the operator's call controls and writes call records to a local Access database when the
 * bound phone goes idle.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using WinForms = System.Windows.Forms;

using RENRAREN.Utilities;
using RENRAREN.Modules.Common;

namespace RENRAREN
{
    public partial class MainWindow : Window
    {

        #region bridge events

        /// <summary>
        /// Called once per group reply during start-up. _mQueryGroupInfoIndex counts the replies,
        /// and when it equals iTotalCount every group is known, so the per-group extension queries
        /// start. Replies are ignored once _mBFinishInit is set or while _mExtMgr is null. The
        /// first parameter, here and in every handler below, is not read.
        /// </summary>
        private void QueryGroupInfo(string nouse,string strGroup, CsExtLimit eLimit, CsExtDndStatus eDnd, string strStart, string strEnd, int iAllowOut, int iAllowMemberCall, int iTotalCount)
        {
            try
            {
                if (_mBFinishInit || null == _mExtMgr)
                {
                    return;
                }
                // The init timer is paused while this reply is handled and started again after the
                // group has been stored.
                _initTimer.Stop();
                // With iTotalCount 3, the third reply triggers the extension queries. If the count
                // never equals iTotalCount exactly, the queries and the group list fill are never
                // reached from here.
                ++_mQueryGroupInfoIndex;
                _mExtMgr.InsertGroup(strGroup, eDnd, eLimit, strStart, strEnd, iAllowOut, iAllowMemberCall);
                if (_mQueryGroupInfoIndex == iTotalCount)
                {
                    // Group entries come from MgrHelp's list. Only the text before the first '*'
                    // is sent to the bridge, so "Sales*x" queries "Sales", while the full entry is
                    // what goes into _mainGroupSource below.
                    List<string> groups = RENRAREN.Utilities.MgrHelp.GetInstance().GetAllGroups();
                    foreach (string group in groups)
                    {
                        string[] group_split = group.Split(new char[] { '*' });
                        WrapBridgeService.BsQueryGroupExten(group_split[0]);
                        InitWinMgr.GetInstance().SetDisplayContent("正在获取分组的分机");
                        // A 10 ms pause separates the per-group requests and blocks this thread
                        // for 10 ms per group.
                        System.Threading.Thread.Sleep(10);
                    }
                    // The all-groups entry is added first in every rebuild in this file, so index
                    // 0 stands for all groups; DeleteGroup depends on this when it resets the
                    // selection.
                    _mainGroupSource.Add("全部分组");
                    foreach (string strListViewGroup in groups)
                    {
                        _mainGroupSource.Add(strListViewGroup);
                    }
                }
                _initTimer.Start();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Replaces the operator list with the comma-separated names from the reply. A failed reply
        /// returns before Clear, so the previous list is kept.
        /// </summary>
        private void GetOperators(string nouse, string strOperators, string strErrMsg, bool bSuccess)
        {
            try
            {
                if (!bSuccess)
                {
                    return;
                }
                _operatorSource.Clear();
                string[] operators = strOperators.Split(new char[] { ',' });
                foreach (string oper in operators)
                {
                    // Empty entries, such as the one a trailing comma produces, are skipped, and
                    // so is the logged-in user, so the list offers only other operators.
                    if (0 == oper.Length || oper == _loginUser)
                    {
                        continue;
                    }
                    _operatorSource.Add(oper);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Keeps only the first queue of a comma-separated list, so "q1,q2" sets _queueName to
        /// "q1". strBindQueue is not read.
        /// </summary>
        private void QueryQueues(string nouse,string strBindQueue, string strQueues, string strErrMsg, bool bSuccess)
        {
            try
            {
                if (bSuccess)
                {
                    // An empty or whitespace-only queue list leaves _queueName at its earlier
                    // value.
                    if (0 == strQueues.Trim().Length)
                    {
                        return;
                    }
                    string[] queueMembers = strQueues.Split(new char[] { ',' });
                    _queueName = queueMembers[0];
                }
                else
                {
                    // A failed query is only logged, and _queueName stays unchanged.
                    Logger.Warn(StrGetQueueFail);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Voice-message counts are applied only to extensions that MgrHelp knows. Both guards sit
        /// outside the try, so an exception from IsExtExisted is not caught here.
        /// </summary>
        private void MessageUpdate(string nouse,string strPhone, int iNewMessage, int iOldMessage)
        {
            if (null == _mExtMgr)
            {
                return;
            }
            if (!MgrHelp.GetInstance().IsExtExisted(strPhone))
            {
                return;
            }
            try
            {

                _mExtMgr.UpdateVoiceMessage(strPhone, iNewMessage, iOldMessage);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void AlarmUpdate(string nouse,string strPhone, string strAlarm)
        {
            try
            {
                // Unlike MessageUpdate, this makes no existence check before the phone goes to
                // UpdateExtAlarmClock.
                if (null == _mExtMgr)
                {
                    return;
                }
                _mExtMgr.UpdateExtAlarmClock(strPhone, strAlarm);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 闹钟业务广播
        /// </summary>
        private void AlarmReport(string nouse, string strPhone, string strAlarm, string strResult)
        {
            try
            {
                // The alarm result broadcast is used only to close the call-in info panel; the
                // phone, alarm and result values are not read.
                CloseCallInInfoAfterHangup();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Only logs that a call record arrived from the caller. It counts as free when
        /// strCall_type is exactly "free" and as billed for any other value, and none of the other
        /// fields are stored here.
        /// </summary>
        private void SaveCdr(string nouse,string strCaller, string strCallee, string strStart, string strAnswer, string strEnd, string strDur, string strDisposition, string strCall_type)
        {
            try
            {
                if ("free" == strCall_type)
                {
                    UpdateLog("收到" + strCaller + "一条免费话单");
                }
                else
                {
                    UpdateLog("收到" + strCaller + "一条计费话单");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Central call-state handler. The checks below do not exclude each other, so one event can
        /// touch the bound phone, the transfer number, the call-out number and the hold and switch
        /// queues. SetPhoneRingTime runs last for every event that gets past the null check without
        /// an exception.
        /// </summary>
        private void ExtStatusChange(string nouse,string strExtNum, string strChannelId, CsExtStatus eStatus, string strPeer, string strPeerId)
        {
            try
            {
                if (null == _mExtMgr)
                {
                    return;
                }
                // Status and icon updates apply only after initialisation has finished, but
                // earlier events still run the call-control logic below.
                if (_mBFinishInit)
                {
                    _mExtMgr.SetExtCallStatus(strExtNum, eStatus);
                    _mExtMgr.SetExtIconCallStatus(strExtNum, eStatus, strPeer);
                }
                if (strExtNum == _bindPhone)
                {
                    // Available or offline on the operator's bound phone means the call has ended.
                    // Hold, force-insert, force-break, pickup and spy state are cleared and the
                    // buttons get their default labels back before the call record is written.
                    if (CsExtStatus.ExtAvailable == eStatus || CsExtStatus.ExtOffline == eStatus)
                    {
                        BackToTransfer();
                        _mExtMgr.SetHoldStatus(false);
                        BtnHold.Content = StrHold;
                        BtnForceinsert.Content = "强插";
                        BtnForcebreak.Content = "强拆";
                        BtnExtenSpy.Content = "监听";
                        CommonMgr.GetInstance().SetTalkStatus(CsExtTalkStatus.ExtOutline);
                        CommonMgr.GetInstance().SetForceBreakNum(string.Empty);
                        CommonMgr.GetInstance().SetForceInsertNum(string.Empty);
                        CommonMgr.GetInstance().SetExtenSpyNum(string.Empty);
                        OperationDefect.GetInstance().SetForceInsertStatus(false);
                        OperationDefect.GetInstance().SetForceBreakStatus(false);
                        OperationDefect.GetInstance().SetPickUpStatus(false);
                        OperationDefect.GetInstance().SetExtenSpyStatus(false);
                        ExpandInfo.GetInstance().SetId(string.Empty);

                        // switch.mdb is opened from the application's base directory through the
                        // Jet 4.0 OLE DB provider. A database error is logged in the inner catch
                        // and does not stop the UI reset that follows.
                        string dbPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                        string strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dbPath + "switch.mdb";
                        OleDbConnection conn = new OleDbConnection(strConn);
                        try
                        {
                            conn.Open();

                            // "无" is the label's idle text, so nothing is written when no call was
                            // shown.
                            if (LblCurrentCallInfo.Content.ToString() != "无")
                            {
                                string ssss = LblCurrentCallInfo.Content.ToString();
                                // The duration is the 8 characters that start two places after the
                                // first ')'. In "ABC(8001) 00:01:23" the ')' is at index 8, which
                                // gives "00:01:23". A label too short for this makes Substring
                                // throw, the error is logged by the inner catch, and the remaining
                                // updates in this block are skipped.
                                string usetime = ssss.Substring(ssss.IndexOf(')') + 2, 8);
                                // The first three characters give the call kind. A match with
                                // StrNewCall is recorded as not connected with zero duration, and
                                // anything else as connected with the parsed duration.
                                string sss = ssss.Substring(0, 3);
                                if (sss == StrNewCall)
                                {
                                    // The newest laidian row by talkTime is taken as the call that
                                    // just ended. The update then matches on that timestamp, so
                                    // every row sharing it is changed.
                                    string sql1 = "select top 1 talkTime from laidian order by talkTime desc ";
                                    OleDbCommand cmd1 = new OleDbCommand(sql1, conn);
                                    object talkTimeValue = cmd1.ExecuteScalar();
                                    // ExecuteScalar returns null when laidian has no rows, and
                                    // then no update is made.
                                    string talkTime = null != talkTimeValue ? talkTimeValue.ToString() : null;
                                    if (talkTime != null)
                                    {
                                        string sql7 = "update  laidian set usetime = '00:00:00',lai='未接通'  where talkTime=? ";
                                        OleDbCommand cmd7 = new OleDbCommand(sql7, conn);
                                        // The parameter is bound as an OLE DB date from the value
                                        // that was read, not from its string form, so the match
                                        // does not depend on date formatting.
                                        cmd7.Parameters.Add("@talkTime", OleDbType.Date).Value = talkTimeValue;
                                        cmd7.ExecuteNonQuery();
                                    }
                                }
                                else
                                {
                                    string sql2 = "select top 1 talkTime from laidian order by talkTime desc ";
                                    OleDbCommand cmd2 = new OleDbCommand(sql2, conn);
                                    object talkTimeValue = cmd2.ExecuteScalar();
                                    string talkTime = null != talkTimeValue ? talkTimeValue.ToString() : null;
                                    if (talkTime != null)
                                    {
                                        // Jet OLE DB parameters are positional, so the Add calls
                                        // must follow the order of the ? marks: usetime first,
                                        // then talkTime.
                                        string sql3 = "update  laidian set usetime = ?,lai='接通'  where talkTime=? ";
                                        OleDbCommand cmd3 = new OleDbCommand(sql3, conn);
                                        cmd3.Parameters.AddWithValue("@usetime", usetime);
                                        cmd3.Parameters.Add("@talkTime", OleDbType.Date).Value = talkTimeValue;
                                        cmd3.ExecuteNonQuery();
                                    }
                                }
                                // Runs for every shown call, new or answered, and sets xianbohaoma
                                // to 'false' on the row whose bz is '6001'.
                                string sql = "update xianyong set xianbohaoma='false' where bz = '6001'";
                                OleDbCommand cmd = new OleDbCommand(sql, conn);
                                cmd.ExecuteNonQuery();
                            }
                        }
                        catch (Exception dbEx)
                        {
                            Logger.Error(dbEx);
                        }
                        finally
                        {
                            // Closing in finally releases the connection even when a query or the
                            // label parsing throws.
                            conn.Close();
                        }
                        // The UI returns to idle whether or not the database work succeeded: talk
                        // info is cleared, the label is reset to "无" in blue and the talk timer
                        // stops.
                        RENRAREN.Utilities.ExpandInfo.GetInstance().ClearStrTalkInfo();
                        LblCurrentCallInfo.Content = "无";
                        LblCurrentCallInfo.Foreground = System.Windows.Media.Brushes.Blue;
                        _talkTimer.Stop();
                        // Only the first entry of _mSwitchList is removed from the queue view.
                        if (_mSwitchList.Count > 0)
                        {
                            _mQueueSource.RemoveFromQueue(_mSwitchList[0]);
                        }
                        CloseCallInInfoAfterHangup();
                        BackToCallOutDefaultStatus();
                    }
                    else if ((CsExtStatus.ExtRing == eStatus
                        || CsExtStatus.ExtRingback == eStatus
                        || CsExtStatus.ExtTalking == eStatus
                        || CsExtStatus.ExtBusy == eStatus)&&RENRAREN.Utilities.ExpandInfo.GetInstance().GetStrTalkType().Length>0)
                    {
                        // The talk timer starts on ring, ringback, talking or busy only when
                        // ExpandInfo already holds a talk type, so a status change without a known
                        // call type does not start timing.
                        _talkTimer.Start();
                    }
                }
                else
                {
                    // When another extension goes idle, the call-in panel is closed only if the
                    // bound phone is idle too, so it stays open while the operator is still on a
                    // call.
                    CsExtStatus eBindStatus = _mExtMgr.GetExtStatus(_bindPhone);
                    if (CsExtStatus.ExtAvailable == eStatus || CsExtStatus.ExtOffline == eStatus)
                    {
                        if (CsExtStatus.ExtOffline == eBindStatus || CsExtStatus.ExtAvailable == eBindStatus)
                        {
                            CloseCallInInfoAfterHangup();
                        }
                    }
                }
                // When the transfer target hangs up or goes offline, the transfer controls go back
                // to their default.
                if (strExtNum == CommonMgr.GetInstance().GetTransferNum())
                {
                    if (CsExtStatus.ExtAvailable == eStatus || CsExtStatus.ExtOffline == eStatus)
                    {
                        BackToTransfer();
                    }
                }
                string strCallOutNum = CommonMgr.GetInstance().GetCallOutNum();
                // Matches the call-out number itself or any extension that Validator.IsOutLine
                // accepts for it. Every status except ring and ringback, talking included, resets
                // the call-out controls.
                if (strExtNum == strCallOutNum || Validator.IsOutLine(strExtNum, strCallOutNum))
                {
                    if (CsExtStatus.ExtRing != eStatus && CsExtStatus.ExtRingback != eStatus)
                    {
                        BackToCallOutDefaultStatus();
                    }
                }
                // Any extension that goes idle leaves the hold list, its queue entry and the
                // switch queue. If it was the force-break target in mode "1", talk status returns
                // to ExtOutline.
                if (CsExtStatus.ExtOffline == eStatus || CsExtStatus.ExtAvailable == eStatus)
                {
                    if (true == _mHoldList.Contains(strExtNum))
                    {
                        _mQueueSource.RemoveFromQueue(strExtNum);
                        _mHoldList.Remove(strExtNum);
                    }
                    RemoveFromSwitchQueue(strExtNum);
                    if (strExtNum == CommonMgr.GetInstance().GetForceBreakNum()
                        && CommonMgr.GetInstance().GetForceBreakMode() == "1")
                        CommonMgr.GetInstance().SetTalkStatus(CsExtTalkStatus.ExtOutline);
                }
                // Runs after all the state changes above, whatever the status.
                SetPhoneRingTime(strExtNum, eStatus);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Renames the extension on success. Extensions unknown to MgrHelp are dropped before any
        /// log line is written.
        /// </summary>
        private void ExtenName(string nouse,string strExtNum, string strExtName, string strOperator, string strErrMsg, bool bSuccess)
        {
            try
            {
                if (!MgrHelp.GetInstance().IsExtExisted(strExtNum) || null == _mExtMgr)
                {
                    return;
                }
                if (bSuccess)
                {
                    _mExtMgr.UpdateExtenName(strExtNum, strExtName);
                    UpdateLog(string.Format(StrExtenNameInfo, strOperator, strExtNum, "成功"));
                }
                else
                {
                    _strLog = string.Format(StrExtenNameInfo, strOperator, strExtNum, "失败");
                    UpdateFailLog(_strLog);
                    Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// An empty strAlarm means cancel, which selects the cancel text for both the failure and
        /// the success log.
        /// </summary>
        private void SetExtAlarm(string nouse,string strExt, string strAlarm, string strOperator, string strErrMsg, bool bSuccess)
        {
            try
            {
                if (null == _mExtMgr)
                {
                    return;
                }
                if (!bSuccess)
                {
                    // The failure log quotes strExt exactly as received, even when it lists
                    // several extensions.
                    _strLog = string.Format((0 != strAlarm.Length) ? StrSetExtAlarmInfo :  StrCancelExtAlarmInfo, strOperator, strExt, "失败");
                    UpdateFailLog(_strLog);
                    Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                    return;
                }
                List<string> listExtens;
                // strExt may hold several comma-separated extensions. Unknown ones are skipped,
                // and the success line still quotes the whole list.
                Parser.ParseExtsWithComma(strExt, out listExtens);
                foreach (string exten in listExtens)
                {
                    if (!MgrHelp.GetInstance().IsExtExisted(exten))
                    {
                        continue;
                    }
                    _mExtMgr.UpdateExtAlarmClock(exten, strAlarm);
                }
                _strLog = string.Format((0 != strAlarm.Length) ? StrSetExtAlarmInfo : StrCancelExtAlarmInfo, strOperator, strExt, "成功");
                UpdateLog(_strLog);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Uses the same comma-list handling as SetExtAlarm. The limit is turned into display text
        /// once, so both outcomes show it in the log.
        /// </summary>
        private void SetExtLimit(string nouse,string strExt, CsExtLimit eLimit, string strOperator
            , string strErrMsg, bool bSuccess)
        {
            try
            {
                if (null == _mExtMgr)
                {
                    return;
                }
                string strLimit = Utils.GetLimitationStr(eLimit);
                if (bSuccess)
                {
                    List<string> listExtens;
                    Parser.ParseExtsWithComma(strExt, out listExtens);
                    foreach (string exten in listExtens)
                    {
                        if (!MgrHelp.GetInstance().IsExtExisted(exten))
                        {
                            continue;
                        }
                        _mExtMgr.UpdateExtLimit(exten, eLimit);
                    }
                    UpdateLog(string.Format(StrSetExtenLimitInfo, strOperator, strExt, strLimit, "成功"));
                }
                else
                {
                    _strLog = string.Format(StrSetExtenLimitInfo, strOperator, strExt, strLimit, "失败");
                    UpdateFailLog(_strLog);
                    Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void SetExtDnd(string nouse,string strExt, CsExtDndStatus eDnd, string strStart, string strEnd, string strOperator, string strErrMsg, bool bSuccess)
        {
            try
            {
                if (null == _mExtMgr)
                {
                    return;
                }
                if (!bSuccess)
                {
                    // The log text chooses set or cancel by whether eDnd is ExtDndSet.
                    _strLog = string.Format((CsExtDndStatus.ExtDndSet == eDnd) ? StrSetExtDndInfo : StrCancelExtDndInfo
                        , strOperator, strExt, "失败");
                    UpdateFailLog(_strLog);
                    Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                    return;
                }

                // Empty start or end times are replaced by "1970-01-01 00:00:00" before they go to
                // UpdateExtDnd.
                strStart = (0 != strStart.Length) ? strStart : "1970-01-01 00:00:00";
                strEnd = (0 != strEnd.Length) ? strEnd : "1970-01-01 00:00:00";
                List<string> listExtens;
                Parser.ParseExtsWithComma(strExt, out listExtens);
                foreach (string exten in listExtens)
                {
                    if (!MgrHelp.GetInstance().IsExtExisted(exten))
                    {
                        return;
                    }
                    _mExtMgr.UpdateExtDnd(exten, eDnd, strStart, strEnd);
                }
                UpdateLog(string.Format((CsExtDndStatus.ExtDndSet == eDnd) ? StrSetExtDndInfo : StrCancelExtDndInfo, strOperator, strExt, "成功"));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void ExtenClean(string nouse,string strExtNum, string strOperator, string strErrMsg, bool bSuccess)
        {
            try
            {
                // Unknown extensions are dropped before the result is looked at, so neither
                // outcome is logged for them.
                if (!MgrHelp.GetInstance().IsExtExisted(strExtNum) || null == _mExtMgr)
                {
                    return;
                }
                if (!bSuccess)
                {
                    _strLog = string.Format(StrExtenCleanInfo, strOperator, strExtNum, "失败");
                    UpdateFailLog(_strLog);
                    Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                    return;
                }
                // The refresh decision is made before ClearExtProp runs, so the comparison uses
                // the group the extension had before clearing.
                bool bEltGroupChange = _mExtMgr.GetExtInfo(strExtNum).GroupName == CmbDisplayRange.Text;
                _mExtMgr.ClearExtProp(strExtNum);
                if (bEltGroupChange)
                {
                    DisplayRangeChanged(CmbDisplayRange.Text);
                    GroupUpdateListViewData();
                }
                UpdateLog(string.Format(StrExtenCleanInfo, strOperator, strExtNum, "成功"));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Validation and the failure log run outside the try. An empty group name is ignored
        /// without any log.
        /// </summary>
        private void CreateGroup(string nouse,string strGroup, CsExtLimit eLimit, CsExtDndStatus eDnd
            , int iAllowOut, int iAllowMemberCall, string strOperator, string strErrMsg, bool bSuccess)
        {
            if (null == _mExtMgr || string.IsNullOrEmpty(strGroup))
            {
                return;
            }
            if (!bSuccess)
            {
                _strLog = string.Format(StrCreateGroupInfo, strOperator, strGroup, "失败");
                UpdateFailLog(_strLog);
                Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                return;
            }

            try
            {
                // Success is logged before the manager is updated, so the line appears even if
                // later steps throw.
                UpdateLog(string.Format(StrCreateGroupInfo, strOperator, strGroup, "成功"));
                _mExtMgr.InsertGroup(strGroup, eDnd, eLimit, string.Empty, string.Empty, iAllowOut, iAllowMemberCall);

                // The current selection is saved so the same group can be selected again after the
                // list is rebuilt.
                string groupRange = (string)CmbDisplayRange.SelectedItem;
                _mainGroupSource.Clear();
                _mainGroupSource.Add("全部分组");
                List<string> listGroupItems = _mExtMgr.GetAllGroups();
                foreach (string item in listGroupItems)
                {
                    _mainGroupSource.Add(item);
                }
                // CmbDisplayRangeSelectionChanged is detached while the old choice is restored, so
                // restoring it does not run that handler, and it is attached again right after.
                CmbDisplayRange.SelectionChanged -= new SelectionChangedEventHandler(CmbDisplayRangeSelectionChanged);
                CmbDisplayRange.SelectedItem = groupRange;
                CmbDisplayRange.SelectionChanged += new SelectionChangedEventHandler(CmbDisplayRangeSelectionChanged);
                CommonMgr.GetInstance().SetIsGroupUpdate(true);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void SetGroupProp(string nouse,string strOldGroup, string strNewGroup, string strKeepLimit, CsExtLimit eLimit,
            CsExtDndStatus eDnd, string strStart, string strEnd, int iAllowOut, int iAllowMemberCall
            , string strOperator, string strErrMsg, bool bSuccess)
        {
            if (null == _mExtMgr)
            {
                return;
            }
            // An empty old group name is logged as a failure, the same way as a failed reply.
            if (string.IsNullOrEmpty(strOldGroup) || !bSuccess)
            {
                _strLog = string.Format(StrSetGroupPropInfo, strOperator, strOldGroup, "失败");
                UpdateFailLog(_strLog);
                Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                return;
            }

            try
            {
                UpdateLog(string.Format(StrSetGroupPropInfo, strOperator, strOldGroup, "成功"));
                // The success line is written before the manager update, as in CreateGroup.
                _mExtMgr.UpdateGroup(strOldGroup, strNewGroup, strKeepLimit, eDnd, eLimit, strStart, strEnd, iAllowOut, iAllowMemberCall);
                //更换过滤分组
                string groupRange = (string)CmbDisplayRange.SelectedItem;
                // If the view was filtered on the group being changed, the new name is selected;
                // otherwise the earlier selection is kept. Unlike CreateGroup, no handler is
                // detached, so SelectionChanged handlers run on this change.
                bool bChangeGroup = groupRange == strOldGroup;
                _mainGroupSource.Clear();
                _mainGroupSource.Add("全部分组");
                List<string> listGroupItems = _mExtMgr.GetAllGroups();
                foreach (string item in listGroupItems)
                {
                    _mainGroupSource.Add(item);
                }
                CmbDisplayRange.SelectedItem = bChangeGroup ? strNewGroup : groupRange;
                CommonMgr.GetInstance().SetIsGroupUpdate(true);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void JoinGroup(string nouse,string strGroup, string strExts, string strErrMsg, CsExtLimit eLimit, string syncLimit,
            string strOperator, bool bSuccess)
        {
            if (null == _mExtMgr)
            {
                return;
            }
            if (!bSuccess)
            {
                _strLog = string.Format(StrJoinGroupInfo, strOperator, strGroup, "失败");
                UpdateFailLog(_strLog);
                Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                return;
            }
            // Empty arguments or a group the manager does not know are logged as a failure with
            // StrEmptyParameters appended, but without a Logger warning.
            if (string.IsNullOrEmpty(strGroup) || string.IsNullOrEmpty(strExts) || !_mExtMgr.IsGroupExisted(strGroup))
            {
                _strLog = string.Format(StrJoinGroupInfo, strOperator, strGroup, "失败");
                UpdateFailLog(_strLog + StrEmptyParameters);
                return;
            }
            try
            {
                bool bEltGroupChange = false;
                string groupRange = CmbDisplayRange.Text;
                List<string> listExtens = new List<string>();
                Parser.ParseExtsWithComma(strExts, out listExtens);
                foreach (string exten in listExtens)
                {
                    ExtInfo extInfo = _mExtMgr.GetExtInfo(exten);
                    // The view needs a refresh if it shows all groups, the extension's old group
                    // or the target group. Moving 8001 from A to B while the view shows C leaves
                    // it unchanged.
                    if ("全部分组" == groupRange || extInfo.GroupName == groupRange || strGroup == groupRange)
                    {
                        bEltGroupChange = true;
                    }
                    // Each extension leaves its current group before it joins the new one.
                    _mExtMgr.RemoveExtFromGroup(exten, extInfo.GroupName);
                    _mExtMgr.InsertExtToGroup(exten, strGroup);
                    // A syncLimit of "0" keeps the extension's current limit; any other value
                    // applies eLimit.
                    if ("0" != syncLimit)
                    {
                        _mExtMgr.UpdateExtLimit(exten, eLimit);
                    }
                }
                if (bEltGroupChange)
                {
                    DisplayRangeChanged(groupRange);
                    GroupUpdateListViewData();
                }
                UpdateLog(string.Format(StrJoinGroupInfo, strOperator, strGroup, "成功"));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Only logs the outcome; strReleavance and total are not read.
        /// </summary>
        private void LinkGroup(string nouse,string strGroup, string strReleavance, string strErrMsg, int total, string strOperator, bool bSuccess)
        {
            try
            {
                if (bSuccess)
                {
                    UpdateLog(string.Format(StrLinkGroupInfo, strOperator, strGroup, "成功"));
                }
                else
                {
                    _strLog = string.Format(StrLinkGroupInfo, strOperator, strGroup, "失败");
                    UpdateFailLog(_strLog);
                    Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void DeleteGroup(string nouse,string strGroup, int iKeepExtenInfo, string strOperator, string strErrMsg, bool bSuccess)
        {
            if (null == _mExtMgr)
            {
                return;
            }
            if (!bSuccess)
            {
                _strLog = string.Format(StrDeleteGroupInfo, strOperator, strGroup, "失败");
                UpdateFailLog(_strLog);
                Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                return;
            }

            try
            {
                List<string> extenList = _mExtMgr.GetExtsInGroup(strGroup);
                // If the manager returns no member list, nothing is deleted and no success is
                // logged.
                if (null == extenList)
                {
                    return;
                }
                // Members are copied into a separate list first, so the loops do not enumerate the
                // manager's list while ClearExtProp or UpdateGroup run on the manager.
                List<string> tmpExten = new List<string>();
                foreach (string exten in extenList)
                {
                    tmpExten.Add(exten);
                }
                // An iKeepExtenInfo of 1 clears each member's properties; any other value moves
                // the members into "Default".
                if (1 == iKeepExtenInfo)
                {
                    foreach (string exten in tmpExten)
                    {
                        _mExtMgr.ClearExtProp(exten);
                    }
                }
                else
                {
                    foreach (string exten in tmpExten)
                    {
                        _mExtMgr.UpdateGroup(exten, "Default");
                    }
                }
                // The group is deleted only after all of its members have been handled.
                _mExtMgr.DeleteGroup(strGroup);
                if (CmbDisplayRange.Text == strGroup)
                {
                    // Index 0 holds the all-groups entry, so a view filtered on the deleted group
                    // falls back to all groups.
                    CmbDisplayRange.SelectedIndex = 0;
                }
                _mainGroupSource.Remove(strGroup);
                UpdateLog(string.Format(StrDeleteGroupInfo, strOperator, strGroup, "成功"));
                CommonMgr.GetInstance().SetIsGroupUpdate(true);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Moves each listed extension from its current group into strJoinGroup. strQuitGroup is
        /// used only in the log line and in the refresh check.
        /// </summary>
        private void QuitGroup(string nouse,string strExt, string strQuitGroup, string strJoinGroup, CsExtLimit eJoinLimit, string syncLimit,
            string strOperator, string strErrMsg, bool bSuccess)
        {
            if (null == _mExtMgr)
            {
                return;
            }
            if (!bSuccess)
            {
                _strLog = string.Format(StrQuitGroupInfo, strOperator, strQuitGroup, "失败");
                UpdateFailLog(_strLog);
                Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                return;
            }

            try
            {
                List<string> listExtens = new List<string>();
                Parser.ParseExtsWithComma(strExt, out listExtens);
                foreach (string exten in listExtens)
                {
                    ExtInfo extInfo = _mExtMgr.GetExtInfo(exten);
                    _mExtMgr.RemoveExtFromGroup(exten, extInfo.GroupName);
                    _mExtMgr.InsertExtToGroup(exten, strJoinGroup);
                    // As in JoinGroup, a syncLimit of "0" leaves the limit as it is.
                    if ("0" != syncLimit)
                    {
                        _mExtMgr.UpdateExtLimit(exten, eJoinLimit);
                    }
                }

                string groupRange = CmbDisplayRange.Text;
                // The view is refreshed when it shows all groups, the group being left, or
                // "Default".
                if (("全部分组" == groupRange || groupRange == strQuitGroup || "Default" == groupRange))
                {
                    DisplayRangeChanged(groupRange);
                    GroupUpdateListViewData();
                }
                UpdateLog(string.Format(StrQuitGroupInfo, strOperator, strQuitGroup, "成功"));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Applies the alarm to every member of the group, and an empty strAlarm cancels it and
        /// selects the cancel log text.
        /// </summary>
        private void SetGroupAlarm(string nouse,string strGroup, string strAlarm, string strOperator, string strErrMsg, bool bSuccess)
        {
            if (null == _mExtMgr)
            {
                return;
            }
            if (!bSuccess)
            {
                _strLog = string.Format((0 != strAlarm.Length) ? StrSetGroupAlarmInfo : StrCancelGroupAlarmInfo, strOperator, strGroup, "失败");
                UpdateFailLog(_strLog);
                Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                return;
            }

            try
            {
                List<string> listExtens = _mExtMgr.GetExtsInGroup(strGroup);
                // A null member list ends the handler without any log line.
                if (null == listExtens)
                {
                    return;
                }
                foreach (string exten in listExtens)
                {
                    _mExtMgr.UpdateExtAlarmClock(exten, strAlarm);
                }
                _strLog = string.Format((0 != strAlarm.Length) ? StrSetGroupAlarmInfo : StrCancelGroupAlarmInfo, strOperator, strGroup, "成功");
                UpdateLog(_strLog);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void SetGroupDnd(string nouse,string strGroup, CsExtDndStatus status, string strStart, string strEnd
            , string strOperator, string strErrMsg, bool bSuccess)
        {
            if (null == _mExtMgr)
            {
                return;
            }
            if (!bSuccess)
            {
                // The log text picks cancel when status is ExtDndNone and set otherwise, the
                // reverse of SetExtDnd's test for ExtDndSet.
                _strLog = string.Format((CsExtDndStatus.ExtDndNone == status) ? StrCancelGroupDndInfo : StrSetGroupDndInfo, strOperator, strGroup, "失败");
                UpdateFailLog(_strLog);
                Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                return;
            }

            try
            {
                List<string> listExtens = _mExtMgr.GetExtsInGroup(strGroup);
                if (null == listExtens)
                {
                    return;
                }
                // Applies the same empty-time replacement as SetExtDnd, once, before the loop.
                strStart = (0 != strStart.Length) ? strStart : "1970-01-01 00:00:00";
                strEnd = (0 != strEnd.Length) ? strEnd : "1970-01-01 00:00:00";
                foreach (string exten in listExtens)
                {
                    _mExtMgr.UpdateExtDnd(exten, status, strStart, strEnd);
                }
                _strLog = string.Format((CsExtDndStatus.ExtDndNone == status) ? StrCancelGroupDndInfo : StrSetGroupDndInfo, strOperator, strGroup, "成功");
                UpdateLog(_strLog);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void ChangeRoom(string nouse,string strExtFromNum, string strExtToNum, string strOperator, string strErrMsg, bool bSuccess)
        {
            if (null == _mExtMgr)
            {
                return;
            }
            // Both extensions must be known before bSuccess is looked at. Otherwise a failure line
            // is written without a Logger warning, whatever the bridge reported.
            if (!MgrHelp.GetInstance().IsExtExisted(strExtFromNum) || !MgrHelp.GetInstance().IsExtExisted(strExtToNum))
            {
                UpdateFailLog(string.Format(StrExtenChangeRoomInfo, strOperator, strExtFromNum, strExtToNum, "失败"));
                return;
            }

            try
            {
                if (bSuccess)
                {
                    // ChangeRoomInfo is called with the source number first and then the target.
                    _mExtMgr.ChangeRoomInfo(strExtFromNum, strExtToNum);
                    UpdateLog(string.Format(StrExtenChangeRoomInfo, strOperator, strExtFromNum, strExtToNum, "成功"));
                }
                else
                {
                    _strLog = string.Format(StrExtenChangeRoomInfo, strOperator, strExtFromNum, strExtToNum, "失败");
                    UpdateFailLog(_strLog);
                    Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void CheckIn(string nouse,string strExtNum, string strExtName, CsExtLimit eLimit, string strOperator, string strErrMsg, bool bSuccess)
        {
            // Unknown extensions are dropped silently, before the result is looked at.
            if (!MgrHelp.GetInstance().IsExtExisted(strExtNum) || null == _mExtMgr)
            {
                return;
            }

            try
            {
                if (bSuccess)
                {
                    // Read before ClearExtProp, as in ExtenClean, so the comparison uses the group
                    // the extension had before check-in.
                    bool bEltGroupChange = _mExtMgr.GetExtInfo(strExtNum).GroupName == CmbDisplayRange.Text;
                    _mExtMgr.ClearExtProp(strExtNum);
                    // A check-in with no limit is given ExtLimitPbx, so this path never stores
                    // ExtLimitNone.
                    if (CsExtLimit.ExtLimitNone == eLimit)
                    {
                        eLimit = CsExtLimit.ExtLimitPbx;
                    }
                    // Name and limit are set after the properties are cleared, so ClearExtProp
                    // does not wipe them.
                    _mExtMgr.UpdateExtenNameAndLimit(strExtNum, strExtName, eLimit);
                    if (bEltGroupChange)
                    {
                        DisplayRangeChanged(CmbDisplayRange.Text);
                        GroupUpdateListViewData();
                    }
                    UpdateLog(string.Format(StrExtenCheckInInfo, strOperator, strExtNum, "成功"));
                }
                else
                {
                    _strLog = string.Format(StrExtenCheckInInfo, strOperator, strExtNum, "失败");
                    UpdateFailLog(_strLog);
                    Logger.Warn(string.Format(ReasonInfo, _strLog, strErrMsg));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion
    }
}
