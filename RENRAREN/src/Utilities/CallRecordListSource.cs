/*
 * Stores call records as plain string fields in an observable collection for binding. Each record
 * is built once from ten strings, and the only list operation is appending a record.
 */
using System.Collections.ObjectModel;

namespace RENRAREN.Utilities
{
    public class CallRecordInfo
    {
        /// <summary>
        /// Parameter order puts call result before call direction; each is assigned to its matching
        /// property.
        /// </summary>
        public CallRecordInfo(string iCallNo, string strSrcNum, string strDstNum, string strStartTime, string strEndTime, string strCallResult,
            string strCallDirection, string strCallType, string strCallId, string strSrviceType)
        {
            CallNo = iCallNo;
            SrcNum = strSrcNum;
            DstNum = strDstNum;
            StartTime = strStartTime;
            EndTime = strEndTime;
            CallDirection = strCallDirection;
            CallResult = strCallResult;
            CallType = strCallType;
            CallId = strCallId;
            ServiceType = strSrviceType;
        }

        public string CallNo { get; set; }

        public string SrcNum { get; set; }

        public string DstNum { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public string CallDirection { get; set; }

        public string CallResult { get; set; }

        public string CallType { get; set; }

        public string CallId { get; set; }

        public string ServiceType { get; set; }
    }

    public class CallRecordListSource : ObservableCollection<CallRecordInfo>
    {
        /// <summary>
        /// Always returns true after appending the record to the end of the list.
        /// </summary>
        public bool AddToCallRecordList(string iCallNo, string strSrcNum, string strDstNum, string strStartTime, string strEndTime, string strCallResult, string strCallDirection,
            string callType, string strCallId, string strSrviceType)
        {
            Add(new CallRecordInfo(iCallNo, strSrcNum, strDstNum, strStartTime, strEndTime, strCallResult, strCallDirection, callType, strCallId, strSrviceType));
            return true;
        }
    }
}
