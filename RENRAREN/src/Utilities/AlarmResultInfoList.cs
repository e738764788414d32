using System;
using System.Windows;
using System.Collections.ObjectModel;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// 用于存放告警结果的类
    /// </summary>
    public class AlarmResultInfo
    {
        /// <summary>
        /// Gets or sets the ext num.用户号
        /// </summary>
        /// <value>The ext num.</value>
        public String ExtNum { get; set; }
        /// <summary>
        /// Gets or sets the name of the group.分组名
        /// </summary>
        /// <value>The name of the group.</value>
        public String GroupName { get; set; }
        /// <summary>
        /// Gets or sets the alarm time.告警时间
        /// </summary>
        /// <value>The alarm time.</value>
        public String AlarmTime { get; set; }
        /// <summary>
        /// Gets or sets the result.告警结果
        /// </summary>
        public String Result { get; set; }

        /// <summary>
        /// 初始化 <see cref="T:AlarmResultInfo"/> class.构造函数
        /// </summary>
        /// <param name="strExtNum">The STR ext num.</param>
        /// <param name="strGroupName">Name of the STR group.</param>
        /// <param name="strAlarmTime">The STR alarm time.</param>
        /// <param name="strResult">The STR result.</param>
        public AlarmResultInfo(string strExtNum, string strGroupName, string strAlarmTime, string strResult)
        {
            // Values are stored as given, with no parsing of the alarm time.
            ExtNum = strExtNum;
            GroupName = strGroupName;
            AlarmTime = strAlarmTime;
            Result = strResult;
        }
    }
    /// <summary>
    /// 用于存放调度查看界面告警结果的ObservableCollection
    /// </summary>
    public class AlarmResultInfoSource : ObservableCollection<AlarmResultInfo>
    {
        /// <summary>
        /// Always returns true; entries are appended with no duplicate check on the extension.
        /// </summary>
        public bool AddToAlarmResultSource(string strExtNum, string strGroupName, string strAlarmTime, string strResult)
        {
            Add(new AlarmResultInfo(strExtNum, strGroupName, strAlarmTime, strResult));
            return true;

        }

        public int RemoveInfo(string strPhone)
        {
            // Starting at -1 and counting before the test makes the returned value the zero-based
            // index of the match.
            int index = -1;
            foreach (var obj in Items)
            {
                index++;
                if (obj.ExtNum == strPhone)
                {
                    // Only the first entry for this extension is removed, and returning at once
                    // avoids enumerating after the change.
                    Remove(obj);
                    return index;
                }
            }
            // With no match -1 is returned, whatever the size of the collection.
            return -1;
        }
        public void InsertInfo(int index, AlarmResultInfo info)
        {
            // InsertItem raises the Add notification, so an entry taken out by RemoveInfo can be
            // put back at the index it returned.
            InsertItem(index, info);
        }
    }

    public class AddressInfo
    {
        public string FileName { get; set; }
        public bool EnableDown { get; set; }
        public string FontColor { get; set; }

        public AddressInfo(string fileName, bool enableDown, string color)
        {
            FileName = fileName;
            EnableDown = enableDown;
            FontColor = color;
        }
    }
    public class AddressListInfoSource : ObservableCollection<AddressInfo>
    {
        public bool AddToAddressListSource(string strFileName, bool isEnabledDown, string color)
        {
            // Always returns true; the file name is not checked for duplicates.
            Add(new AddressInfo(strFileName, isEnabledDown, color));
            return true;
        }
    }
}
