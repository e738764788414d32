using System.Windows;
using System.Collections.ObjectModel;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// 数据库设置的数据类
    /// </summary>
    public class SetHistoryInfo
    {
        /// <summary>
        /// 序号
        /// </summary>
        public string SetNo { get; set; }
        /// <summary>
        /// 分机号或者值守任务号
        /// </summary>
        public string ExtNum { get; set; }
        /// <summary>
        /// 设置类型
        /// </summary>
        public string SetContent { get; set; }
        /// <summary>
        /// 设置时间
        /// </summary>
        public string SetTime { get; set; }
        /// <summary>
        /// 设置人
        /// </summary>
        public string SetOparator { get; set; }
        /// <summary>
        /// 操作内容
        /// </summary>
        public string OperateContentToolTip { get; set; }
        /// <summary>
        /// 初始化 <see cref="T:SetHistoryInfo"/> 类的新实例。
        /// </summary>
        /// <param name="iSetNo">序号。</param>
        /// <param name="strExtNum">分机号或者值守任务号。</param>
        /// <param name="strSetContent">设置类型。</param>
        /// <param name="strSetTime">The STR set time.</param>
        /// <param name="strSetOperator">设置人。</param>
        /// <param name="contentTip">操作内容。</param>
        public SetHistoryInfo(string iSetNo, string strExtNum, string strSetContent, string strSetTime, string strSetOperator, string contentTip)
        {
            // Every field is stored as given; nothing is parsed or checked, so the time and number
            // stay display text.
            SetNo = iSetNo;
            ExtNum = strExtNum;
            SetContent = strSetContent;
            SetTime = strSetTime;
            SetOparator = strSetOperator;
            OperateContentToolTip = contentTip;
        }
    }
    /// <summary>
    /// 用于组查看列表显示的数据类
    /// </summary>
    public class SetHistoryListSource : ObservableCollection<SetHistoryInfo>
    {
        /// <summary>
        /// Adds to set history list.
        /// </summary>
        /// <param name="iSetNo">The i set no.</param>
        /// <param name="strExtNum">The STR ext num.</param>
        /// <param name="strSetContent">Content of the STR set.</param>
        /// <param name="strSetTime">The STR set time.</param>
        /// <param name="strSetOperator">The STR set operator.</param>
        /// <param name="contentTip">The content tip.</param>
        /// <returns></returns>
        public bool AddToSetHistoryList(string iSetNo, string strExtNum, string strSetContent, string strSetTime, string strSetOperator, string contentTip)
        {
            // Always returns true; items are appended in call order with no duplicate check.
            Add(new SetHistoryInfo(iSetNo, strExtNum, strSetContent, strSetTime, strSetOperator, contentTip));
            return true;
        }
    }
}
