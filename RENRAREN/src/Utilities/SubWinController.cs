/*
 * A single shared instance that records, for each sub-window, whether it is currently shown. It
 * also holds one reference to a call-record dialog. Each flag changes only through its own setter,
 * and each getter returns the last value set. Flags start false until a setter is called. The
 * instance opens and closes no windows itself. The call-record dialog reference is stored and
 * handed back unchanged.
 */
using RENRAREN.Modules.LogQuery;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// Program Window's Controller
    /// </summary>
    public sealed class SubWinController
    {
        /// <summary>
        /// Holds the call-record dialog given to SetCallRecordWinObject; it is null until that is
        /// called.
        /// </summary>
        private CallRecordDlg _dlg;

        // AlarmWin,DndWin,ExtenRightsWin,NightService,GroupManage,CallRecordWin,OperationLogWin
        private bool _isAlarmWinShow;

        private bool _isInstantMsgWinShow;

        private bool _isCallRecordWinShow;

        // Do not disturb Win
        private bool _isDndWinShow;

        private bool _isExtenRightsWinShow;

        // Other win
        private bool _isGroupManageWinShow;

        private bool _isNightServiceWinShow;

        private bool _isOperationLogWinShow;

        /// <summary>
        /// Created on the first GetInstance call and reused for every later call.
        /// </summary>
        private static SubWinController mInstance;

        public static SubWinController GetInstance()
        {
            // The null-coalescing assignment builds the instance only when none exists yet, and
            // every later call returns that same object.
            return mInstance ?? (mInstance = new SubWinController());
        }

        /// <summary>
        /// Because the constructor is private, the shared instance can be obtained only through
        /// GetInstance.
        /// </summary>
        private SubWinController()
        {
            _isInstantMsgWinShow = false;
            _dlg = null;
        }

        #region Alarm win

        /// <summary>
        /// Each Set/Get pair stores and returns a single flag; no two flags share storage, so
        /// setting one leaves all the others unchanged.
        /// </summary>
        public void SetAlarmWinShow(bool b)
        {
            _isAlarmWinShow = b;
        }

        public bool GetAlarmWinShow()
        {
            return _isAlarmWinShow;
        }

        #endregion Alarm win

        #region Do not disturb

        /// <summary>
        /// Set DND window's Show status,whether is show or not.
        /// </summary>
        /// <param name="b"></param>
        public void SetDndWinShow(bool b)
        {
            _isDndWinShow = b;
        }

        /// <summary>
        /// Get whether the DND window is show or not.
        /// </summary>
        /// <returns></returns>
        public bool GetDndWinShow()
        {
            return _isDndWinShow;
        }

        #endregion Do not disturb

        #region Other

        public void SetExtenRightsWinShow(bool b)
        {
            _isExtenRightsWinShow = b;
        }

        public bool GetExtenRightsWinShow()
        {
            return _isExtenRightsWinShow;
        }

        public void SetNightServiceWinShow(bool b)
        {
            _isNightServiceWinShow = b;
        }

        public bool GetNightServiceWinShow()
        {
            return _isNightServiceWinShow;
        }

        public void SetGroupManageWinShow(bool b)
        {
            _isGroupManageWinShow = b;
        }

        public bool GetGroupManageWinShow()
        {
            return _isGroupManageWinShow;
        }

        public void SetCallRecordWinShow(bool b)
        {
            _isCallRecordWinShow = b;
        }

        public bool GetCallRecordWinShow()
        {
            return _isCallRecordWinShow;
        }

        public void SetOperationLogWinShow(bool b)
        {
            _isOperationLogWinShow = b;
        }

        public bool GetOperationLogWinShow()
        {
            return _isOperationLogWinShow;
        }

        public void SetInstantMsgWinShow(bool b)
        {
            _isInstantMsgWinShow = b;
        }

        public bool GetInstantMsgWinShow()
        {
            return _isInstantMsgWinShow;
        }

        /// <summary>
        /// The argument is stored as given, null included, and GetCallRecordWinObject returns that
        /// same reference.
        /// </summary>
        public void SetCallRecordWinObject(CallRecordDlg dlg)
        {
            _dlg = dlg;
        }

        public CallRecordDlg GetCallRecordWinObject()
        {
            return _dlg;
        }

        #endregion Other
    }
}
