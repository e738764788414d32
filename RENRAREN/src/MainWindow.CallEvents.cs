/*
 * Reacts to the results of telephony operations for the bound extension held in _bindPhone. These
 * cover night service and night transfer, ringing, talking, ending and dialling calls, holding,
 * transferring and switching calls, leaving and returning to the position, forced insert, forced
 * break, listening and pick-up, and the loading of all extensions. Most handlers take a bSuccess
 * flag and an error message. On failure they write a fail-log entry and a Logger.Warn built with
 * ReasonInfo. On success they update button captions, tray menu items, the queue source and the
 * shared singletons CommonMgr, ExpandInfo, OperationDefect and NightService. Loading is chained:
 * QueryAllExts builds _mExtMgr, QueryGroupExtens fills the groups and then requests extension
 * info, and QueryExtenInfo counts replies until every extension has arrived, then sets
 * _mBFinishInit.
 */
namespace RENRAREN
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Forms;
    using System.Windows.Ink;
	using RENRAREN.Modules.Common;

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Applies the result of setting night service (eUse is ExtUseYes) or cancelling it (any
        /// other eUse) on strExtNum. _nightServiceTimer is stopped before any branch, so it ends
        /// whatever the outcome. On success, the extension manager's night-service flag follows
        /// eUse. When _hasClose is set, a success goes on to CallLogout, and a failure retries
        /// through RestartNightService only if _isSendNightService is also set.
        /// </summary>
        private void SetNightService(string nouse, string strExtNum, RENRAREN.Utilities.CsExtUse eUse, string strErrMsg, bool bSuccess)
        {
            try
            {
                _nightServiceTimer.Stop();
                if (bSuccess)
                {
                    if (eUse == RENRAREN.Utilities.CsExtUse.ExtUseYes)
                    {
                        _mExtMgr.SetNightServiceStatus(true);
                        // Item index 1 of the tray context menu holds the night-service toggle.
                        // After a successful set it offers cancelling, and after a successful
                        // cancel it offers setting again.
                        _cNotifyIcon.ContextMenu.MenuItems[1].Text = StrCancelNightService;
                        _strLog = "设置" + strExtNum + StrNightServiceSuccess;
                    }
                    else
                    {
                        _mExtMgr.SetNightServiceStatus(false);
                        _cNotifyIcon.ContextMenu.MenuItems[1].Text = StrSetNightService;
                        _strLog = "取消" + strExtNum + StrNightServiceSuccess;
                    }

                    UpdateLog(_strLog);

                    if (_hasClose)
                    {
                        CallLogout();
                    }
                }
                else
                {
                    if (eUse == RENRAREN.Utilities.CsExtUse.ExtUseYes)
                    {
                        _strLog = "设置" + strExtNum + StrNightServiceFail;
                    }
                    else
                    {
                        _strLog = "取消" + strExtNum + StrNightServiceFail;
                    }

                    // A failure changes no night-service state. It only produces the fail-log
                    // entry, plus a warning that adds strErrMsg through ReasonInfo.
                    UpdateFailLog(_strLog);

                    RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));

                    if (_hasClose && _isSendNightService)
                    {
                        RestartNightService();
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from a context menu with fewer than two items, is
                // logged here and not passed on to the caller.
                RENRAREN.Utilities.Logger.Error(e);
            }
        }

        /// <summary>
        /// Stores the night transfer type and target in the NightService singleton only on success,
        /// so a failed set leaves the previous values in place. Both outcomes are reported with
        /// StrNightTransferInfo, filled with the operator, the target and the 成功 or 失败 word.
        /// </summary>
        private void SetNightTransfer(string nouse, string strExtNum, RENRAREN.Utilities.CsExtNightTransferType eType, string strTransferTo, string strOperator, string strErrMsg, bool bSuccess)
        {
            if (bSuccess)
            {
                RENRAREN.Utilities.NightService.GetInstance().SetNightServiceType(eType);
                RENRAREN.Utilities.NightService.GetInstance().SetNightServiceNum(strTransferTo);
                UpdateLog(string.Format(StrNightTransferInfo, strOperator, strTransferTo, "成功"));
            }
            else
            {
                _strLog = string.Format(StrNightTransferInfo, strOperator, strTransferTo, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
            }
        }

        /// <summary>
        /// Takes the queried night transfer setting into NightService on success. On failure it
        /// resets only the type, to ExtNightTransferUnknown, and leaves the stored number as it
        /// was. Unlike SetNightTransfer, a failed query writes only a warning to the log file, with
        /// no fail-log entry.
        /// </summary>
        private void GetNightTransfer(string nouse, string strExtNum, RENRAREN.Utilities.CsExtNightTransferType eType, string strTransferTo, string strErrMsg, bool bSuccess)
        {
            if (bSuccess)
            {
                RENRAREN.Utilities.NightService.GetInstance().SetNightServiceType(eType);
                RENRAREN.Utilities.NightService.GetInstance().SetNightServiceNum(strTransferTo);
            }
            else
            {
                RENRAREN.Utilities.NightService.GetInstance().SetNightServiceType(RENRAREN.Utilities.CsExtNightTransferType.ExtNightTransferUnknown);
                _strLog = string.Format(StrGetNightTransferInfo, "失败");
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
            }
        }

        /// <summary>
        /// Adds strCaller to the waiting queue when bJoin is true and removes it otherwise. The
        /// entry gets the current long time string and the 接听/Answer action labels. String.Empty is
        /// passed in the position where Transfer and Hold pass the operator's caller id.
        /// </summary>
        private void CallWaitQueue(string nouse, string strCaller, string strCallerId, RENRAREN.Utilities.CsCallStatus status, bool bJoin)
        {
            try
            {
                if (bJoin)
                {
                    // A number that is already queued is not added twice, and in that case the
                    // busy sound is not played again either.
                    if (_mQueueSource.ContainsNum(strCaller))
                    {
                        return;
                    }

                    DateTime time = System.DateTime.Now;
                    string value = time.ToLongTimeString();
                    _mQueueSource.AddToQueue(strCaller, value, "接听", "Answer", string.Empty, strCallerId);
                    PlayBusySound();
                }
                else
                {
                    _mQueueSource.RemoveFromQueue(strCaller);
                }
            }
            catch (Exception e)
            {
                RENRAREN.Utilities.Logger.Error(e);
            }
        }

        private void CallIn(string nouse, string strCaller, string strCallee)
        {
            // 如果当前话机正在工作或回呼的话机是自己 则忽略
            if (strCaller == _bindPhone || RENRAREN.Utilities.ExpandInfo.GetInstance().GetStrTalkType().Length > 0)
            {
                return;
            }

            try
            {
                // The talk status read here is the one left by a successful ForceInsert,
                // ForceBreak or PickUp, so a ring that arrives after those operations is labelled
                // 强插, 强拆 or 代答 instead of StrNewCall. CallTalk compares the talk type against the
                // same strings.
                string value;
                // 强插操作需要特殊处理 因为在此之前还有重新的握手动作
                if (RENRAREN.Utilities.CommonMgr.GetInstance().GetTalkStatus() == RENRAREN.Utilities.CsExtTalkStatus.ExtForceInsert)
                {
                    value = "强插";
                }
                else if (RENRAREN.Utilities.CommonMgr.GetInstance().GetTalkStatus() == RENRAREN.Utilities.CsExtTalkStatus.ExtForceBreak)
                {
                    value = "强拆";
                }
                else if (RENRAREN.Utilities.CommonMgr.GetInstance().GetTalkStatus() == RENRAREN.Utilities.CsExtTalkStatus.ExtPickUp)
                {
                    value = "代答";
                }
                else
                {
                    value = StrNewCall;
                }

                // By default the caller counts as an ordinary call: it is shown via
                // TalkInfoSetting, passed to CallInProcess with gray true and logged as CallIn.
                bool gray = true;
                RENRAREN.Utilities.CsActionType toLog = RENRAREN.Utilities.CsActionType.CallIn;
                // Each comparison trims and lower-cases strCaller first. For example, " IPPBX "
                // becomes "ippbx" and matches, and an empty or all-space caller matches through
                // the length test. Such callers skip TalkInfoSetting, get gray false and are
                // logged as AlarmClock. Note that the untrimmed strCaller is still what gets
                // passed on.
                if (strCaller.Trim().Length == 0 || strCaller.Trim().ToLower() == "IPPBX".ToLower() || strCaller.Trim().ToLower() == "Alarm Clock".ToLower())
                {
                    gray = false;
                    toLog = RENRAREN.Utilities.CsActionType.AlarmClock;
                }
                else
                {
                    TalkInfoSetting(strCaller, value);
                }
                // CallInProcess and UpdateLog run for both kinds of caller. Only the gray flag and
                // the logged action type differ.
                CallInProcess(strCaller, gray);
                UpdateLog(strCaller, toLog);
            }
            catch (Exception e)
            {
                RENRAREN.Utilities.Logger.Error(e);
            }
        }

        /// <summary>
        /// Closes the incoming-call display when a ring addressed to the bound extension stops.
        /// Unlike CallIn, the match is on strCallee, so a cancelled ring for any other extension is
        /// ignored.
        /// </summary>
        private void CanceCallIn(string nouse, string strCaller, string strCallee)
        {
            if (strCallee == _bindPhone)
            {
                try
                {
                    CloseCallInInfoAfterHangup();
                }
                catch (Exception e)
                {
                    RENRAREN.Utilities.Logger.Error(e);
                }
            }
        }

        /// <summary>
        /// Handles two parties becoming connected. Once loading has finished, each party's icon is
        /// pointed at the other. Both numbers are then removed from the switch queue. The rest of
        /// the method works from the talk type in ExpandInfo and from whether the bound extension
        /// is one of the two parties.
        /// </summary>
        private void CallTalk(string nouse, string strCaller, string strCallerId, string strCallee, string strCalleeId)
        {
            try
            {
                if (_mBFinishInit)
                {
                    _mExtMgr.SetExtIconCallPeer(strCaller, strCallee);
                    _mExtMgr.SetExtIconCallPeer(strCallee, strCaller);
                }

                // The ids and peerExt stay empty when the bound extension is not in the call. If
                // the extension is both caller and callee, the second check runs last and its
                // values are kept.
                string myId = string.Empty;
                string peerId = string.Empty;
                string peerExt = string.Empty;
                if (strCaller == _bindPhone)
                {
                    myId = strCallerId;
                    peerId = strCalleeId;
                    peerExt = strCallee;
                }
                if (strCallee == _bindPhone)
                {
                    myId = strCalleeId;
                    peerId = strCallerId;
                    peerExt = strCaller;
                }

                RemoveFromSwitchQueue(strCaller);
                RemoveFromSwitchQueue(strCallee);

                // The type is read once, before any TalkInfoSetting call below, so every later
                // check uses the talk type as it was when this talk event arrived.
                string type = RENRAREN.Utilities.ExpandInfo.GetInstance().GetStrTalkType();

                if (strCaller == _bindPhone || strCallee == _bindPhone)
                {
                    RENRAREN.Utilities.ExpandInfo.GetInstance().SetId(myId);
                    RENRAREN.Utilities.ExpandInfo.GetInstance().SetOutsideId(peerId);
                    // An empty type, or one that is already StrOnTalking, shows the peer as
                    // StrOnTalking and starts _talkTimer, stopping a running timer first. A
                    // ringing (StrNewCall) or dialling (StrDailing) call only has its label
                    // changed, and the timer is not touched here. Other types such as 代答 or 强拆
                    // take neither branch and are handled by the checks after this block.
                    if (type.Length == 0 || type == StrOnTalking)
                    {
                        if (type == StrOnTalking)
                        {
                            _talkTimer.Stop();
                        }

                        string peer = (strCaller == _bindPhone ? strCallee : strCaller);
                        TalkInfoSetting(peer, StrOnTalking);
                        _talkTimer.Start();
                    }
                    else if (type == StrNewCall || type == StrDailing)
                    {
                        string talk = (strCallee == _bindPhone ? strCaller : strCallee);
                        TalkInfoSetting(talk, StrOnTalking);
                    }

                    // For any talk involving the bound extension, the incoming-call display is
                    // closed, the current time goes into _callTransferTimeSpan, and the dial
                    // button is set back to StrCallOut.
                    CloseCallInInfoAfterHangup();
                    _callTransferTimeSpan = System.DateTime.Now;
                    this.BtnDial.Content = StrCallOut;
                }

                // These two checks run whether or not the bound extension is a party. For 代答 the
                // caller is shown. For 强拆 the party opposite the bound extension is shown, which
                // is empty when the extension is not in the call.
                if (type == "代答")
                {
                    TalkInfoSetting(strCaller, type);
                }

                if (type == "强拆")
                {
                    TalkInfoSetting(peerExt, type);
                }
            }
            catch (Exception e)
            {
                RENRAREN.Utilities.Logger.Error(e);
            }
        }

        /// <summary>
        /// Logs the end of a call that involves the bound extension. An empty callee, or a call
        /// between two other extensions, returns at once. strTime is a count of seconds: for
        /// example "125" becomes new TimeSpan(0, 0, 125), which prints as 00:02:05. A non-numeric
        /// value makes Convert.ToInt32 throw, and the catch logs the exception without writing an
        /// entry.
        /// </summary>
        private void CallEnd(string nouse, string strCaller, string strCallee, string strTime)
        {
            if (strCallee.Length == 0 || (strCaller != _bindPhone && strCallee != _bindPhone))
            {
                return;
            }

            try
            {
                string cId = (strCaller == _bindPhone ? strCallee : strCaller);
                int iTime = Convert.ToInt32(strTime);
                strTime = new TimeSpan(0, 0, iTime).ToString();

                // No end entry is written while the extension manager reports a hold status.
                // CancelHold clears that status when the bound extension resumes a call.
                if (!_mExtMgr.GetHoldStatus())
                {
                    UpdateLog(string.Format(StrCallEndInfo, cId, strTime));
                }

            }
            catch (Exception e)
            {
                RENRAREN.Utilities.Logger.Error(e);
            }
        }

        /// <summary>
        /// Reports a voice message result only when MgrHelp knows strCaller as an extension, and
        /// returns silently for other callers. This handler has no error-message argument, so its
        /// warning contains only the formatted text.
        /// </summary>
        private void VoiceMessage(string nouse, string strCaller, string strCallee, string strCallerId, bool bSuccess)
        {
            if (!RENRAREN.Utilities.MgrHelp.GetInstance().IsExtExisted(strCaller))
            {
                return;
            }

            if (bSuccess)
            {
                UpdateLog(string.Format(StrVoiceMessageInfo, strCallee, "成功"));
            }
            else
            {
                _strLog = string.Format(StrVoiceMessageInfo, strCallee, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(_strLog);
            }
        }

        /// <summary>
        /// A failed dial logs a DialOut action with false, warns with StrCallOutInfo and strErrMsg,
        /// and returns with the button unchanged. On success the dial button becomes a cancel
        /// button, and CommonMgr records both the cancel state and the dialled number.
        /// BackToCallOutDefaultStatus undoes these three changes.
        /// </summary>
        private void CallOut(string nouse, string strCaller, string strCallerId, string strCallee, string strCallId, string strErrMsg, bool bSuccess)
        {
            if (!bSuccess)
            {
                UpdateLog(strCallee, RENRAREN.Utilities.CsActionType.DialOut, false);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, string.Format(StrCallOutInfo, strCallee), strErrMsg));
                return;
            }
            this.BtnDial.Content = StrCancelCallOut;
            // 记录取消按钮
            RENRAREN.Utilities.CommonMgr.GetInstance().SetCancelCallOutStatus(true);
            RENRAREN.Utilities.CommonMgr.GetInstance().SetCallOutNum(strCallee);
            TalkInfoSetting(strCallee, StrDailing);
            UpdateLog(strCallee, RENRAREN.Utilities.CsActionType.DialOut, true);
        }

        /// <summary>
        /// A failed cancel leaves the cancel button and CommonMgr state in place, and is written
        /// with UpdateLog rather than UpdateFailLog. A successful cancel clears the ExpandInfo talk
        /// type before restoring the dial button.
        /// </summary>
        private void CancelCallOut(string nouse, string strCaller, string strCallerId, string strErrMsg, bool bSuccess)
        {
            if (!bSuccess)
            {
                UpdateLog(string.Format(StrCancelCallOutInfo, "失败"));
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, string.Format(StrCancelCallOutInfo, "失败"), strErrMsg));
                return;
            }

            RENRAREN.Utilities.ExpandInfo.GetInstance().SetStrTalkType(string.Empty);
            BackToCallOutDefaultStatus();
            UpdateLog(string.Format(StrCancelCallOutInfo, "成功"));
        }

        /// <summary>
        /// Reverses exactly the three changes a successful CallOut makes: the button caption, the
        /// cancel flag and the stored dialled number. It is also used after a cancel, and the two
        /// methods must stay in step.
        /// </summary>
        private void BackToCallOutDefaultStatus()
        {
            this.BtnDial.Content = StrCallOut;
            // 记录取消按钮
            RENRAREN.Utilities.CommonMgr.GetInstance().SetCancelCallOutStatus(false);
            RENRAREN.Utilities.CommonMgr.GetInstance().SetCallOutNum(string.Empty);
        }

        /// <summary>
        /// Applies a leave (bPause true) or return (bPause false) result for the operator's
        /// position. A failure picks the leave or return text according to bPause and changes no
        /// state.
        /// </summary>
        private void PauseService(string nouse, string strPhoneNum, string strErrMsg, bool bSuccess, bool bPause)
        {
            if (!bSuccess)
            {
                _strLog = bPause ? string.Format(StrSetLeaveLocationInfo, "失败") : string.Format(StrSetBackLocationInfo, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
                return;
            }

            try
            {
                // The service status is set to the opposite of the current IsOnDuty value. It is
                // not derived from bPause.
                _mExtMgr.SetServiceStatus(!_mExtMgr.IsOnDuty());
                // BtnService and tray menu item index 2 then offer the reverse action, and
                // _mBLeave records whether the operator is away.
                if (bPause)
                {
                    this.BtnService.Content = StrBackLocation;
                    _cNotifyIcon.ContextMenu.MenuItems[2].Text = StrBackLocation;
                    _mBLeave = true;
                    UpdateLog(string.Format(StrSetLeaveLocationInfo, "成功"));
                }
                else
                {
                    this.BtnService.Content = StrLeaveLocation;
                    _cNotifyIcon.ContextMenu.MenuItems[2].Text = StrLeaveLocation;
                    _mBLeave = false;
                    UpdateLog(string.Format(StrSetBackLocationInfo, "成功"));
                }
            }
            catch (Exception e)
            {
                RENRAREN.Utilities.Logger.Error(e);
            }
        }

        /// <summary>
        /// Handles a transfer result in which strCallee is the target and strHold is the party left
        /// waiting. On success the transfer button becomes a cancel button, the extension manager's
        /// transfer flag is set, the talk type is cleared, and the target number is stored for
        /// CancelTransfer to clear.
        /// </summary>
        private void Transfer(string nouse, string strCaller, string strCallee, string strHold, string strCallerId, string strHoldId, string strErrMsg, string strErrCode, bool bSuccess)
        {
            if (!bSuccess)
            {
                // 重置转接号码
                RENRAREN.Utilities.CommonMgr.GetInstance().SetTransferNum(string.Empty);
                // Error code StrErrCode1000 has its own message, StrErrCode1000Info. Any other
                // code gets the generic failure text.
                _strLog = strErrCode == StrErrCode1000 ? StrErrCode1000Info : string.Format(StrTransferInfo, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
                return;
            }

            try
            {
                // The protect list is replaced rather than appended to, so it holds just the
                // target and the held number of the latest transfer. TransSwitch refills it the
                // same way when it queues a new held party.
                _mTransSwitchProtectList.Clear();
                _mTransSwitchProtectList.Add(strCallee);
                _mTransSwitchProtectList.Add(strHold);

                _strLog = string.Format(StrTransferInfo, "成功");
                UpdateLog(_strLog);

                // 修改btnTrans的文字从转接为取消转接
                this.BtnTrans.Content = StrCancelTransfer;
                _mExtMgr.SetTransferStatus(true);
                RENRAREN.Utilities.ExpandInfo.GetInstance().SetStrTalkType(string.Empty);
                // 记录转接号码
                RENRAREN.Utilities.CommonMgr.GetInstance().SetTransferNum(strCallee);

                RENRAREN.Utilities.ExpandInfo.GetInstance().SetId(strCallerId);
                DateTime time = System.DateTime.Now;
                string value = time.ToLongTimeString();
                // The held party is queued at most once. Both its number and its id must be
                // non-empty, and it must not already be in _mSwitchList, which is filled together
                // with the queue here and in TransSwitch. The action label is 切换/Switch when
                // UserRights.IsAllowTransSwitch is set, and 转接中/Transfering otherwise.
                if (strHold.Length > 0 && strHoldId.Length > 0 && !_mSwitchList.Contains(strHold))
                {
                    string abc = "转接中";
                    string abcen = "Transfering";
                    if (RENRAREN.Utilities.UserRights.IsAllowTransSwitch)
                    {
                        abc = "切换";
                        abcen = "Switch";
                    }
                    _mQueueSource.AddToQueue(strHold, value, abc, abcen, strCallerId, strHoldId);
                    _mSwitchList.Add(strHold);
                }
            }
            catch (Exception e)
            {
                RENRAREN.Utilities.Logger.Error(e);
            }
        }

        /// <summary>
        /// The stored transfer number is cleared before the result is checked, so it is empty after
        /// either outcome, whereas Transfer clears it only on failure. On success, BackToTransfer
        /// restores the transfer button.
        /// </summary>
        private void CancelTransfer(string nouse, string strCaller, string strCallerId, string strErrMsg, bool bSuccess)
        {
            // 重置转接号码
            RENRAREN.Utilities.CommonMgr.GetInstance().SetTransferNum(string.Empty);
            if (!bSuccess)
            {
                _strLog = string.Format(StrCancelTransferInfo, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
                return;
            }
            UpdateLog(string.Format(StrCancelTransferInfo, "成功"));
            BackToTransfer();
        }

        /// <summary>
        /// OperationDefect's force-insert flag is cleared first, whatever the result. Success sets
        /// the caption to 取消强插, stores the target and sets talk status ExtForceInsert, which CallIn
        /// later reads to label a ring 强插. Failure returns the talk status to ExtOutline and clears
        /// the stored number.
        /// </summary>
        private void ForceInsert(string nouse, string strCaller, string strCallerId, string strCallee, string mode, string strErrMsg, bool bSuccess)
        {
            RENRAREN.Utilities.OperationDefect.GetInstance().SetForceInsertStatus(false);
            if (bSuccess)
            {
                UpdateLog(string.Format(StrForceInsertInfo, strCallee, "成功"));
                BtnForceinsert.Content = "取消强插";
                RENRAREN.Utilities.CommonMgr.GetInstance().SetForceInsertNum(strCallee);
                RENRAREN.Utilities.CommonMgr.GetInstance().SetTalkStatus(RENRAREN.Utilities.CsExtTalkStatus.ExtForceInsert);
            }
            else
            {
                _strLog = string.Format(StrForceInsertInfo, strCallee, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
                RENRAREN.Utilities.CommonMgr.GetInstance().SetTalkStatus(RENRAREN.Utilities.CsExtTalkStatus.ExtOutline);
                RENRAREN.Utilities.CommonMgr.GetInstance().SetForceInsertNum(string.Empty);
            }
        }

        /// <summary>
        /// 取消强插
        /// </summary>
        /// <param name="nouse"></param>
        /// <param name="strCaller"></param>
        /// <param name="strCallerId"></param>
        /// <param name="strErrMsg"></param>
        /// <param name="bSuccess"></param>
        private void CancelForceInsert(string nouse, string strCaller, string strCallerId, string strErrMsg, bool bSuccess)
        {
            // As in ForceInsert, the flag is cleared before the result is checked. A failed cancel
            // keeps the stored number, talk status ExtForceInsert and the 取消强插 caption.
            RENRAREN.Utilities.OperationDefect.GetInstance().SetForceInsertStatus(false);
            if (!bSuccess)
            {
                _strLog = string.Format(StrCancelForceInsertInfo, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
                return;
            }

            RENRAREN.Utilities.CommonMgr.GetInstance().SetForceInsertNum(string.Empty);
            RENRAREN.Utilities.CommonMgr.GetInstance().SetTalkStatus(RENRAREN.Utilities.CsExtTalkStatus.ExtOutline);
            BtnForceinsert.Content = "强插";
            UpdateLog(string.Format(StrCancelForceInsertInfo, "成功"));
        }

        /// <summary>
        /// Follows the same pattern as ForceInsert, but for listening. The spy flag is cleared
        /// first. Success sets the 取消监听 caption, the listened number and talk status ExtSpy.
        /// Failure returns the status to ExtOutline and clears the number.
        /// </summary>
        private void ExtenSpy(string nouse, string strCaller, string strCallerId, string strCallee, string strErrMsg, bool bSuccess)
        {
            RENRAREN.Utilities.OperationDefect.GetInstance().SetExtenSpyStatus(false);
            if (bSuccess)
            {
                UpdateLog(string.Format(StrExtenSpyInfo, strCallee, "成功"));
                this.BtnExtenSpy.Content = "取消监听";
                RENRAREN.Utilities.CommonMgr.GetInstance().SetExtenSpyNum(strCallee);
                RENRAREN.Utilities.CommonMgr.GetInstance().SetTalkStatus(RENRAREN.Utilities.CsExtTalkStatus.ExtSpy);
            }
            else
            {
                _strLog = string.Format(StrExtenSpyInfo, strCallee, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
                RENRAREN.Utilities.CommonMgr.GetInstance().SetTalkStatus(RENRAREN.Utilities.CsExtTalkStatus.ExtOutline);
                RENRAREN.Utilities.CommonMgr.GetInstance().SetExtenSpyNum(string.Empty);
            }
        }

        /// <summary>
        /// 取消监听
        /// </summary>
        /// <param name="nouse"></param>
        /// <param name="strCaller"></param>
        /// <param name="strCallerId"></param>
        /// <param name="strErrMsg"></param>
        /// <param name="bSuccess"></param>
        private void CancelExtenSpy(string nouse, string strCaller, string strCallerId, string strErrMsg, bool bSuccess)
        {
            RENRAREN.Utilities.OperationDefect.GetInstance().SetExtenSpyStatus(false);
            // Only a successful cancel resets the number, the status to ExtOutline and the caption
            // to 监听. A failure keeps all three.
            if (!bSuccess)
            {
                _strLog = string.Format(StrCancelExtenSpyInfo, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
                return;
            }

            RENRAREN.Utilities.CommonMgr.GetInstance().SetExtenSpyNum(string.Empty);
            RENRAREN.Utilities.CommonMgr.GetInstance().SetTalkStatus(RENRAREN.Utilities.CsExtTalkStatus.ExtOutline);
            BtnExtenSpy.Content = "监听";
            UpdateLog(string.Format(StrCancelExtenSpyInfo, "成功"));
        }

        /// <summary>
        /// Stores the number and talk status ExtForceBreak on success, whatever the mode. CallIn
        /// reads that status to label a later ring 强拆.
        /// </summary>
        private void ForceBreak(string nouse, string strCaller, string strCallerId, string strCallee, string strErrMsg, bool bSuccess)
        {
            RENRAREN.Utilities.OperationDefect.GetInstance().SetForceBreakStatus(false);
            if (bSuccess)
            {
                UpdateLog(string.Format(StrForceBreakInfo, strCallee, "成功"));
                // When CommonMgr's force-break mode is "1", the button keeps its caption instead
                // of offering 取消强拆.
                if (RENRAREN.Utilities.CommonMgr.GetInstance().GetForceBreakMode() != "1")
                {
                    BtnForcebreak.Content = "取消强拆";
                }
                RENRAREN.Utilities.CommonMgr.GetInstance().SetForceBreakNum(strCallee);
                RENRAREN.Utilities.CommonMgr.GetInstance().SetTalkStatus(RENRAREN.Utilities.CsExtTalkStatus.ExtForceBreak);
            }
            else
            {
                _strLog = string.Format(StrForceBreakInfo, strCallee, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
                RENRAREN.Utilities.CommonMgr.GetInstance().SetTalkStatus(RENRAREN.Utilities.CsExtTalkStatus.ExtOutline);
                RENRAREN.Utilities.CommonMgr.GetInstance().SetForceBreakNum(string.Empty);
            }
        }

        /// <summary>
        /// 取消强拆
        /// </summary>
        /// <param name="nouse"></param>
        /// <param name="strCaller"></param>
        /// <param name="strCallerId"></param>
        /// <param name="strErrMsg"></param>
        /// <param name="bSuccess"></param>
        private void CancelForceBreak(string nouse, string strCaller, string strCallerId, string strErrMsg, bool bSuccess)
        {
            // A failed cancel writes only the fail-log entry, with no warning to the log file, and
            // keeps the ExtForceBreak status and the stored number.
            RENRAREN.Utilities.OperationDefect.GetInstance().SetForceBreakStatus(false);
            if (bSuccess)
            {
                UpdateLog(string.Format(StrCancelForceBreakInfo, "成功"));
                RENRAREN.Utilities.CommonMgr.GetInstance().SetTalkStatus(RENRAREN.Utilities.CsExtTalkStatus.ExtOutline);
                this.BtnForcebreak.Content = "强拆";
                RENRAREN.Utilities.CommonMgr.GetInstance().SetForceBreakNum(string.Empty);
            }
            else
            {
                UpdateFailLog(string.Format(StrCancelForceBreakInfo, "失败"));
            }
        }

        /// <summary>
        /// Success marks ExpandInfo as talking and sets talk status ExtPickUp, which CallIn turns
        /// into the 代答 label. Failure sets the status back to ExtOutline.
        /// </summary>
        private void PickUp(string nouse, string strCaller, string strCallee, string strErrMsg, bool bSuccess)
        {
            if (bSuccess)
            {
                UpdateLog(string.Format(StrPickUpInfo, strCallee, "成功"));
                RENRAREN.Utilities.ExpandInfo.GetInstance().SetIsTalking(true);
                RENRAREN.Utilities.CommonMgr.GetInstance().SetTalkStatus(RENRAREN.Utilities.CsExtTalkStatus.ExtPickUp);
            }
            else
            {
                _strLog = string.Format(StrPickUpInfo, strCallee, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
                RENRAREN.Utilities.CommonMgr.GetInstance().SetTalkStatus(RENRAREN.Utilities.CsExtTalkStatus.ExtOutline);
            }

            // The pick-up flag is cleared after both branches. The force and listen handlers clear
            // their flags before branching.
            RENRAREN.Utilities.OperationDefect.GetInstance().SetPickUpStatus(false);
        }

        /// <summary>
        /// The answer result is logged whatever the caller. Only when the bound extension is the
        /// answering caller are both ids stored in ExpandInfo, the callee shown as StrOnTalking and
        /// the talk timer started.
        /// </summary>
        private void AnswerQueCallIn(string nouse, string strCaller, string strCallerId, string strCallee, string strCalleeId, string strErrMsg, bool bSuccess)
        {
            if (!bSuccess)
            {
                _strLog = string.Format(StrAnswerQueueCallInfo, strCallee, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
                return;
            }
            UpdateLog(string.Format(StrAnswerQueueCallInfo, strCallee, "成功"));
            if (strCaller == _bindPhone)
            {
                RENRAREN.Utilities.ExpandInfo.GetInstance().SetId(strCallerId);
                RENRAREN.Utilities.ExpandInfo.GetInstance().SetOutsideId(strCalleeId);

                TalkInfoSetting(strCallee, StrOnTalking);
                _talkTimer.Start();
            }
        }

        /// <summary>
        /// The callee is removed from OperationDefect's hold list before the result is checked, so
        /// a failure removes it too. On success the held number is queued at most once, guarded by
        /// _mHoldList, with the 取回/Resume action. When the bound extension did the holding,
        /// StrHoldByLocal is appended to the time text.
        /// </summary>
        private void Hold(string nouse, string strCaller, string strCallerId, string strCallee, string strCalleeId, string strErrMsg, bool bSuccess)
        {
            RENRAREN.Utilities.OperationDefect.GetInstance().RemoveFromHoldList(strCallee);
            if (!bSuccess)
            {
                _strLog = string.Format(StrHoldInfo, strCallee, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
                return;
            }

            try
            {
                if (strCaller == _bindPhone)
                {
                    RENRAREN.Utilities.ExpandInfo.GetInstance().SetId(strCallerId);
                    RENRAREN.Utilities.ExpandInfo.GetInstance().SetOutsideId(strCalleeId);
                }

                UpdateLog(string.Format(StrHoldInfo, strCallee, "成功"));
                DateTime time = System.DateTime.Now;
                string value = time.ToLongTimeString();
                bool bIn = _mHoldList.Contains(strCallee);
                if (!bIn)
                {
                    if (_bindPhone == strCaller)
                    {
                        _mQueueSource.AddToQueue(strCallee, value + StrHoldByLocal, "取回", "Resume", strCallerId, strCalleeId);
                    }
                    else
                    {
                        _mQueueSource.AddToQueue(strCallee, value, "取回", "Resume", strCallerId, strCalleeId);
                    }
                    _mHoldList.Add(strCallee);
                }
                // When the bound extension is either party, its talk info is cleared and the
                // current-call label reads 无.
                if (strCallee == _bindPhone || strCaller == _bindPhone)
                {
                    RENRAREN.Utilities.ExpandInfo.GetInstance().ClearStrTalkInfo();
                    LblCurrentCallInfo.Content = "无";
                }
            }
            catch (Exception e)
            {
                RENRAREN.Utilities.Logger.Error(e);
            }
        }

        /// <summary>
        /// Resuming removes the callee from both the queue and _mHoldList, undoing what Hold added.
        /// The extension manager's hold status is cleared only when the bound extension is the
        /// caller.
        /// </summary>
        private void CancelHold(string nouse, string strCaller, string strCallerId, string strCallee, string strCalleeId, string strErrMsg, bool bSuccess)
        {
            if (!bSuccess)
            {
                _strLog = string.Format(StrCancalHoldInfo, strCallee, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
                return;
            }

            if (strCaller == _bindPhone)
            {
                RENRAREN.Utilities.ExpandInfo.GetInstance().SetId(strCallerId);
                RENRAREN.Utilities.ExpandInfo.GetInstance().SetOutsideId(strCalleeId);
                _mExtMgr.SetHoldStatus(false);
            }

            UpdateLog(string.Format(StrCancalHoldInfo, strCallee, "成功"));
            _mQueueSource.RemoveFromQueue(strCallee);
            _mHoldList.Remove(strCallee);

            // The callee is shown as StrOnTalking, and the talk timer started, only when no talk
            // type remains and the bound extension resumed the call.
            if (RENRAREN.Utilities.ExpandInfo.GetInstance().GetStrTalkType().Length == 0 && _mExtMgr != null && strCaller == _bindPhone)
            {
                TalkInfoSetting(strCallee, StrOnTalking);
                _talkTimer.Start();
            }
        }

        /// <summary>
        /// Handles only switches made by the bound extension, and returns before any logging
        /// otherwise. On success the ids point at the new party, and strSwitchTo leaves the switch
        /// queue. strHold is then queued with the same label rule as Transfer, unless it is already
        /// in _mSwitchList.
        /// </summary>
        private void TransSwitch(string nouse, string strCaller, string strCallerId, string strSwitchTo, string strSwitchId, string strHold, string strHoldId, string strErrMsg, bool bSuccess)
        {
            if (strCaller != _bindPhone)
            {
                return;
            }

            if (!bSuccess)
            {
                _strLog = string.Format(StrTransSwitchInfo, strSwitchTo, "失败");
                UpdateFailLog(_strLog);
                RENRAREN.Utilities.Logger.Warn(string.Format(MainWindow.ReasonInfo, _strLog, strErrMsg));
                return;
            }

            try
            {
                UpdateLog(string.Format(StrTransSwitchInfo, strSwitchTo, "成功"));
                RENRAREN.Utilities.ExpandInfo.GetInstance().SetId(strCallerId);
                RENRAREN.Utilities.ExpandInfo.GetInstance().SetOutsideId(strSwitchId);

                DateTime time = System.DateTime.Now;
                string value = time.ToLongTimeString();

                RemoveFromSwitchQueue(strSwitchTo);

                if (!_mSwitchList.Contains(strHold))
                {
                    string abc = "转接中";
                    string abcen = "Transfering";
                    if (RENRAREN.Utilities.UserRights.IsAllowTransSwitch)
                    {
                        abc = "切换";
                        abcen = "Switch";
                    }

                    _mQueueSource.AddToQueue(strHold, value, abc, abcen, strCallerId, strHoldId);
                    _mSwitchList.Add(strHold);
                    // The protect list is reset only when a new held party is queued. If strHold
                    // was already switched, the list from the previous transfer or switch stays.
                    _mTransSwitchProtectList.Clear();
                    _mTransSwitchProtectList.Add(strHold);
                    _mTransSwitchProtectList.Add(strSwitchTo);
                }

            }
            catch (Exception e)
            {
                RENRAREN.Utilities.Logger.Error(e);
            }
        }

        /// <summary>
        /// First loading step, ignored once _mBFinishInit is set. strExts builds the extension
        /// manager, which is registered with MgrHelp before its own Init runs. The lock, hot-key
        /// and address files are loaded next, so GetLockedList reflects the lock file.
        /// </summary>
        private void QueryAllExts(string nouse, string strExts)
        {
            try
            {
                if (_mBFinishInit)
                {
                    return;
                }

                _initTimer.Stop();
                _mExtMgr = new RENRAREN.Utilities.ExtMgr(strExts, _mImageSource);
                RENRAREN.Utilities.MgrHelp.GetInstance().Init(_mExtMgr);
                _mExtMgr.Init(strExts);
                RENRAREN.Utilities.LoadFiles loader = new RENRAREN.Utilities.LoadFiles();
                loader.LoadLockFile();
                loader.LoadHotKeyFile();
                this.LoadAddressInfo();
                List<string> lst = RENRAREN.Utilities.CommonMgr.GetInstance().GetLockedList();

                List<int> icons = new List<int>();
                // Each locked extension is marked 开, and its index is collected before
                // RefreshExtIndex runs. Icons at those indexes are kept off the panel below.
                foreach (string ext in lst)
                {
                    int i = _mExtMgr.GetExtIndex(ext);
                    _mExtMgr.SetExtLock(ext, "开");
                    icons.Add(i);
                }

                List<string> sortList = new List<string>();
                // sortList keeps the unlocked extensions in their original order. For example,
                // "801&802&803" with 802 locked gives [801, 803], which is what RefreshExtIndex
                // receives.
                string[] arr = strExts.Split('&');
                foreach (string ext in arr)
                {
                    if (!lst.Contains(ext))
                    {
                        sortList.Add(ext);
                    }
                }

                _mExtMgr.RefreshExtIndex(sortList);
                WPanelPanelDisplay.Children.Clear();
                // _extenTotalCount is also the number of replies QueryExtenInfo waits for before
                // loading completes.
                _extenTotalCount = _mExtMgr.GetPhoneCount(strExts);

                // Every icon gets the UpdateListViewData handler, locked ones included. Only icons
                // whose index is not in icons are added to the panel, so the count label shows the
                // displayed number, not the total.
                for (int i = 0; i < _extenTotalCount; ++i)
                {
                    _mExtMgr.GetExtIcon(i).UpdateListViewDataEvent += new ExtStatusIcon.UpdateListViewDataHandle(UpdateListViewData);
                    if (!icons.Contains(i))
                    {
                        WPanelPanelDisplay.Children.Add(_mExtMgr.GetExtIcon(i));
                    }

                }
                LblDisplayExtCount.Content = WPanelPanelDisplay.Children.Count;

                this.QuickKey();
                _initTimer.Start();
            }
            catch (Exception e)
            {
                RENRAREN.Utilities.Logger.Error(e);
            }
        }

        /// <summary>
        /// Second loading step, one call per extension. It is ignored after loading, or before
        /// QueryAllExts has built _mExtMgr. Each call stores the extension's details, adds the
        /// number to _fetchExtens without duplicates, and increments _mQueryExtCount, including for
        /// a repeated extension. Until the count matches, _initTimer is restarted after every
        /// reply.
        /// </summary>
        private void QueryExtenInfo(string nouse, string strExt, string strGroup, string strName, string strAlarm, int iLeaveNewMessage, int iLeaveOldMessage, RENRAREN.Utilities.CsExtLimit eLimit, RENRAREN.Utilities.CsExtDndStatus eDnd, string strDndStart, string strDndEnd)
        {
            try
            {
                if (_mBFinishInit || _mExtMgr == null)
                {
                    return;
                }
                _initTimer.Stop();

                if (!_fetchExtens.Contains(strExt))
                {
                    _fetchExtens.Add(strExt);
                }
                _mExtMgr.SetExtInfo(strExt, strName, strGroup, iLeaveNewMessage, iLeaveOldMessage, eLimit, eDnd, strAlarm, strDndStart, strDndEnd);

                _mQueryExtCount++;
                // Loading completes when the count reaches the total, for example on the 30th
                // reply when _extenTotalCount is 30. The init window then closes, the panel is
                // enabled, all icons are refreshed and the list view is bound.
                if (_mQueryExtCount == _extenTotalCount)
                {
                    RENRAREN.Modules.Common.InitWinMgr.GetInstance().CloseInitWin();
                    UpdateLog(string.Empty, RENRAREN.Utilities.CsActionType.LoadComplete);
                    EnablePallet();
                    _mExtMgr.UpdateAllExtIcon();
                    RENRAREN.Utilities.CsExtStatus curExtStatus = _mExtMgr.GetExtStatus(_bindPhone);
                    // If the bound extension is already talking when loading ends but no talk type
                    // is known, the type becomes StrUnknownInfo and the label reads StrNoCallInfo.
                    if (curExtStatus == RENRAREN.Utilities.CsExtStatus.ExtTalking && RENRAREN.Utilities.ExpandInfo.GetInstance().GetStrTalkType().Length == 0)
                    {
                        RENRAREN.Utilities.ExpandInfo.GetInstance().SetStrTalkType(StrUnknownInfo);
                        LblCurrentCallInfo.Content = StrNoCallInfo;
                    }
                    this.ListViewDataBinding();
                    TxbExtNum.Focus();

                    // _mBFinishInit is set before the follow-up queries go out. From then on,
                    // QueryAllExts, QueryExtenInfo and QueryGroupExtens return at once, and
                    // CallTalk starts updating icon peers.
                    _mBFinishInit = true;
                    WrapBridgeService.BsQueryOutRoutes();
                    WrapBridgeService.BsQueryNightExten(_bindPhone);
                    WrapBridgeService.BsQueryOperators();
                    WrapBridgeService.BsQueryQueue(_bindPhone);

                }
                else
                {
                    _initTimer.Start();
                }
            }
            catch (Exception e)
            {
                RENRAREN.Utilities.Logger.Error(e);
            }
        }

        /// <summary>
        /// Group step of loading. It is ignored after loading, or before _mExtMgr exists. Each call
        /// inserts the members parsed by ParseExtsWithAnd into strGroup and advances
        /// _mGroupQueryIndex. When the index equals the manager's group count, for example on the
        /// 4th reply with 4 groups, extension details are requested with an empty argument and the
        /// init window shows StrFetchExtenInfo.
        /// </summary>
        private void QueryGroupExtens(string nouse, string strGroup, string strExts)
        {
            try
            {
                if (_mBFinishInit || _mExtMgr == null)
                {
                    return;
                }
                _initTimer.Stop();

                List<string> lst;
                RENRAREN.Utilities.Parser.ParseExtsWithAnd(strExts, out lst);

                foreach (string ext in lst)
                {
                    _mExtMgr.InsertExtToGroup(ext, strGroup);
                }

                _mGroupQueryIndex++;
                if (_mGroupQueryIndex == _mExtMgr.GetGroupCount())
                {
                    WrapBridgeService.BsQueryExtenInfo(string.Empty);
                    RENRAREN.Modules.Common.InitWinMgr.GetInstance().SetDisplayContent(StrFetchExtenInfo);
                }
                _initTimer.Start();
            }
            catch (Exception e)
            {
                RENRAREN.Utilities.Logger.Error(e);
            }
        }
    }
}
