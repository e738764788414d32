/*
 * Holds the data behind one extension and one group for display. ExtInfo stores the raw values of
 * one extension: its numbers, group, call limit, do-not-disturb window, message counts and alarm
 * string. Its read-only properties rebuild the display text from those values on every read, so a
 * changed raw value shows up in the matching text at once. ExtsInGroup keeps the member numbers of
 * one group along with the group's do-not-disturb, limit and calling settings, which are written
 * and read as one block through SetGroupProp and GetGroupProp. ExtInfoIndex wraps a single fixed
 * integer position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RENRAREN.Utilities
{
    public class ExtInfo
    {
        /// <summary>
        /// Only the extension number and the lock text are set here. The enum properties keep their
        /// default value, and every other string property stays null until it is assigned.
        /// </summary>
        public ExtInfo(string strPhoneNum)
        {
            ExtNum = strPhoneNum;
            StrExtlock = "关";
        }

        /// <summary>
        /// 分机号
        /// </summary>
        public string ExtNum { get; set; }

        /// <summary>
        /// 长号1
        /// </summary>
        public string LongNum1 { get; set; }

        /// <summary>
        /// 长号2
        /// </summary>
        public string LongNum2 { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 部门
        /// </summary>
        public string Dept { get; set; }

        /// <summary>
        /// 房间号
        /// </summary>
        public string Room { get; set; }

        /// <summary>
        /// limit
        /// </summary>
        public CsExtLimit ExtLimit { get; set; }

        /// <summary>
        /// dnd
        /// </summary>
        public CsExtDndStatus ExtDnd { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string DndStart { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string DndEnd { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public CsExtStatus ExtStatus { get; set; }

        /// <summary>
        /// 新留言个数
        /// </summary>
        public int NewVoiceMessages { get; set; }

        /// <summary>
        /// 老留言个数
        /// </summary>
        public int OldVoiceMessages { get; set; }

        /// <summary>
        /// 叫醒时间，格式CsAlarmClock
        /// </summary>
        public string AlarmClock { get; set; }

        /// <summary>
        /// 分组
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 锁定
        /// </summary>
        public string StrExtlock { get; set; }

        /// <summary>
        /// Maps ExtLimit to a display label. ExtLimitUnknown and any value not listed keep the
        /// starting label "未知".
        /// </summary>
        public string StrExtLimit
        {
            get
            {
                string strValue = "未知";
                switch (ExtLimit)
                {
                    case CsExtLimit.ExtLimitCity:
                        strValue = "市话";
                        break;
                    case CsExtLimit.ExtLimitInteral:
                        strValue = "企业内部";
                        break;
                    case CsExtLimit.ExtLimitInterNational:
                        strValue = "国际长途";
                        break;
                    case CsExtLimit.ExtLimitNational:
                        strValue = "国内长途";
                        break;
                    case CsExtLimit.ExtLimitPbx:
                        strValue = "设备内部";
                        break;
                    case CsExtLimit.ExtLimitUnknown:
                        break;
                    default:
                        break;
                }
                return strValue;
            }
        }

        /// <summary>
        /// An alarm string that is null or empty shows as off; any other content shows as on,
        /// whatever it holds.
        /// </summary>
        public string AlarmClockTime
        {
            get
            {
                if (string.IsNullOrEmpty(AlarmClock))
                    return "关";
                return "开";
            }
        }

        /// <summary>
        /// AlarmClock holds one or more alarms separated by '&amp;'. Each alarm has fields
        /// separated by '*'. Empty segments are skipped, so a trailing '&amp;' adds nothing, and
        /// the alarm number counts only the segments that were printed. Example: "A*B*C*D*E*F&amp;"
        /// gives "叫醒1: 开始时间=A 叫醒周期=C分钟 叫醒次数=F 叫醒天数=D天".
        /// </summary>
        public string AlarmClockTimeToolTip
        {
            get
            {
                string strTip = string.Empty;
                int iIndex = 1;
                if (!string.IsNullOrEmpty(AlarmClock))
                {
                    string[] alarmArray = AlarmClock.Split('&');
                    for (int i = 0; i < alarmArray.Length; ++i)
                    {
                        if (string.IsNullOrEmpty(alarmArray[i]))
                            continue;
                        if (i != 0)
                            strTip += "\r\n";
                        // Reads fields 0, 2, 3 and 5, so every non-empty segment needs at least
                        // six '*'-separated fields, or the indexing throws.
                        string[] alarmSub = alarmArray[i].Split('*');
                        strTip += $"叫醒{iIndex}: 开始时间={alarmSub[0]} 叫醒周期={alarmSub[2]}分钟 叫醒次数={alarmSub[5]} 叫醒天数={alarmSub[3]}天";
                        iIndex++;
                    }
                }

                if (string.IsNullOrEmpty(strTip))
                    strTip = "关";

                return strTip;
            }
        }

        /// <summary>
        /// Only the first alarm segment is read, and field 4 is used only when that segment splits
        /// into exactly six fields. In every other case the text falls back to "关".
        /// </summary>
        public string AlarmClockSoundToolTip
        {
            get
            {
                string strTip = string.Empty;
                if (!string.IsNullOrEmpty(AlarmClock))
                {
                    string[] alarmArray = AlarmClock.Split('&');
                    if (!string.IsNullOrEmpty(alarmArray[0]))
                    {
                        string[] alarmSub = alarmArray[0].Split('*');
                        if (alarmSub.Length == 6)
                        {
                            strTip = alarmSub[4];
                        }
                    }
                }

                if (string.IsNullOrEmpty(strTip))
                    strTip = "关";
                return strTip;
            }
        }

        public string DndDateTime
        {
            get
            {
                if (ExtDnd == CsExtDndStatus.ExtDndSet)
                    return "开";
                return "关";
            }
        }

        /// <summary>
        /// The checks run in order. A cancelled or unknown status, or a missing start or end, gives
        /// "关". A start or end equal to the 1970 epoch string, or one containing "0000", gives
        /// "永久". Only then is the "start 至 end" range printed.
        /// </summary>
        public string DndDateTimeToolTip
        {
            get
            {
                if ((ExtDnd == CsExtDndStatus.ExtDndCancel) || ExtDnd == CsExtDndStatus.ExtDndUnknown ||
                    string.IsNullOrEmpty(DndStart) || string.IsNullOrEmpty(DndEnd))
                    return "关";

                if (string.CompareOrdinal(DndStart, "1970-01-01 00:00:00") == 0 || string.CompareOrdinal(DndEnd, "1970-01-01 00:00:00") == 0)
                    return "永久";

                if (DndStart.Contains("0000") || DndEnd.Contains("0000"))
                    return "永久";

                return $"{DndStart} 至 {DndEnd}";
            }
        }

        /// <summary>
        /// 语音留言
        /// </summary>
        public string VoiceMessages { get => NewVoiceMessages.ToString(CultureInfo.InvariantCulture) + "/" + OldVoiceMessages.ToString(CultureInfo.InvariantCulture); }
    }

    public class ExtsInGroup
    {
        private readonly List<string> _mExts;
        //DND
        private CsExtDndStatus _mDnd;
        //LIMIT
        private CsExtLimit _mLimit;
        //开始
        private string _mStart;
        //结束
        private string _mEnd;
        //是否可以直接外呼
        private int _mAllowOut;
        //是否可以直接互拨
        private int _mAllowMemberCall;

        /// <summary>
        /// A new group starts with DND cancelled and the PBX-internal limit. Its start and end stay
        /// null and both allow flags stay 0 until SetGroupProp is called.
        /// </summary>
        public ExtsInGroup()
        {
            _mExts = new List<string>();
            _mDnd = CsExtDndStatus.ExtDndCancel;
            _mLimit = CsExtLimit.ExtLimitPbx;
        }

        /// <summary>
        /// Null or empty numbers are ignored. The same number can be added twice, because List.Add
        /// does not check for duplicates.
        /// </summary>
        public void InsertExt(string strExt)
        {
            if (string.IsNullOrEmpty(strExt))
                return;
            _mExts.Add(strExt);
        }

        /// <summary>
        /// List.Remove takes out only the first matching entry, and a number not in the list is
        /// ignored.
        /// </summary>
        public void RemoveExt(string strExt)
        {
            if (string.IsNullOrEmpty(strExt))
                return;
            _mExts.Remove(strExt);
        }

        public void SetGroupProp(CsExtDndStatus eDnd, CsExtLimit eLimit, string strStart, string strEnd, int iAllowOut, int iAllowMemberCall)
        {
            _mDnd = eDnd;
            _mLimit = eLimit;
            _mStart = strStart;
            _mEnd = strEnd;
            _mAllowOut = iAllowOut;
            _mAllowMemberCall = iAllowMemberCall;
        }

        public void GetGroupProp(out CsExtDndStatus eDnd, out CsExtLimit eLimit, out string strStart, out string strEnd, out int iAllowOut, out int iAllowMemberCall)
        {
            eDnd = _mDnd;
            eLimit = _mLimit;
            strStart = _mStart;
            strEnd = _mEnd;
            iAllowOut = _mAllowOut;
            iAllowMemberCall = _mAllowMemberCall;
        }

        /// <summary>
        /// Sorts the member list in place and returns the group's own list, not a copy, so a caller
        /// that changes the result changes the group.
        /// </summary>
        public List<string> GetExts()
        {
            _mExts.Sort();
            return _mExts;
        }
    }

    /// <summary>
    /// 分机信息sort用
    /// </summary>
    [Serializable]
    public class ExtInfoIndex
    {
        private readonly int _mIExtIndex; //在数组中的区域用来排序

        public ExtInfoIndex(int iExtIndex)
        {
            _mIExtIndex = iExtIndex;
        }

        public int GetExtInfoIndex()
        {
            return _mIExtIndex;
        }
    }
}
