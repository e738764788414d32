/*
 * Keeps the extension directory in an ExtDataStore and mirrors it onto a fixed array of
 * ExtStatusIcon slots. There is one slot per phone counted in the number string given to the
 * constructor. Init parses that same '&'-separated string into store entries and requests group
 * data. RefreshExtIndex then maps each sorted extension number to a slot through
 * _mIndexDictionary, and every icon lookup goes through that dictionary, so a number without a
 * slot is updated in the store only. Most update methods write the store first and then push the
 * same value to the icon when a slot exists.
 */
using System.Collections.Generic;
using System.Windows.Media;
using RENRAREN.Modules.Common;

namespace RENRAREN.Utilities
{
    public class ExtMgr
    {
        //分机状态信息存储
        private readonly ExtDataStore _mStore;
        //分机头像状态栏
        private readonly ExtStatusIcon[] _mExtIcons;
        //是否在值班状态
        private bool _mBOnDuty;
        //是否已启动夜服
        private bool _mBStartNightService;
        //是否保持
        private bool _mBHold;
        //是否转移
        private bool _mBTransfer;
        //分机排序后的索引
        private readonly Dictionary<string, UiSortInfo> _mIndexDictionary;
        //按名称查到的分机号
        private List<string> _extList;

        /// <summary>
        /// The icon count comes from _GetPhoneCount and is fixed here, because the array is never
        /// resized. RefreshExtIndex can therefore fill at most this many slots. Duty starts on and
        /// the other three flags start off.
        /// </summary>
        public ExtMgr(string strPhones, ImageSource[] imageSourceArr)
        {
            int iCount = _GetPhoneCount(strPhones);
            _mStore = new ExtDataStore();
            _mExtIcons = new ExtStatusIcon[iCount];
            for (int i = 0; i < iCount; ++i)
                _mExtIcons[i] = new ExtStatusIcon(imageSourceArr);
            _mIndexDictionary = new Dictionary<string, UiSortInfo>();
            _mBOnDuty = true;
            _mBStartNightService = false;
            _mBHold = false;
            _mBTransfer = false;
        }

        /// <summary>
        /// The duty, night-service, hold and transfer flags are only stored and returned by this
        /// class; nothing in it acts on them.
        /// </summary>
        public bool IsOnDuty() => _mBOnDuty;

        public void SetServiceStatus(bool bOnDuty) => _mBOnDuty = bOnDuty;

        public bool IsNightServiceStarted() => _mBStartNightService;

        public void SetNightServiceStatus(bool bStarted) => _mBStartNightService = bStarted;

        public void SetHoldStatus(bool bHold) => _mBHold = bHold;

        public bool GetHoldStatus() => _mBHold;

        public void SetTransferStatus(bool bTransfer) => _mBTransfer = bTransfer;

        public bool GetTransferStatus() => _mBTransfer;

        /// <summary>
        /// Parse creates the store entries before the group query is sent. The result is always 0;
        /// errors inside Parse are logged, not returned.
        /// </summary>
        public int Init(string strPhones)
        {
            Parse(strPhones);

            //查询分组信息
            WrapBridgeService.BsQueryGroupInfo(string.Empty);

            InitWinMgr.GetInstance().SetDisplayContent("正在获取分组");
            return 0;
        }

        /// <summary>
        /// The same count that sized the icon array in the constructor.
        /// </summary>
        public int GetPhoneCount(string strPhones) => _GetPhoneCount(strPhones);

        public Dictionary<string, ExtInfo> GetExtDictionary() => _mStore.GetExtDictionary();

        public ExtInfo GetExtInfo(string strPhoneNum) => _mStore.GetExtInfo(strPhoneNum);

        public CsExtStatus GetExtStatus(string strPhoneNum) => _mStore.GetExtStatus(strPhoneNum);

        /// <summary>
        /// There is no range check, so iIndex must be below the icon count fixed in the
        /// constructor.
        /// </summary>
        public ExtStatusIcon GetExtIcon(int iIndex) => _mExtIcons[iIndex];

        /// <summary>
        /// 分机是否存在
        /// </summary>
        public bool IsExtExisted(string strExt) => _mStore.IsExtExisted(strExt);

        /// <summary>
        /// 分机索引
        /// </summary>
        public int GetExtIndex(string strExtNum)
        {
            // A number that the last RefreshExtIndex did not place has no entry, and that gives
            // -1.
            bool bOk = _mIndexDictionary.TryGetValue(strExtNum, out var sortInfo);
            if (!bOk)
                return -1;
            return sortInfo.UiIndex;
        }

        /// <summary>
        /// The first entry of _extList that has an icon slot decides the result, and that list is
        /// the one left by the last GetExtIconByName call; before any such call _extList is null.
        /// </summary>
        public int GetExtIndexByName(string strExtName)
        {
            foreach (string strExtNum in _extList)
            {
                bool bOk = _mIndexDictionary.TryGetValue(strExtNum, out var sortInfo);
                if (bOk)
                    return sortInfo.UiIndex;
            }
            return -1;
        }

        /// <summary>
        /// Null means the number has no slot. The update methods below rely on this and use ?. so
        /// they skip the icon.
        /// </summary>
        public ExtStatusIcon GetExtIcon(string strExtNum)
        {
            bool bOk = _mIndexDictionary.TryGetValue(strExtNum, out var sortInfo);
            if (!bOk)
                return null;
            return _mExtIcons[sortInfo.UiIndex];
        }

        /// <summary>
        /// Saves the full list of name matches in _extList for GetExtIndexByName. It then returns
        /// the icon of the first match that is not in the locked list. If that match has no slot,
        /// the result is null and later matches are not tried. The result is also null when every
        /// match is locked or nothing matches.
        /// </summary>
        public ExtStatusIcon GetExtIconByName(string strExtName)
        {
            _extList = _mStore.GetExtNumByName(strExtName);
            foreach (string strExtNum in _extList)
            {
                if (!CommonMgr.GetInstance().GetLockedList().Contains(strExtNum))
                {
                    bool bOk = _mIndexDictionary.TryGetValue(strExtNum, out var sortInfo);
                    if (!bOk)
                        return null;
                    return _mExtIcons[sortInfo.UiIndex];
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the store only and always returns 0. The icon keeps its old content until
        /// something repaints it, such as UpdateAllExtIcon or RefreshExtIndex.
        /// </summary>
        public int SetExtInfo(string strExtNum, string strName, string strGroup, int iLeaveNewMessage, int iLeaveOldMessage, CsExtLimit eLimit, CsExtDndStatus eDnd, string strAlarm, string strDndStart, string strDndEnd)
        {
            _mStore.UpdateExtInfo(strExtNum, strName, strGroup, iLeaveNewMessage, iLeaveOldMessage, eLimit, eDnd, strAlarm, strDndStart, strDndEnd);
            return 0;
        }

        /// <summary>
        /// Writes the store only. The icon's call status is set separately through
        /// SetExtIconCallStatus.
        /// </summary>
        public int SetExtCallStatus(string strExtNum, CsExtStatus eStatus)
        {
            _mStore.SetExtStatus(strExtNum, eStatus);
            return 0;
        }

        /// <summary>
        /// Returns 0 when the store accepts the lock text and -1 when it reports failure.
        /// </summary>
        public int SetExtLock(string strExtNum, string strLock)
        {
            bool bOk = _mStore.SetExtLock(strExtNum, strLock);
            return bOk ? 0 : -1;
        }

        /// <summary>
        /// The three icon setters below return -1 for a number without a slot and write nothing to
        /// the store.
        /// </summary>
        public int SetExtIconCallStatus(string strExtNum, CsExtStatus eStatus, string strPeer)
        {
            bool bOk = _mIndexDictionary.TryGetValue(strExtNum, out var sortInfo);
            if (!bOk)
                return -1;
            _mExtIcons[sortInfo.UiIndex].UpdateCallStatusAndPeer(eStatus, strPeer);
            return 0;
        }

        public int SetExtIconCallPeer(string strExtNum, string strPeer)
        {
            bool bOk = _mIndexDictionary.TryGetValue(strExtNum, out var sortInfo);
            if (!bOk)
                return -1;
            _mExtIcons[sortInfo.UiIndex].UpdateCallPeer(strPeer);
            return 0;
        }

        public int SetExtRingTime(string strExtNum, string ringTime)
        {
            bool bOk = _mIndexDictionary.TryGetValue(strExtNum, out var sortInfo);
            if (!bOk)
                return -1;
            _mExtIcons[sortInfo.UiIndex].UpdateRingTime(ringTime);
            return 0;
        }

        public List<string> GetAllGroups() => _mStore.GetAllGroups();

        public int GetGroupCount() => _mStore.GetGroupCount();

        /// <summary>
        /// 目录树中所有分机
        /// </summary>
        public List<string> GetAllExts() => _mStore.GetAllExts();

        /// <summary>
        /// 获取所有分机号
        /// </summary>
        public List<int> GetAllExtsWithInt() => _mStore.GetAllExtsWithInt();

        public List<string> GetExtsInGroup(string strGroup) => _mStore.GetExtsInGroup(strGroup);

        public List<string> GetUngroupExt() => _mStore.GetUngroupExt();

        public bool IsGroupExisted(string strGroup) => _mStore.IsGroupExisted(strGroup);

        public void InsertGroup(string strGroup, CsExtDndStatus eDnd, CsExtLimit eLimit, string strDndStart, string strDndEnd, int iAllowOut, int iAllowMemberCall)
        {
            _mStore.InsertGroup(strGroup, eDnd, eLimit, strDndStart, strDndEnd, iAllowOut, iAllowMemberCall);
        }

        /// <summary>
        /// Does nothing when the extension is already in groupName; otherwise it moves the
        /// extension out of its old group and into the new one, updating the icon too.
        /// </summary>
        public void UpdateGroup(string strExt, string groupName)
        {
            // The current group is read from the store, so the comparison uses the stored name
            // rather than the icon's label.
            string oldGroup = _mStore.GetExtGroup(strExt);
            if (oldGroup != groupName)
            {
                _mStore.RemoveExtFromGroup(strExt, oldGroup);
                InsertExtToGroup(strExt, groupName);
            }
        }

        /// <summary>
        /// The store is renamed first, so the member list is read under the new name. With
        /// strKeepLimit "0" only the group name is pushed to the members; any other value also
        /// overwrites each member's call limit with eLimit. Members without an icon slot are
        /// updated in the store only.
        /// </summary>
        public void UpdateGroup(string strOldGroup, string strNewGroup, string strKeepLimit, CsExtDndStatus eDnd, CsExtLimit eLimit, string strStart, string strEnd, int iAllowOut, int iAllowMemberCall)
        {
            _mStore.UpdateGroup(strOldGroup, strNewGroup, eDnd, eLimit, strStart, strEnd, iAllowOut, iAllowMemberCall);
            List<string> List = _mStore.GetExtsInGroup(strNewGroup);
            // Null means the store holds no member list under the new name; the group record
            // itself has already been updated by then.
            if (List == null)
                return;

            if (strKeepLimit == "0")
            {
                foreach (string ext in List)
                {
                    ExtStatusIcon extIcon = GetExtIcon(ext);
                    extIcon?.UpdateExtGroup(strNewGroup);
                    _mStore.SetExtGroup(ext, strNewGroup);
                }
            }
            else
            {
                foreach (string ext in List)
                {
                    ExtStatusIcon extIcon = GetExtIcon(ext);
                    extIcon?.UpdateExtLimitAndGroup(strNewGroup, eLimit);
                    _mStore.SetExtGroupAndLimit(ext, strNewGroup, eLimit);
                }
            }
        }

        /// <summary>
        /// Only the group record in the store is removed; member icons are not touched here.
        /// </summary>
        public void DeleteGroup(string strGroup)
        {
            _mStore.RemoveGroup(strGroup);
        }

        /// <summary>
        /// Writes the store first, then updates the group label on the icon when the extension has
        /// a slot.
        /// </summary>
        public void InsertExtToGroup(string strExt, string strGroup)
        {
            _mStore.InsertExtToGroup(strExt, strGroup);
            ExtStatusIcon extIcon = GetExtIcon(strExt);
            extIcon?.UpdateExtGroup(strGroup);
        }

        /// <summary>
        /// Writes the store only; the icon keeps its old group label until another update reaches
        /// it.
        /// </summary>
        public void RemoveExtFromGroup(string strExt, string strGroup)
        {
            _mStore.RemoveExtFromGroup(strExt, strGroup);
        }

        public void UpdateExtAlarmClock(string strExt, string strAlarm)
        {
            _mStore.UpdateExtAlarmClock(strExt, strAlarm);
            ExtStatusIcon extInfo = GetExtIcon(strExt);
            extInfo?.UpdateAlarmClcok(strAlarm);
        }

        public void UpdateExtenName(string strExtNum, string strExtName)
        {
            _mStore.UpdateExtenName(strExtNum, strExtName);
            ExtStatusIcon extIcon = GetExtIcon(strExtNum);
            extIcon?.UpdateExtenName(strExtName);
        }

        public void UpdateExtenNameAndLimit(string strExtNum, string strExtName, CsExtLimit eLimit)
        {
            _mStore.UpdateExtenNameAndLimit(strExtNum, strExtName, eLimit);
            ExtStatusIcon extIcon = GetExtIcon(strExtNum);
            extIcon?.UpdateExtenNameAndLimit(strExtName, eLimit);
        }

        /// <summary>
        /// 勿扰
        /// </summary>
        public void UpdateExtDnd(string strExt, CsExtDndStatus eDnd, string strStart, string strEnd)
        {
            // The store gets the start and end times as well, while the icon receives only the
            // status.
            _mStore.SetExtDnd(strExt, eDnd, strStart, strEnd);
            ExtStatusIcon extInfo = GetExtIcon(strExt);
            extInfo?.UpdateDndStatus(eDnd);
        }

        /// <summary>
        /// Updates the icon only; the stored DND values stay as they are.
        /// </summary>
        public void UpdateExtOverDueDnd(string strExt)
        {
            ExtStatusIcon extInfo = GetExtIcon(strExt);
            extInfo?.UpdateOverdueDnd();
        }

        public void UpdateExtLimit(string strExt, CsExtLimit eLimit)
        {
            _mStore.SetExtLimit(strExt, eLimit);
            ExtStatusIcon extInfo = GetExtIcon(strExt);
            extInfo?.UpdateLimit(eLimit);
        }

        /// <summary>
        /// 设置录音数目
        /// </summary>
        public void UpdateVoiceMessage(string strExt, int iNewVoiceMessage, int iOldVoiceMessage)
        {
            _mStore.UpdateVoiceMessage(strExt, iNewVoiceMessage, iOldVoiceMessage);
            ExtStatusIcon extInfo = GetExtIcon(strExt);
            extInfo?.UpdateVoiceMessage(iNewVoiceMessage, iOldVoiceMessage);
        }

        /// <summary>
        /// Looks up the limit of the group named "Default" and applies it through UpdateExtLimit,
        /// so both the store and the icon change.
        /// </summary>
        public void ResetToDefaultLimit(string strExt)
        {
            CsExtLimit eLimit = MgrHelp.GetInstance().GetGroupLimit("Default");
            UpdateExtLimit(strExt, eLimit);
        }

        /// <summary>
        /// Writes the store only, with no icon refresh.
        /// </summary>
        public void SetExtProp(string strExt, CsExtLimit eLimit, string strGroup, CsExtDndStatus eDnd, string strAlarm)
        {
            _mStore.SetExtProp(strExt, eLimit, strGroup, eDnd, strAlarm);
        }

        /// <summary>
        /// Moves the extension into "Default" unless it is already there, and the move goes through
        /// InsertExtToGroup so the icon label follows. Then it clears the stored properties and
        /// repaints the icon from whatever the store holds afterwards. A number with no store entry
        /// stops before the repaint.
        /// </summary>
        public void ClearExtProp(string strExt)
        {
            string oldGroup = _mStore.GetExtGroup(strExt);
            if (oldGroup != "Default")
            {
                _mStore.RemoveExtFromGroup(strExt, oldGroup);
                InsertExtToGroup(strExt, "Default");
            }
            _mStore.ClearExtProp(strExt);
            ExtInfo info = _mStore.GetExtInfo(strExt);
            if (info == null)
                return;
            ExtStatusIcon extIcon = GetExtIcon(strExt);
            extIcon?.Update(strExt, info.Name, info.GroupName, info.NewVoiceMessages, info.OldVoiceMessages,
                info.AlarmClock, info.ExtStatus, info.ExtDnd, info.ExtLimit);
        }

        /// <summary>
        /// Copies every stored field of the source extension onto the target, repaints the target
        /// icon, then clears the source through ClearExtProp. If the target has no store entry
        /// after the copy, or has no icon slot, the method returns early and the source keeps its
        /// data.
        /// </summary>
        public void ChangeRoomInfo(string strExtFromNum, string strExtToNum)
        {
            ExtInfo info = _mStore.GetExtInfo(strExtFromNum);
            _mStore.UpdateExtInfo(strExtToNum, info.Name, info.GroupName, info.NewVoiceMessages,
                info.OldVoiceMessages, info.ExtLimit, info.ExtDnd, info.AlarmClock, info.DndStart, info.DndEnd);
            ExtInfo extInfo = _mStore.GetExtInfo(strExtToNum);
            if (extInfo == null)
                return;
            ExtStatusIcon extIcon = GetExtIcon(strExtToNum);
            if (extIcon == null)
                return;
            extIcon.Update(strExtToNum, extInfo.Name, extInfo.GroupName, extInfo.NewVoiceMessages,
                extInfo.OldVoiceMessages, extInfo.AlarmClock, extInfo.ExtStatus, extInfo.ExtDnd, extInfo.ExtLimit);
            //清空原分机
            ClearExtProp(strExtFromNum);
        }

        public void GetGroupProp(string strGroup, ref CsExtDndStatus eDnd, ref CsExtLimit eLimit, ref string strStart, ref string strEnd, ref int iAllowOut, ref int iAllowMemberCall)
        {
            _mStore.GetGroupProp(strGroup, ref eDnd, ref eLimit, ref strStart, ref strEnd, ref iAllowOut, ref iAllowMemberCall);
        }

        /// <summary>
        /// Sets every icon slot, including slots that RefreshExtIndex left unassigned.
        /// </summary>
        public void SetExtenIconAvailable(bool b)
        {
            foreach (ExtStatusIcon extIcon in _mExtIcons)
            {
                extIcon.IsEnabled = b;
            }
        }

        /// <summary>
        /// Repaints every slotted extension from the store. Numbers with no store entry or no slot
        /// are skipped.
        /// </summary>
        public void UpdateAllExtIcon()
        {
            List<string> list = _mStore.GetAllExts();
            foreach (string it in list)
            {
                ExtInfo info = _mStore.GetExtInfo(it);
                if (info == null)
                    continue;
                ExtStatusIcon extIcon = GetExtIcon(it);
                extIcon?.Update(it, info.Name, info.GroupName, info.NewVoiceMessages, info.OldVoiceMessages,
                    info.AlarmClock, info.ExtStatus, info.ExtDnd, info.ExtLimit);
            }
        }

        /// <summary>
        /// Rebuilds the mapping from number to slot, then repaints each slot in order. The icon
        /// array was sized in the constructor, so the list must not hold more non-empty numbers
        /// than that, or the indexing throws. The catch logs that exception, and the slots assigned
        /// before it stay as they are.
        /// </summary>
        public void RefreshExtIndex(List<string> extenList)
        {
            try
            {
                _mIndexDictionary.Clear();
                _mExtIcons.Initialize();
                // Sorts the caller's list in place, so slot order follows string order: for
                // example "1001" gets a lower slot than "801".
                extenList.Sort();
                int iIndex = 0;
                foreach (string it in extenList)
                {
                    if (string.IsNullOrEmpty(it))
                        continue;
                    // A number listed twice makes Add throw, which ends the loop through the same
                    // catch.
                    _mIndexDictionary.Add(it, new UiSortInfo(iIndex));
                    // The result is used without a null check, so every number in the list must
                    // already exist in the store.
                    ExtInfo info = _mStore.GetExtInfo(it);
                    _mExtIcons[iIndex].Update(it, info.Name, info.GroupName, info.NewVoiceMessages, info.OldVoiceMessages, info.AlarmClock, info.ExtStatus, info.ExtDnd, info.ExtLimit);
                    iIndex++;
                }
            }
            catch (System.Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Splits on '&amp;', sorts the pieces, and inserts a new ExtInfo for each non-empty
        /// number. The empty piece left by a trailing '&amp;' is skipped. Any exception is logged
        /// and stops the remaining inserts.
        /// </summary>
        private void Parse(string strPhone)
        {
            if (string.IsNullOrEmpty(strPhone))
                return;
            try
            {
                string[] subStrings = strPhone.Split('&');
                //排序
                System.Array.Sort(subStrings);
                foreach (string strPhoneNum in subStrings)
                {
                    if (string.IsNullOrEmpty(strPhoneNum))
                        continue;
                    ExtInfo info = new ExtInfo(strPhoneNum);
                    _mStore.InsertExtInfo(info);
                }
            }
            catch (System.Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Null or empty gives 0. Otherwise the result is the number of pieces minus one. For
        /// example, "801&amp;802&amp;" splits into "801", "802" and an empty piece, which gives 2.
        /// </summary>
        private int _GetPhoneCount(string strPhones)
        {
            if (string.IsNullOrEmpty(strPhones))
                return 0;
            string[] subStrings = strPhones.Split('&');
            return subStrings.Length - 1;
        }
    }
}
