/*
 * Holds shared client state in one lazily created instance reached through GetInstance. The state
 * covers login identity, the bound phone and its binding result, talk status, several dial
 * numbers, the locked list, shortcut settings, routes, and call-in, alarm and busy-sound options.
 * Apart from GetInstance, each public method is a plain setter or getter over one private field,
 * with no validation or notification. A read therefore returns the last value written, or the
 * default if nothing was written yet. Most defaults come from the private constructor, and a few
 * come only from field initializers or the language defaults.
 */
using System.Collections.Generic;
using RENRAREN.Entities;
using System.Windows.Forms;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// 公共信息管理
    /// </summary>
    public sealed class CommonMgr
    {
        /// <summary>
        /// Static, so it exists without calling GetInstance and is shared across the process. Being
        /// a field rather than a constant, assignments made at run time take effect for every
        /// reader.
        /// </summary>
        public static int MaxLoginFailTimes = 4;

        /// <summary>
        /// Null until the first GetInstance call creates the object; every later call returns that
        /// same object.
        /// </summary>
        static private CommonMgr _mInstance = null;

        private string _mStrUser;               // 用户名
        private string _mStrPassword;           // 密码
        private string _mStrPhoneNum;           // 绑定话机
        private string _mStrTime;               // 登陆时间
        private bool _mBBindSuccess;            // 绑定状态
        private string _mTransferNum;           // 转接时读取的号码
        private CsExtTalkStatus _mTalkStatus;   // 数字话机状态
        /// <summary>
        /// Starts as an empty list from the constructor. SetLockedList may replace it with any
        /// reference, including null.
        /// </summary>
        private List<string> _mLockedList;      // 管理员锁定状态的话机列表
        /// <summary>
        /// The constructor does not set this, so GetShortCut returns null until SetShortCut has
        /// been called.
        /// </summary>
        private Dictionary<string, int> _mShortCut;     // 快捷键配置值
        private bool _mIsLoginReturn;           // 是否回复登录状态
        private List<RouteEntity> _mRouteList;
        private int _mCurrentVersion;
        /// <summary>
        /// Never set in the constructor, so it reads false until SetIsGroupUpdate is called.
        /// </summary>
        private bool _isGroupUpdate;
        private bool _isAllowCallInPopUp;
        private bool _isAllowCallInMusic;
        private string _callingMusicFile;
        private bool _isShowAlarmReport;
        private bool _isAllowBusySound;
        /// <summary>
        /// The constructor does not touch this, so "Alt" from the initializer stays until
        /// SetModifierKeys replaces it.
        /// </summary>
        private string _strModifierKeys = "Alt";
        /// <summary>
        /// Defaults to true from the initializer only; the constructor leaves it alone.
        /// </summary>
        private bool _isSmartKeyOpen = true;
        private string _forceBreakNum;
        private string _forceInsertNum;
        private string _extenSpyNum;
        private bool _isCancelCallOut = false;
        private string _callOutNum = string.Empty;
        private string _forcebreakMode = "1";
        /// <summary>
        /// Set by neither an initializer nor the constructor, so GetPbxNum returns 0 before
        /// SetPbxNum runs.
        /// </summary>
        private int _mPbxs;

        /// <summary>
        /// 获取公共信息管理实例
        /// </summary>
        /// <returns>唯一实例</returns>
        public static CommonMgr GetInstance()
        {
            // On the first call the field is null, so control falls through to construct the
            // instance. Afterwards the stored object is returned, and all callers read and write
            // the same fields.
            if (null != _mInstance)
            {
                return _mInstance;
            }

            _mInstance = new CommonMgr();
            return _mInstance;
        }

        public void SetPbxNum(int pbxs)
        {
            // Stored as given with no range check; a negative or zero count is kept unchanged.
            _mPbxs = pbxs;
        }

        public int GetPbxNum()
        {
            return _mPbxs;
        }

        /// <summary>
        /// 保存用户名
        /// </summary>
        /// <param name="strUserName">用户名</param>
        public void SetUserName(string strUserName)
        {
            _mStrUser = strUserName;
        }

        /// <summary>
        /// 获得用户名
        /// </summary>
        /// <returns>返回用户名</returns>
        public string GetUserName()
        {
            return _mStrUser;
        }

        /// <summary>
        /// 保存密码
        /// </summary>
        /// <param name="strPass">密码</param>
        public void SetPassword(string strPass)
        {
            _mStrPassword = strPass;
        }

        /// <summary>
        /// 获得密码
        /// </summary>
        /// <returns>返回密码</returns>
        public string GetPassword()
        {
            return _mStrPassword;
        }

        /// <summary>
        /// 保存登陆时间
        /// </summary>
        public void SaveLoginTime(string strTime)
        {
            // The time is kept as the caller's string with no parsing, so its format is whatever
            // the caller passed in.
            _mStrTime = strTime;
        }

        /// <summary>
        /// 获得登陆时间
        /// </summary>
        public string GetLoginTime()
        {
            return _mStrTime;
        }

        /// <summary>
        /// 设置绑定电话
        /// </summary>
        /// <param name="strPhoneNum">绑定话机</param>
        public void SetBindPhone(string strPhoneNum)
        {
            _mStrPhoneNum = strPhoneNum;
        }

        /// <summary>
        /// 获取绑定话机
        /// </summary>
        /// <returns>绑定话机</returns>
        public string GetBindPhone()
        {
            return _mStrPhoneNum;
        }

        /// <summary>
        /// 设定绑定状态
        /// </summary>
        /// <param name="bSuccess">绑定是否成功</param>
        public void SetBindStatus(bool bSuccess)
        {
            // Only records the flag passed in; nothing here checks it against the bound phone
            // number.
            _mBBindSuccess = bSuccess;
        }

        /// <summary>
        /// 获取绑定状态
        /// </summary>
        /// <returns>绑定状态</returns>
        public bool GetBindStatus()
        {
            return _mBBindSuccess;
        }

        /// <summary>
        /// 设置转接号码
        /// </summary>
        public void SetTransferNum(string transferNum)
        {
            _mTransferNum = transferNum;
        }

        /// <summary>
        /// 获取转接号码
        /// </summary>
        public string GetTransferNum()
        {
            return _mTransferNum;
        }

        /// <summary>
        /// 设置话机状态
        /// </summary>
        public void SetTalkStatus(CsExtTalkStatus talkStatus)
        {
            // Replaces the ExtOutline default set by the constructor.
            _mTalkStatus = talkStatus;
        }

        /// <summary>
        /// 获取话机状态
        /// </summary>
        public CsExtTalkStatus GetTalkStatus()
        {
            return _mTalkStatus;
        }

        /// <summary>
        /// 设置强拆号码
        /// </summary>
        public void SetForceBreakNum(string strNum)
        {
            _forceBreakNum = strNum;
        }

        /// <summary>
        /// 获取强拆号码
        /// </summary>
        public string GetForceBreakNum()
        {
            return _forceBreakNum;
        }

        /// <summary>
        /// 设置强插号码
        /// </summary>
        public void SetForceInsertNum(string strNum)
        {
            _forceInsertNum = strNum;
        }

        /// <summary>
        /// 获取强插号码
        /// </summary>
        public string GetForceInsertNum()
        {
            return _forceInsertNum;
        }

        /// <summary>
        /// 设置分机监听号码
        /// </summary>
        public void SetExtenSpyNum(string strNum)
        {
            _extenSpyNum = strNum;
        }

        /// <summary>
        /// 获取分机监听号码
        /// </summary>
        public string GetExtenSpyNum()
        {
            return _extenSpyNum;
        }

        /// <summary>
        /// 设置锁定列表
        /// </summary>
        public void SetLockedList(List<string> lockedList)
        {
            // Stores the caller's list reference itself, not a copy. Later changes the caller
            // makes to that list are visible through GetLockedList.
            _mLockedList = lockedList;
        }

        /// <summary>
        /// 获取锁定列表
        /// </summary>
        public List<string> GetLockedList()
        {
            // Returns the stored list itself, so adding or removing entries changes the shared
            // state seen by every other caller.
            return _mLockedList;
        }

        /// <summary>
        /// 设置快捷键组合
        /// </summary>
        public void SetShortCut(Dictionary<string, int> shortCut)
        {
            // Keeps the caller's dictionary reference. Entries changed through either reference
            // are visible to both.
            _mShortCut = shortCut;
        }

        /// <summary>
        /// 获取快捷键组合
        /// </summary>
        public Dictionary<string, int> GetShortCut()
        {
            // Returns the stored dictionary or null if SetShortCut was never called, so callers
            // must handle null.
            return _mShortCut;
        }

        /// <summary>
        /// 设置修饰键
        /// </summary>
        public void SetModifierKeys(string strModifierKeys)
        {
            _strModifierKeys = strModifierKeys;
        }

        /// <summary>
        /// 获取修饰键
        /// </summary>
        public string GetModifierKeys()
        {
            return _strModifierKeys;
        }

        /// <summary>
        /// 设置快捷键抬头键是否已开启
        /// </summary>
        public void SetIsSmartKeyOpen(bool isSmartKeyOpen)
        {
            _isSmartKeyOpen = isSmartKeyOpen;
        }

        /// <summary>
        /// 获取快捷键抬头键是否已开启
        /// </summary>
        public bool GetIsSmartKeyOpen()
        {
            return _isSmartKeyOpen;
        }

        /// <summary>
        /// 设置登录回复状态
        /// </summary>
        public void SetLoginReturn(bool isLoginReturn)
        {
            _mIsLoginReturn = isLoginReturn;
        }

        /// <summary>
        /// 获取登录回复状态
        /// </summary>
        public bool GetLoginReturn()
        {
            return _mIsLoginReturn;
        }

        /// <summary>
        /// 设置路由信息
        /// </summary>
        public void SetRoutes(List<RouteEntity> reList)
        {
            // Keeps the caller's list reference, so the route list is shared rather than copied.
            _mRouteList = reList;
        }

        /// <summary>
        /// 获取路由信息
        /// </summary>
        public List<RouteEntity> GetRoutes()
        {
            // Before any SetRoutes call, this is the empty list created by the constructor, never
            // null.
            return _mRouteList;
        }

        public void SetCurrentVersion(int version)
        {
            // The value is stored as given; the constructor's 0 is what readers see until this
            // runs.
            _mCurrentVersion = version;
        }

        public int GetCurrentVersion()
        {
            return _mCurrentVersion;
        }

        public void SetIsGroupUpdate(bool isGroupUpdate)
        {
            _isGroupUpdate = isGroupUpdate;
        }

        public bool GetIsGroupUpdate()
        {
            return _isGroupUpdate;
        }

        public void SetAllowCallInPopUp(bool isAllow)
        {
            _isAllowCallInPopUp = isAllow;
        }

        public bool GetAllowCallInPopUp()
        {
            return _isAllowCallInPopUp;
        }

        public void SetAllowCallInMusic(bool isAllow)
        {
            _isAllowCallInMusic = isAllow;
        }

        public bool GetAllowCallInMusic()
        {
            return _isAllowCallInMusic;
        }

        public void SetCallingMusicFile(string musicFile)
        {
            _callingMusicFile = musicFile;
        }

        public string GetCallingMusicFile()
        {
            return _callingMusicFile;
        }

        public void SetIsShowAlarmReport(bool isShow)
        {
            _isShowAlarmReport = isShow;
        }

        public bool GetIsShowAlarmReport()
        {
            return _isShowAlarmReport;
        }

        public void SetAllowBusySound(bool isAllow)
        {
            _isAllowBusySound = isAllow;
        }

        public bool GetAllowBusySound()
        {
            return _isAllowBusySound;
        }

        public void SetCancelCallOutStatus(bool b)
        {
            // The initializer and the constructor both start this flag at false.
            _isCancelCallOut = b;
        }

        public bool GetCancelCallOutStatus()
        {
            return _isCancelCallOut;
        }

        public void SetCallOutNum(string strNum)
        {
            // Starts as an empty string, so GetCallOutNum never returns null unless null is set
            // here.
            _callOutNum = strNum;
        }

        public string GetCallOutNum()
        {
            return _callOutNum;
        }

        public void SetForceBreakMode(string mode)
        {
            // Accepts any string; only "1" is set as the default, by both the initializer and the
            // constructor.
            _forcebreakMode = mode;
        }

        public string GetForceBreakMode()
        {
            return _forcebreakMode;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        private CommonMgr()
        {
            // String fields start empty rather than null, so getters can be compared or
            // concatenated safely before any setter runs.
            _mStrUser = string.Empty;
            _mStrPassword = string.Empty;
            _mStrPhoneNum = string.Empty;
            _mStrTime = string.Empty;
            _mBBindSuccess = false;
            _mTransferNum = string.Empty;
            // The talk status starts at ExtOutline until SetTalkStatus changes it.
            _mTalkStatus = CsExtTalkStatus.ExtOutline;
            _mIsLoginReturn = false;
            // Empty lists are created here so the route and locked-list getters return an
            // enumerable object even before their setters run.
            _mRouteList = new List<RouteEntity>();
            _mLockedList = new List<string>();
            // Version 0 is the starting value before SetCurrentVersion is called.
            _mCurrentVersion = 0;

            // By default call-in popups are on, call-in music is off and no music file is set.
            _isAllowCallInPopUp = true;
            _isAllowCallInMusic = false;
            _callingMusicFile = string.Empty;
            
            // Alarm reports start hidden.
            _isShowAlarmReport = false;

            // The busy sound starts enabled.
            _isAllowBusySound = true;

            // These values repeat the field initializers. The constructor body runs after the
            // initializers, so the assignments here are the values that remain.
            _isCancelCallOut = false;

            _forceBreakNum = string.Empty;
            _forceInsertNum = string.Empty;
            _callOutNum = string.Empty;
            // Same "1" as the initializer for _forcebreakMode; any change to the default must be
            // made in both places to keep them consistent.
            _forcebreakMode = "1";
        }
    }
}
