/*
 * Holds do-not-disturb status rows in an observable collection. The row constructor turns a status
 * code and time range into display text for the status, the period and the action label. The
 * list's remove and insert methods follow the same position-based pattern as the alarm list.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Schema;


namespace RENRAREN.Utilities
{
    public class PhoneDndStatusInfo
    {
        /// <summary>
        /// strPhoneStatus decides the texts: "1" means enabled with the action "查看", "0" means not
        /// enabled with "设置", and any other value gives "未知" unless the row has no phone number and
        /// setting is disabled.
        /// </summary>
        public PhoneDndStatusInfo(string strPhoneNum, string strGroupName, string strPhoneStatus, 
            string strStart, string strEnd, bool isEnableSet,bool isEnableCancel)
        {
            PhoneNum = strPhoneNum;
            GroupName = strGroupName;
            StrStart = strStart;
            StrEnd = strEnd;
            EnableSet = isEnableSet;
            EnableCancel = isEnableCancel;
            if (strPhoneStatus == "1")
            {
                SetOperationName = "查看";
                PhoneStatus = "已开启";

                // An end time containing "0000", equal to the Unix epoch string, or empty is shown
                // as a permanent period. Otherwise, for example with start "2020-01-01 08:00:00"
                // and end "2020-01-01 18:00:00", the period reads "2020-01-01 08:00:00 至
                // 2020-01-01 18:00:00".
                if (StrEnd.Contains("0000") || StrEnd == "1970-01-01 00:00:00" || strEnd.Length == 0)
                {
                    DndPeriod = "永久";
                    return;
                }
                DndPeriod = string.Format("{0} 至 {1}", StrStart, StrEnd);
                return;
            }
            
            if (strPhoneStatus == "0")
            {
                SetOperationName = "设置";
                PhoneStatus = "未开启";
                DndPeriod = "无";
                return;
            }
            // For a row with an empty phone number and setting disabled, strStart is shown as the
            // period text and PhoneStatus is left null.
            if (strPhoneNum.Length == 0 && !isEnableSet)
            {
                SetOperationName = "设置";
                DndPeriod = strStart;
                return;
            }
            SetOperationName = "设置";
            PhoneStatus = "未知";
            DndPeriod = "未知";
        }

        public string PhoneNum { get; set; }

        public string GroupName { get; set; }

        public string PhoneStatus { get; set; }

        public string StrStart { get; set; }

        public string StrEnd { get; set; }

        public bool EnableSet { get; set; }

        public bool EnableCancel { get; set; }

        public string DndPeriod { get; set; }

        public string SetOperationName { get; set; }
    }

    public class PhoneDndStatusListSource : ObservableCollection<PhoneDndStatusInfo>
    {
        /// <summary>
        /// Always returns true after the row is appended.
        /// </summary>
        public bool AddToPhoneDndStatusList(string strPhoneNum,string strGroupName, string strPhoneStatus,
            string strStart, string strEnd, bool isEnableSet, bool isEnableCancel)
        {
            Add(new PhoneDndStatusInfo(strPhoneNum, strGroupName, strPhoneStatus, strStart, strEnd, isEnableSet,isEnableCancel));
            return true;
        }

        //根据手机号码删除记录，返回其位置
        public int RemoveInfo(string strPhone)
        {
            // Uses the same position rule as the alarm list: a match returns its index, and no
            // match returns -1.
            int result = -1;
            foreach (var item in Items)
            {
                result++;
                if (item.PhoneNum == strPhone)
                {
                    Remove(item);
                    return result;
                }
            }
            return -1;
        }
        //在指定位置插入记录
        public void InsertInfo(int index, PhoneDndStatusInfo info)
        {
            // Like the alarm list, this puts a row back at the position RemoveInfo returned. index
            // must lie between 0 and Count, or InsertItem throws ArgumentOutOfRangeException.
            InsertItem(index, info);
        }
    }
}
