/*
 * Holds wake-up alarm rows in an observable collection, so a bound WPF list updates as rows are
 * added, removed or inserted. RemoveInfo reports the position it removed from, and InsertInfo can
 * put a row back at that position.
 */
using System.Collections.ObjectModel;
using System.Linq;


namespace RENRAREN.Utilities
{
    //起床闹钟

    public class AlarmClockStatusInfo
    {
        /// <summary>
        /// b1 becomes EnableStatus and b2 becomes EnableCancelStatus, which are the enabled flags
        /// for the row's action and cancel actions.
        /// </summary>
        public AlarmClockStatusInfo(string strPhoneNum, string strGroupName, string strWarningToneTime, string strWarningToneResult, string strPhoneAction, 
            string strPhoneActionCancel, bool b1, bool b2, string strAlarmClockTimeTip)
        {
            PhoneNum = strPhoneNum;
            GroupName = strGroupName;
            WarningToneTime = strWarningToneTime;
            WarningToneResult = strWarningToneResult;
            PhoneAction = strPhoneAction;
            PhoneActionCancel = strPhoneActionCancel;
            EnableStatus = b1;
            EnableCancelStatus = b2;
            AlarmClockTimeToolTip = strAlarmClockTimeTip;
        }

        public string PhoneNum { get; set; }

        public string GroupName { get; set; }

        public string WarningToneTime { get; set; }

        public string WarningToneResult { get; set; }

        public string PhoneAction { get; set; }

        public string PhoneActionCancel { get; set; }

        public bool EnableStatus { get; set; }

        public bool EnableCancelStatus { get; set; }

        public string AlarmClockTimeToolTip { get; set; }
    }

   public class AlarmClockStatusListSource : ObservableCollection<AlarmClockStatusInfo>
    {
        /// <summary>
        /// Returns true in every case, so the result carries no information.
        /// </summary>
        public bool AddToAlarmClockStatusList(string strPhoneNum, string strGroup, string strWarningToneTime, string strWarningToneResult, string strPhoneAction,  string strPhoneActionCancel, 
            bool b1, bool b2, string strAlarmClockTimeTip)
        {
            Add(new AlarmClockStatusInfo(strPhoneNum, strGroup, strWarningToneTime, strWarningToneResult, strPhoneAction, strPhoneActionCancel,  b1, b2, strAlarmClockTimeTip));
            return true;
        }

        /// <summary>
        /// pNum is a zero-based row position; ElementAt throws ArgumentOutOfRangeException when it
        /// is past the end.
        /// </summary>
        public string GetAlarmClockPhoneNum(int pNum)
        {
            AlarmClockStatusInfo info = Items.ElementAt(pNum);
            return info.PhoneNum;
        }

        /// <summary>
        /// Returns the row's GroupName field at zero-based position pNum.
        /// </summary>
        public string GetAlarmClockPhoneName(int pNum)
        {
            AlarmClockStatusInfo info = Items.ElementAt(pNum);
            return info.GroupName;
        }

        //根据手机号码删除记录，返回其位置
        public int RemoveInfo(string strPhone)
        {
            // Returns the zero-based position of the removed row. For example, a match on the
            // third row returns 2. With no match it returns -1.
            int result = -1;
            foreach (var item in Items)
            {
                result++;
                if (item.PhoneNum == strPhone)
                {
                    // Removing inside the foreach is followed at once by a return, so the loop
                    // never continues over the changed collection.
                    Remove(item);
                    return result;
                }
            }
            return -1;
        }
        //在指定位置插入记录
        public void InsertInfo(int index,AlarmClockStatusInfo info)
        {
            // Calls the protected InsertItem directly, which still raises CollectionChanged. index
            // must be between 0 and Count, so a -1 from RemoveInfo throws
            // ArgumentOutOfRangeException here.
            InsertItem(index, info);
        }
    }
}
