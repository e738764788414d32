/*
 * Keeps the operator's current call in one shared object reached through GetInstance. Setters fill
 * in the call type, number, name, inside or outside line and the two call IDs, and GetStrTalkInfo
 * joins the text parts with an elapsed time that the caller passes in. ClearStrTalkInfo blanks the
 * text parts and the talking flag but leaves the IDs and the start time.
 */
using System;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// 话务员当前通话信息
    /// </summary>
    internal class ExpandInfo
    {
        /// <summary>
        /// Type first and the elapsed time one space after the number's ')': the main window reads
        /// the first three characters (新来电) and the 8-character time back out of this line.
        /// </summary>
        private const string StrTalkInfoFormat = "{0} {1} {2}({3}) {4}";

        /// <summary>
        /// Created on the first GetInstance call and kept for the life of the process; nothing here
        /// replaces or resets it.
        /// </summary>
        private static ExpandInfo _mInstance;

        private string _strTalkType = string.Empty;     //通话类型：新来电、通话中、拨号中、代答、强拆
        private string _strTalkNumber = string.Empty;   //对方号码
        private string _strTalkName = string.Empty;     //对方姓名
        private string _strCallType = string.Empty;     //内线、外线
        private string _id = string.Empty;              //本方呼叫ID
        private string _outsideId = string.Empty;       //对方呼叫ID
        private bool _isTalking;                        //新通话，计时器首次触发时记录开始时间
        /// <summary>
        /// Starts as the time the object was created and changes only through SetDtTalkStart;
        /// ClearStrTalkInfo does not touch it.
        /// </summary>
        private DateTime _dtTalkStart = DateTime.Now;   //通话开始时间

        private ExpandInfo()
        {
        }

        /// <summary>
        /// 获取当前通话信息单例
        /// </summary>
        /// <returns>ExpandInfo实例</returns>
        public static ExpandInfo GetInstance()
        {
            if (_mInstance != null)
            {
                return _mInstance;
            }
            _mInstance = new ExpandInfo();
            return _mInstance;
        }

        /// <summary>
        /// 清除通话信息（呼叫ID保留，保持后取回还要用）
        /// </summary>
        public void ClearStrTalkInfo()
        {
            _strTalkType = string.Empty;
            _strTalkNumber = string.Empty;
            _strTalkName = string.Empty;
            _strCallType = string.Empty;
            // Cleared so that the next call is treated as new and gets a fresh start time.
            _isTalking = false;
        }

        /// <summary>
        /// 主界面显示的通话信息，如"通话中 外线 张三(8001) 00:01:23"
        /// </summary>
        /// <param name="elapsed">通话时长hh:mm:ss</param>
        public string GetStrTalkInfo(string elapsed)
        {
            // With an empty name the line becomes "新来电 外线 (8001) 00:00:05". After ClearStrTalkInfo
            // only "  () " and the elapsed time are left.
            return string.Format(StrTalkInfoFormat, _strTalkType, _strCallType, _strTalkName, _strTalkNumber, elapsed);
        }

        #region getter&&setter

        public string GetStrTalkType()
        {
            return _strTalkType;
        }

        public void SetStrTalkType(string strTalkType)
        {
            // null is stored as empty, so GetStrTalkType never returns null.
            _strTalkType = strTalkType ?? string.Empty;
        }

        public string GetStrTalkNumber()
        {
            return _strTalkNumber;
        }

        public void SetStrTalkNumber(string strTalkNumber)
        {
            _strTalkNumber = strTalkNumber ?? string.Empty;
        }

        public void SetTalkName(string strTalkName)
        {
            // Stored as given, null included; string.Format prints a null argument as nothing.
            _strTalkName = strTalkName;
        }

        public void SetStrCallType(string strCallType)
        {
            _strCallType = strCallType;
        }

        public string GetId()
        {
            return _id;
        }

        public void SetId(string id)
        {
            // Not blanked by ClearStrTalkInfo, so it stays until it is set again.
            _id = id;
        }

        public string GetOutsideId()
        {
            return _outsideId;
        }

        public void SetOutsideId(string outsideId)
        {
            _outsideId = outsideId;
        }

        public bool GetIsTalking()
        {
            return _isTalking;
        }

        public void SetIsTalking(bool isTalking)
        {
            _isTalking = isTalking;
        }

        public DateTime GetDtTalkStart()
        {
            return _dtTalkStart;
        }

        public void SetDtTalkStart(DateTime dtTalkStart)
        {
            _dtTalkStart = dtTalkStart;
        }

        #endregion
    }
}
