/*
 * Holds call-related helpers: a mapping from two call states to display text, and an observable
 * waiting queue of calls keyed by phone number. Queue lookups scan in order and act only on the
 * first row whose PhoneNum matches exactly. The two empty collection classes give
 * ObservableCollection of object and of string their own type names.
 */
using System.Collections.ObjectModel;
using System.Linq;

//CallUtils
//通话状态定义

namespace RENRAREN.Utilities
{
    public  class CallUtils
    {
        /// <summary>
        /// Only CallNew and CallBack have text; every other status returns an empty string.
        /// </summary>
        public static string GetCallStatus(CsCallStatus eStatus)
        {
            string str = string.Empty;
            if (eStatus == CsCallStatus.CallNew)
            {
                str = "新来电";
            }
            else if(eStatus == CsCallStatus.CallBack)
            {
                str = "失败返回";
            }
            return str;
        }
    }

    /// <summary>
    /// 呼叫信息
    /// </summary>
    public   class CallInfo
    {
        public string PhoneNum { get; set; }
        public string CallTime { get; set; }
        public string OperationName { get; set; }
        public string CallOperation { get; set; }
        public string Id { get; set; }
        public string CalleeId { get; set; } //被叫方操作ID
        public CallInfo(string strPhoneNum, string strCallTime, string strOperationName, string strCallOperation, string strId,string strCalleeId)
        {
            PhoneNum = strPhoneNum;
            CallTime = strCallTime;
            OperationName = strOperationName;
            CallOperation = strCallOperation;
            Id = strId;
            CalleeId = strCalleeId;
        }


    }

    /// <summary>
    /// 呼叫队列
    /// </summary>
    public class CallWaitQueueSource : ObservableCollection<CallInfo>
    {
        /// <summary>
        /// strCallerId is stored in Id and strCalleeId in CalleeId. The method always returns true.
        /// </summary>
        public bool AddToQueue(string strPhoneNum, string strCallTime, string strOperationName, string strCallOperation, string strCallerId,string strCalleeId)
        {
            this.Add(new CallInfo(strPhoneNum, strCallTime, strOperationName, strCallOperation, strCallerId, strCalleeId));
            return true;
        }

        /// <summary>
        /// Removes only the first row with the number, so any later duplicates stay in the queue;
        /// returns false when none match.
        /// </summary>
        public bool RemoveFromQueue(string strPhoneNum)
        {
            int nCounter;
            bool bIsExist = false;
            for (nCounter = 0; nCounter < this.Count; nCounter++)
            {
                CallInfo info = Items.ElementAt(nCounter);
                if (info.PhoneNum == strPhoneNum)
                {
                    bIsExist = true;
                    break;
                }
            }

            if (bIsExist == true)
            {
                this.RemoveAt(nCounter);
                return true;
            }
            return false;
        }

        public bool ContainsNum(string strNum)
        {
            for (int nCounter = 0; nCounter < this.Count; nCounter++)
            {
                CallInfo info = Items.ElementAt(nCounter);

                if (info.PhoneNum == strNum)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the CalleeId of the first matching row, not its Id, or an empty string when the
        /// number is not queued.
        /// </summary>
        public string GetNumId(string strNum)
        {
            for (int nCounter = 0; nCounter < this.Count; nCounter++)
            {
                CallInfo info = Items.ElementAt(nCounter);

                if (info.PhoneNum == strNum)
                {
                    return info.CalleeId;
                }
            }
            return string.Empty;
        }
    }


    class ObjectCollections : ObservableCollection<object>
    {

    }

    class StringCollections : ObservableCollection<string>
    {

    }
}
