/*
 * Gives the rest of the program one shared access point to extension and group data held by an
 * ExtMgr. GetInstance lazily creates the single instance, and Init must hand it the ExtMgr before
 * the query methods are used. Each query forwards to the ExtMgr. The per-extension getters look up
 * the extension's info record and return a fixed fallback value when no record is found. Only
 * GetAllGroups and IsExtExisted check whether Init has run; the other methods dereference the
 * manager directly.
 */
using System.Collections.Generic;

namespace RENRAREN.Utilities
{
    class MgrHelp
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards.
        /// </summary>
        private static MgrHelp _mInstance;

        /// <summary>
        /// Stays null until Init is called; while it is null, every query method except
        /// GetAllGroups and IsExtExisted throws NullReferenceException.
        /// </summary>
        private ExtMgr _mMgr;

        public static MgrHelp GetInstance()
        {
            // The null-coalescing assignment builds the instance only when the field is still
            // null, so repeated calls return the same object.
            return _mInstance??(_mInstance = new MgrHelp());
        }

        /// <summary>
        /// Private so that instances come only from GetInstance.
        /// </summary>
        private MgrHelp()
        {
        }

        public void Init(ExtMgr mgr)
        {
            // Calling Init again replaces the manager, and later queries go to the new one.
            _mMgr =  mgr;
        }

        /// <summary>
        /// 获取分组列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllGroups()
        {
            // Returns null rather than an empty list when Init has not run, so callers must handle
            // null.
            if (_mMgr == null)
            {
                return null;
            }
            var groups = _mMgr.GetAllGroups();
            return groups;
        }

        /// <summary>
        /// 获取分组列表中的所有分机
        /// </summary>
        /// <returns></returns>
        public List<string> GetExtsInGroup(string strGroup)
        {
            return _mMgr.GetExtsInGroup(strGroup);
        }

        /// <summary>
        /// 获取所有分机
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllExts()
        {
            return _mMgr.GetAllExts();
        }

        public List<int> GetAllExtsWithInt()
        {
            return _mMgr.GetAllExtsWithInt();
        }

        /// <summary>
        /// 获取组外的分机
        /// </summary>
        /// <returns></returns>
        public List<string> GetUngroupExt()
        {
            return _mMgr.GetUngroupExt();
        }

        /// <summary>
        /// 分机是否存在
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public bool IsExtExisted(string strExt)
        {
            // A null or empty number is reported as absent before the manager is consulted.
            if (string.IsNullOrEmpty(strExt))
            {
                return false;
            }
            // Without a manager, every non-empty number is reported as existing.
            if (_mMgr == null)
            {
                return true;
            }
            return _mMgr.IsExtExisted(strExt);
        }

        /// <summary>
        /// 获取分组权限
        /// </summary>
        /// <param name="strGroup"></param>
        /// <returns></returns>
        public CsExtLimit GetGroupLimit(string strGroup)
        {
            // The ref locals must be assigned before they are passed. Only eLimit is read back, so
            // the other seeds do not affect the result, and ExtLimitPbx is returned if the call
            // leaves eLimit unchanged.
            var eLimit = CsExtLimit.ExtLimitPbx;
            var eDnd = CsExtDndStatus.ExtDndCancel;
            var strStart = string.Empty;
            var strEnd = string.Empty;
            int iNotOutCall = 0, iConferenceCall = 1;
            _mMgr.GetGroupProp(strGroup, ref eDnd, ref eLimit, ref strStart, ref strEnd, ref iNotOutCall, ref iConferenceCall);
            return eLimit;
        }

        /// <summary>
        /// Returns a two-element array: index 0 holds the value written into iNotOutCall and index
        /// 1 the value written into iConferenceCall, seeded as 0 and 1.
        /// </summary>
        public int[] GetGroupAllowRights(string strGroup)
        {
            var eLimit = CsExtLimit.ExtLimitPbx;
            var eDnd = CsExtDndStatus.ExtDndCancel;
            var strStart = string.Empty;
            var strEnd = string.Empty;
            int iNotOutCall = 0, iConferenceCall = 1;
            _mMgr.GetGroupProp(strGroup, ref eDnd, ref eLimit, ref strStart, ref strEnd, ref iNotOutCall, ref iConferenceCall);
            return new[] {iNotOutCall, iConferenceCall};
        }

        /// <summary>
        /// 获取分组信息
        /// </summary>
        /// <param name="strGroup"></param>
        /// <param name="eDnd"></param>
        /// <param name="eLimit"></param>
        /// <param name="strStart"></param>
        /// <param name="strEnd"></param>
        public void GetGroupInfo(string strGroup, out CsExtDndStatus eDnd, out CsExtLimit eLimit, out string strStart, out string strEnd)
        {
            // Out parameters are unassigned on entry and cannot be passed by ref. Locals seeded
            // with the Unknown values receive the group properties and are copied out afterwards,
            // and the two integer properties are discarded.
            var edndstatus = CsExtDndStatus.ExtDndUnknown;
            var elimit = CsExtLimit.ExtLimitUnknown;
            var dndstart = string.Empty;
            var dndend = string.Empty;
            int tempnot = 0, tempconf = 1;
            _mMgr.GetGroupProp(strGroup, ref edndstatus, ref elimit, ref dndstart, ref dndend, ref tempnot, ref tempconf);
            eDnd = edndstatus;
            eLimit = elimit;
            strStart = dndstart;
            strEnd = dndend;
        }

        /// <summary>
        /// 获取分机免打扰状态
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public CsExtDndStatus GetExtDndStatus(string strExt)
        {
            // When no info record exists for the number, the Unknown status is returned instead.
            var extInfo = _mMgr.GetExtInfo(strExt);
            if (extInfo == null)
            {
                return CsExtDndStatus.ExtDndUnknown;
            }
            return extInfo.ExtDnd;
        }

        /// <summary>
        /// 获取免打扰开始时间
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public string GetExtDndStart(string strExt)
        {
            var extInfo = _mMgr.GetExtInfo(strExt);
            if (extInfo == null)
            {
                return string.Empty;
            }
            return extInfo.DndStart;
        }

        /// <summary>
        /// 获取免打扰结束时间
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public string GetExtDndEnd(string strExt)
        {
            var extInfo = _mMgr.GetExtInfo(strExt);
            if (extInfo == null)
            {
                return string.Empty;
            }
            return extInfo.DndEnd;
        }

        /// <summary>
        /// 获取分机叫醒时间
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public string GetExtAlarm(string strExt)
        {
            var extInfo = _mMgr.GetExtInfo(strExt);
            if (extInfo == null)
            {
                // When the extension has no info record, a fixed epoch timestamp string is
                // returned rather than an empty one.
                return "1970-01-01 00:00:00";
            }
            return extInfo.AlarmClock;
        }

        /// <summary>
        /// 获取分机权限
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public CsExtLimit GetExtLimit(string strExt)
        {
            var extInfo = _mMgr.GetExtInfo(strExt);
            if (extInfo == null)
            {
                return CsExtLimit.ExtLimitUnknown;
            }
            return extInfo.ExtLimit;
        }

        /// <summary>
        /// 获取分机组名
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public string GetExtGroup(string strExt)
        {
            var extInfo = _mMgr.GetExtInfo(strExt);
            if (extInfo == null)
            {
                // An extension with no info record is reported as belonging to the group named
                // Default.
                return "Default";
            }
            return extInfo.GroupName;
        }

        /// <summary>
        /// 获取分机状态
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public CsExtStatus GetExtStatus(string strExt)
        {
            var extInfo = _mMgr.GetExtInfo(strExt);
            if (extInfo == null)
            {
                // An extension with no info record is reported with the ExtOutLine status.
                return CsExtStatus.ExtOutLine;
            }
            return extInfo.ExtStatus;
        }

        /// <summary>
        /// 获取分机姓名
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        public string GetExtName(string strExt)
        {
            var extInfo = _mMgr.GetExtInfo(strExt);
            if (extInfo == null)
            {
                return string.Empty;
            }
            return extInfo.Name;
        }

        /// <summary>
        /// 是否过渡状态
        /// </summary>
        /// <returns></returns>
        public bool IsTransferStatus()
        {
            // Returns the manager's transfer-status flag unchanged.
            return _mMgr.GetTransferStatus();
        }
    }
}
