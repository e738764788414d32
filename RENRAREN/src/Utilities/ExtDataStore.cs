/*
 * Keeps an in-memory registry of extensions keyed by number, and of named groups keyed by group
 * name, with lookups and setters over both. Most per-extension methods look the number up with
 * TryGetValue. For an unknown number they return false, null or a fixed default instead of
 * throwing. Group membership lives in ExtsInGroup, while each ExtInfo also carries a GroupName;
 * only InsertExtToGroup updates both, so the other group methods leave the two sides for the
 * caller to keep in step. The name "Default" stands for ungrouped extensions, and no locking is
 * done, so callers that share one instance across threads must serialize access themselves.
 */
using System;
using System.Collections.Generic;

namespace RENRAREN.Utilities
{
    public class ExtDataStore
    {
        /// <summary>
        /// Extension records keyed by extension number string. Entries are created only by
        /// InsertExtInfo, and no code here removes them.
        /// </summary>
        private readonly Dictionary<string, ExtInfo> _mExtDictionary;
        /// <summary>
        /// Group records keyed by group name. UpdateGroup re-keys an entry on rename, and
        /// RemoveGroup drops one without touching its members' ExtInfo records.
        /// </summary>
        private readonly Dictionary<string, ExtsInGroup> _mGroupExtDictionary;

        public ExtDataStore()
        {
            _mExtDictionary = new Dictionary<string, ExtInfo>();
            _mGroupExtDictionary = new Dictionary<string, ExtsInGroup>(); 
        }

        /// <summary>
        /// 插入分机信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool InsertExtInfo(ExtInfo info)
        {
            // Only info.ExtNum is read, and a new ExtInfo is built from it, so the argument's
            // other fields are not stored. Dictionary.Add throws on a duplicate or null number, so
            // true is returned only for a new number.
            _mExtDictionary.Add(info.ExtNum, new ExtInfo(info.ExtNum));
            return true;
        }

        /// <summary>
        /// 返回分机信息
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, ExtInfo> GetExtDictionary()
        {
            // Returns the live dictionary, not a copy, so any add or remove by the caller changes
            // the store directly.
            return _mExtDictionary;
        }

        /// <summary>
        /// 更新分机信息
        /// </summary>
        /// <param name="strExtNum"></param>
        /// <param name="strName"></param>
        /// <param name="strGroup"></param>
        /// <param name="iNewLeaveMessage"></param>
        /// <param name="iOldLeaveMessage"></param>
        /// <param name="eLimit"></param>
        /// <param name="eDnd"></param>
        /// <param name="strAlarm"></param>
        /// <param name="strDndStart"></param>
        /// <param name="strDndEnd"></param>
        public void UpdateExtInfo(string strExtNum, string strName, string strGroup, int iNewLeaveMessage, int iOldLeaveMessage,
            CsExtLimit eLimit, CsExtDndStatus eDnd, string strAlarm, string strDndStart, string strDndEnd)
        {
            // 如果是未知号码，不处理
            ExtInfo extInfo;
            // An unknown number makes the whole update a no-op, with nothing returned to tell the
            // caller.
            var ret = _mExtDictionary.TryGetValue(strExtNum, out extInfo);
            if (!ret || extInfo == null)
            {
                return;
            }

            // A null or empty group is stored as "Default", the same rule SetExtProp uses; for
            // example, strGroup "" gives GroupName "Default". ExtStatus and StrExtlock are left as
            // they were.
            strGroup = string.IsNullOrEmpty(strGroup) ? "Default" : strGroup;

            extInfo.Name = strName;
            extInfo.GroupName = strGroup;
            extInfo.AlarmClock = strAlarm;
            extInfo.NewVoiceMessages = iNewLeaveMessage;
            extInfo.OldVoiceMessages = iOldLeaveMessage;
            extInfo.ExtLimit = eLimit;
            extInfo.ExtDnd = eDnd;
            extInfo.DndStart = strDndStart;
            extInfo.DndEnd = strDndEnd;
        }

        /// <summary>
        /// 获取分机信息
        /// </summary>
        /// <param name="strPhoneNum"></param>
        /// <returns></returns>
        public ExtInfo GetExtInfo(string strPhoneNum)
        {
            ExtInfo extInfo;
            // An unknown number gives null, while a null strPhoneNum makes TryGetValue throw.
            var ret = _mExtDictionary.TryGetValue(strPhoneNum, out extInfo);
            if (!ret || extInfo == null)
            {
                return null;
            }

            return extInfo;
        }

        /// <summary>
        /// 设呼限
        /// </summary>
        /// <param name="strExt"></param>
        /// <param name="eLimit"></param>
        /// <returns></returns>
        public bool SetExtLimit(string strExt, CsExtLimit eLimit)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                return false;
            }
            extInfo.ExtLimit = eLimit;
            return true;
        }

        /// <summary>
        /// 设置锁定
        /// </summary>
        /// <param name="strExt"></param>
        /// <param name="strLock"></param>
        /// <returns></returns>
        public bool SetExtLock(string strExt, string strLock)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                return false;
            }
            // The lock value is kept as a plain string, and this store does not interpret it.
            extInfo.StrExtlock = strLock;
            return true;
        }

        /// <summary>
        /// 获取分机权限
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public CsExtLimit GetExtLimit(string strExt)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                // An unknown extension reports ExtLimitPbx, the same value that ClearExtProp and
                // ResetToDefaultLimit write. This result alone therefore cannot tell an unknown
                // extension from a reset one.
                return CsExtLimit.ExtLimitPbx;
            }

            return extInfo.ExtLimit;
        }

        /// <summary>
        /// 获取分机号
        /// </summary>
        /// <param name="strExtName"></param>
        /// <returns></returns>
        public List<string> GetExtNumByName(string strExtName)
        {
            // Scans every record for an exact, case-sensitive match on Name. Several extensions
            // can share a name, and no match gives an empty list, never null.
            var result = new List<string>();
            foreach (var item in _mExtDictionary.Values)
            {
                if (item.Name == strExtName)
                {
                    result.Add(item.ExtNum);
                }
            }
            return result;
        }

        /// <summary>
        /// 设置免打扰
        /// </summary>
        /// <param name="strExt"></param>
        /// <param name="eDnd"></param>
        /// <param name="strStart"></param>
        /// <param name="strEnd"></param>
        /// <returns></returns>
        public bool SetExtDnd(string strExt, CsExtDndStatus eDnd, string strStart, string strEnd)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                return false;
            }
            // Status and both times are replaced together, so passing null times overwrites any
            // earlier window.
            extInfo.ExtDnd = eDnd;
            extInfo.DndStart = strStart;
            extInfo.DndEnd = strEnd;
            return true;
        }

        /// <summary>
        /// 获取免打扰
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public CsExtDndStatus GetExtDnd(string strExt)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                // An unknown extension reads as ExtDndCancel, so this lookup does not fail for a
                // missing number.
                return CsExtDndStatus.ExtDndCancel;
            }

            return extInfo.ExtDnd;
        }

        /// <summary>
        /// 设置分机状态
        /// </summary>
        /// <param name="strExt"></param>
        /// <param name="eStatus"></param>
        /// <returns></returns>
        public bool SetExtStatus(string strExt, CsExtStatus eStatus)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                return false;
            }

            extInfo.ExtStatus = eStatus;
            return true;
        }

        /// <summary>
        /// 获取分机状态
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public CsExtStatus GetExtStatus(string strExt)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                // An unknown extension reads as ExtAvailable.
                return CsExtStatus.ExtAvailable;
            }
            return extInfo.ExtStatus;
        }

        /// <summary>
        /// 设置分机属性
        /// </summary>
        /// <param name="strExt"></param>
        /// <param name="eLimit"></param>
        /// <param name="strGroup"></param>
        /// <param name="eDnd"></param>
        /// <param name="strAlarm"></param>
        /// <returns></returns>
        public bool SetExtProp(string strExt, CsExtLimit eLimit, string strGroup, CsExtDndStatus eDnd, string strAlarm)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                return false;
            }

            extInfo.ExtLimit = eLimit;
            extInfo.ExtDnd = eDnd;

            // Same empty-group rule as UpdateExtInfo: null or "" becomes "Default".
            if (string.IsNullOrEmpty(strGroup))
            {
                extInfo.GroupName = "Default";
            }
            else
            {
                extInfo.GroupName = strGroup;
            }

            extInfo.AlarmClock = strAlarm;

            return true;
        }

        /// <summary>
        /// 设置EXT的组和权限
        /// </summary>
        /// <param name="strExt"></param>
        /// <param name="strGroup"></param>
        /// <param name="eLimit"></param>
        /// <returns></returns>
        public bool SetExtGroupAndLimit(string strExt, string strGroup, CsExtLimit eLimit)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                return false;
            }

            // Unlike SetExtProp, the group name is stored as given, so null or empty is not mapped
            // to "Default". The ExtsInGroup membership is not updated here.
            extInfo.GroupName = strGroup;
            extInfo.ExtLimit = eLimit;
            return true;
        }

        /// <summary>
        /// 设置分机组
        /// </summary>
        /// <param name="strExt"></param>
        /// <param name="strGroup"></param>
        /// <returns></returns>
        public bool SetExtGroup(string strExt, string strGroup)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                return false;
            }

            // Only the record's GroupName changes. The extension is not added to or removed from
            // any ExtsInGroup; InsertExtToGroup and RemoveExtFromGroup do that.
            extInfo.GroupName = strGroup;
            return true;
        }

        /// <summary>
        /// 获取分机组
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public string GetExtGroup(string strExt)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                // Null here means an unknown extension. A known one can also return null if
                // SetExtGroup stored null as its GroupName.
                return null;
            }
            return extInfo.GroupName;
        }

        /// <summary>
        /// 清除分机属性信息
        /// </summary>
        /// <param name="strExt"></param>
        public void ClearExtProp(string strExt)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                return;
            }

            // Resets limit, DND, both message counts, alarm and name. GroupName, DndStart, DndEnd,
            // ExtStatus and StrExtlock keep their values, and the record stays in the dictionary.
            extInfo.ExtLimit =  CsExtLimit.ExtLimitPbx;
            extInfo.ExtDnd = CsExtDndStatus.ExtDndCancel;
            extInfo.NewVoiceMessages = 0;
            extInfo.OldVoiceMessages = 0;
            extInfo.AlarmClock = string.Empty;
            extInfo.Name = string.Empty;
        }

        /// <summary>
        /// 更新分机闹铃
        /// </summary>
        /// <param name="strExt"></param>
        /// <param name="strAlarm"></param>
        /// <returns></returns>
        public bool UpdateExtAlarmClock(string strExt, string strAlarm)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                return false;
            }
            extInfo.AlarmClock = strAlarm;
            return true;
        }

        /// <summary>
        /// 更新分机姓名
        /// </summary>
        /// <param name="strExtNum"></param>
        /// <param name="strExtName"></param>
        /// <returns></returns>
        public bool UpdateExtenName(string strExtNum, string strExtName)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExtNum, out extInfo);
            if (!ret || extInfo == null)
            {
                return false;
            }
            // Only Name changes. UpdateExtenNameAndLimit also sets the limit, but returns nothing
            // for an unknown number.
            extInfo.Name = strExtName;
            return true;
        }

        /// <summary>
        /// 更新分机姓名
        /// </summary>
        /// <param name="strExtNum"></param>
        /// <param name="strExtName"></param>
        /// <param name="eLimit"></param>
        public void UpdateExtenNameAndLimit(string strExtNum, string strExtName, CsExtLimit eLimit)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExtNum, out extInfo);
            if (!ret || extInfo == null)
            {
                return;
            }
            extInfo.Name = strExtName;
            extInfo.ExtLimit = eLimit;
        }

        /// <summary>
        /// 更新留言
        /// </summary>
        /// <param name="strExt"></param>
        /// <param name="iNewVoiceMessage"></param>
        /// <param name="iOldVoiceMessage"></param>
        /// <returns></returns>
        public bool UpdateVoiceMessage(string strExt, int iNewVoiceMessage, int iOldVoiceMessage)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                return false;
            }
            // Both counts are overwritten, not added to; for example, (2, 5) leaves exactly 2 new
            // and 5 old messages.
            extInfo.NewVoiceMessages = iNewVoiceMessage;
            extInfo.OldVoiceMessages = iOldVoiceMessage;
            return true;
        }

        /// <summary>
        /// 重置分机权限
        /// </summary>
        /// <param name="strExt"></param>
        public bool ResetToDefaultLimit(string strExt)
        {
            ExtInfo extInfo;
            var ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                return false;
            }
            // ExtLimitPbx is the limit this class uses as its default throughout.
            extInfo.ExtLimit = CsExtLimit.ExtLimitPbx;
            return true;
        }

        /// <summary>
        /// 判断分机组是否存在
        /// </summary>
        /// <param name="strGroup"></param>
        /// <returns></returns>
        public bool IsGroupExisted(string strGroup)
        {
            if (_mGroupExtDictionary == null)
            {
                return false;
            }

            // The dictionary uses the default comparer, so the match is case-sensitive ("Sales"
            // and "sales" are different groups), and ContainsKey throws for a null strGroup.
            return _mGroupExtDictionary.ContainsKey(strGroup) ? true : false;
        }

        /// <summary>
        /// 插入新的组
        /// </summary>
        /// <param name="strGroup"></param>
        /// <param name="eDnd"></param>
        /// <param name="eLimit"></param>
        /// <param name="strDndStart"></param>
        /// <param name="strDndEnd"></param>
        /// <param name="iAllowOut"></param>
        /// <param name="iAllowMemberCall"></param>
        public void InsertGroup(string strGroup, CsExtDndStatus eDnd, CsExtLimit eLimit,
            string strDndStart, string strDndEnd, int iAllowOut, int iAllowMemberCall)
        {
            // Empty names and duplicate names are ignored silently, whereas InsertExtInfo throws
            // on a duplicate.
            if (_mGroupExtDictionary == null
            || string.IsNullOrEmpty(strGroup)
            || _mGroupExtDictionary.ContainsKey(strGroup))
            {
                return;
            }

            var groupInfo = new ExtsInGroup();
            groupInfo.SetGroupProp(eDnd, eLimit, strDndStart, strDndEnd, iAllowOut, iAllowMemberCall);
            _mGroupExtDictionary.Add(strGroup, groupInfo);
        }

        /// <summary>
        /// 更新分机组信息
        /// </summary>
        /// <param name="strOldGroup"></param>
        /// <param name="strNewGroup"></param>
        /// <param name="eDnd"></param>
        /// <param name="eLimit"></param>
        /// <param name="strStart"></param>
        /// <param name="strEnd"></param>
        /// <param name="iAllowOut"></param>
        /// <param name="iAllowMemberCall"></param>
        public void UpdateGroup(string strOldGroup, string strNewGroup, CsExtDndStatus eDnd,
            CsExtLimit eLimit, string strStart, string strEnd, int iAllowOut, int iAllowMemberCall)
        {
            // Empty names on either side make the call a no-op, so a group cannot be renamed to
            // "".
            if (_mGroupExtDictionary == null
            || string.IsNullOrEmpty(strOldGroup)
            || string.IsNullOrEmpty(strNewGroup))
            {
                return;
            }

            // Only an existing group can be renamed or updated, and not onto another existing name.
            if (!_mGroupExtDictionary.ContainsKey(strOldGroup)
            || (strNewGroup != strOldGroup && _mGroupExtDictionary.ContainsKey(strNewGroup)))
            {
                return;
            }

            ExtsInGroup extsInGroup;
            var ret = _mGroupExtDictionary.TryGetValue(strOldGroup, out extsInGroup);
            if (!ret || extsInGroup == null)
            {
                return;
            }

            CsExtDndStatus oldDnd;
            CsExtLimit oldLimit;
            string oldStart;
            string oldEnd;
            int oldAllowOut;
            int oldAllowMemberCall;
            extsInGroup.GetGroupProp(out oldDnd, out oldLimit, out oldStart,
                out oldEnd, out oldAllowOut, out oldAllowMemberCall);

            // DND status and its start and end times are carried over from the group's current
            // values. The limit and both allow values come from the arguments.
            extsInGroup.SetGroupProp(oldDnd, eLimit, oldStart, oldEnd, iAllowOut, iAllowMemberCall);
            // The rename is done by removing and re-adding under the new key. Members'
            // ExtInfo.GroupName still holds the old name.
            _mGroupExtDictionary.Remove(strOldGroup);
            // Removing before adding lets strNewGroup equal strOldGroup without Add throwing on a
            // duplicate key. For example, updating "Sales" in place removes and re-adds "Sales".
            _mGroupExtDictionary.Add(strNewGroup, extsInGroup);
        }

        /// <summary>
        /// 移除组
        /// </summary>
        /// <param name="strGroup"></param>
        public void RemoveGroup(string strGroup)
        {
            if (_mGroupExtDictionary == null
             || string.IsNullOrEmpty(strGroup))
            {
                return;
            }

            ExtsInGroup extsInGroup;
            var ret =  _mGroupExtDictionary.TryGetValue(strGroup, out extsInGroup);
            if (!ret || extsInGroup == null)
            {
                return;
            }

            // Only the group entry is removed. Each member's ExtInfo.GroupName still names the
            // removed group.
            _mGroupExtDictionary.Remove(strGroup);
        }

        /// <summary>
        /// 往组里插入EXT
        /// </summary>
        /// <param name="strExt"></param>
        /// <param name="strGroup"></param>
        public void InsertExtToGroup(string strExt, string strGroup)
        {
            if (_mGroupExtDictionary == null
            || string.IsNullOrEmpty(strGroup)
            || string.IsNullOrEmpty(strExt))
            {
                return;
            }

            ExtsInGroup extsInGroup;
            var ret = _mGroupExtDictionary.TryGetValue(strGroup, out extsInGroup);
            if (!ret || extsInGroup == null)
            {
                return;
            }

            // The extension is added to the group before its record is checked, so an unknown
            // number still becomes a member even though there is no ExtInfo to update.
            extsInGroup.InsertExt(strExt);

            ExtInfo extInfo;
            ret = _mExtDictionary.TryGetValue(strExt, out extInfo);
            if (!ret || extInfo == null)
            {
                return;
            }

            // The previous group's ExtsInGroup is not touched, so moving an extension also needs
            // RemoveExtFromGroup on the old group.
            extInfo.GroupName = strGroup;
        }

        /// <summary>
        /// 从组里移出去EXT
        /// </summary>
        /// <param name="strExt"></param>
        /// <param name="strGroup"></param>
        public void RemoveExtFromGroup(string strExt, string strGroup)
        {
            if (_mGroupExtDictionary == null
            || string.IsNullOrEmpty(strExt)
            || string.IsNullOrEmpty(strGroup))
            {
                return;
            }
            ExtsInGroup extsInGroup;
            var ret = _mGroupExtDictionary.TryGetValue(strGroup, out extsInGroup);
            if (!ret || extsInGroup == null)
            {
                return;
            }

            // The extension's GroupName is left unchanged, so its record still names this group
            // until SetExtGroup, SetExtProp or UpdateExtInfo changes it.
            extsInGroup.RemoveExt(strExt);
        }

        /// <summary>
        /// 设置分机组属性
        /// </summary>
        /// <param name="strGroup"></param>
        /// <param name="eDnd"></param>
        /// <param name="eLimit"></param>
        /// <param name="strDndStart"></param>
        /// <param name="strDndEnd"></param>
        /// <param name="iAllowOut"></param>
        /// <param name="iAllowMemberCall"></param>
        public void SetGroupProp(string strGroup, CsExtDndStatus eDnd, CsExtLimit eLimit, 
            string strDndStart, string strDndEnd, int iAllowOut, int iAllowMemberCall)
        {
            if (_mGroupExtDictionary == null 
             || string.IsNullOrEmpty(strGroup) 
             || !_mGroupExtDictionary.ContainsKey(strGroup))
            {
                return;
            }

            ExtsInGroup extsInGroup;
            // The TryGetValue result is not checked because ContainsKey above has already
            // confirmed the key.
            _mGroupExtDictionary.TryGetValue(strGroup, out extsInGroup);
            extsInGroup.SetGroupProp(eDnd, eLimit, strDndStart, strDndEnd, iAllowOut, iAllowMemberCall);
        }

        /// <summary>
        /// 获取分机组的属性
        /// </summary>
        /// <param name="strGroup"></param>
        /// <param name="eDnd"></param>
        /// <param name="eLimit"></param>
        /// <param name="strStart"></param>
        /// <param name="strEnd"></param>
        /// <param name="iAllowOut"></param>
        /// <param name="iAllowMemberCall"></param>
        public void GetGroupProp(string strGroup, ref CsExtDndStatus eDnd, ref CsExtLimit eLimit, ref string strStart,
            ref string strEnd, ref int iAllowOut, ref int iAllowMemberCall)
        {
            if (_mGroupExtDictionary == null
             || string.IsNullOrEmpty(strGroup)
             || !_mGroupExtDictionary.ContainsKey(strGroup))
            {
                // On any early return, the ref arguments keep whatever the caller put in them, so
                // callers should set defaults before calling. On success, strStart and strEnd are
                // overwritten directly by the inner call.
                return;
            }

            ExtsInGroup extsInGroup;
            _mGroupExtDictionary.TryGetValue(strGroup, out extsInGroup);

            CsExtDndStatus pEDnd;
            CsExtLimit pELimit;
            int pAllowOut;
            int pAllowMemberCall;
            extsInGroup.GetGroupProp(out pEDnd, out pELimit, out strStart, out strEnd,
                out pAllowOut, out pAllowMemberCall);

                eDnd = pEDnd;
                eLimit = pELimit;
                iAllowOut = pAllowOut;
                iAllowMemberCall = pAllowMemberCall;
        }

        /// <summary>
        /// 获取所有的组
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllGroups() 
        {
            var result = new List<string>();
            // Example: keys {"B", "Default", "A"} give ["Default", "A", "B"]; "Default" is
            // skipped, the rest are sorted, and then "Default" is put first.
            foreach (var kv in _mGroupExtDictionary)
            {
                if (kv.Key == "Default")
                {
                    continue;
                }
                result.Add(kv.Key);
            }

            result.Sort();
            // "Default" is inserted even when no such group exists. The list is therefore never
            // empty, and its count can exceed GetGroupCount by one.
            result.Insert(0, "Default");

            return result;
        }

        /// <summary>
        /// 获取所有的组数
        /// </summary>
        /// <returns></returns>
        public int GetGroupCount()
        {
            if (_mGroupExtDictionary == null)
            {
                return 0;
            }
            // The count includes the "Default" group once it has been inserted.
            return _mGroupExtDictionary.Count;
        }

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public bool IsExtExisted(string strExt)
        {
            // The number string must match exactly, so "0101" and "101" are different extensions.
            return _mExtDictionary.ContainsKey(strExt);
        }

        /// <summary>
        /// 获取所有分机号
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllExts()
        {
            var result = new List<string>();
            var keys = _mExtDictionary.Keys;
            foreach (var key in keys)
            {
                result.Add(key);
            }
            // This is a string sort, so "100", "20", "3" stay in that order; GetAllExtsWithInt
            // gives numeric order.
            result.Sort();
            return result;
        }

        /// <summary>
        /// 获取整数分机
        /// </summary>
        /// <returns></returns>
        public List<int> GetAllExtsWithInt()
        {
            var result = new List<int>();
            try
            {
                var keys = _mExtDictionary.Keys;
                foreach (var key in keys)
                {
                    // Keys that are not integers are skipped.
                    int intKey;
                    if (int.TryParse(key, out intKey))
                    {
                        result.Add(intKey);
                    }
                }
                // Numeric sort, so keys "3", "20", "100" give 3, 20, 100. Keys "007" and "7" both
                // parse to 7, so 7 appears twice.
                result.Sort();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            return result;
        }

        /// <summary>
        /// 获取组内成员
        /// </summary>
        /// <param name="strGroup"></param>
        /// <returns></returns>
        public List<string> GetExtsInGroup(string strGroup)
        {
            // A null or empty name and an unknown group both give null rather than an empty list,
            // so callers must check for null.
            if (string.IsNullOrEmpty(strGroup))
            {
                return null;
            }

            ExtsInGroup extsInGroup;
            var ret = _mGroupExtDictionary.TryGetValue(strGroup, out extsInGroup);

            return !ret || extsInGroup == null ? null : extsInGroup.GetExts();
        }

        /// <summary>
        /// 获取未分组成员
        /// </summary>
        /// <returns></returns>
        public List<string> GetUngroupExt()
        {
            // Ungrouped means the members of the "Default" group. If that group was never
            // inserted, the result is null.
            return GetExtsInGroup("Default");
        }
    }
}
