namespace RENRAREN.Utilities
{
    /// <summary>
    /// 来电方式
    /// </summary>
    public enum CsActionType
    {
        /// <summary>
        /// Values follow on from CallIn = 0, so inserting a member renumbers every one after it.
        /// </summary>
        CallIn = 0,           //来电
        DialOut,              //外拨
        AlarmClock,           //闹钟
        Normal,               //UI显示控制
        LoadComplete,         //系统初始化
        CallLog = 0,          //通话记录（同CallIn，来电行带可点的号码）
    }

    /// <summary>
    /// 坐席各指示灯状态
    /// </summary>
    public enum CsExtStatus
    { 
        /// <summary>
        /// Values are fixed explicitly; changing one alters how the numeric status maps to an
        /// indicator state.
        /// </summary>
        ExtOutLine=0,            //分机不在线
        ExtAvailable=1,          //通话状态为空闲，可拨号
        ExtInuse=2,              //摘机,听摘机拨号音
        ExtDial=3,               //分机正在拨号
        ExtRingback=4,           //呼出等回铃
        ExtRing=5,               //有来电响
        ExtTalking=6,            //正在通话
        ExtBusy=7,               //分机正忙
        ExtInuseDial=8,          //听摘机拨号音
        ExtCallin=9,             //分机有来电（发送消息，显示来电号码）
        ExtAlarmClock=10,        //响闹钟
        ExtOffline=0,            //分机离线（同ExtOutLine，未知分机也按离线显示）
        ExtDnd=11,               //免打扰
        ExtIdle=12,              //空闲
        ExtNotExisted=13,        //分机不存在
        ExtTransfer=14,          //转接中
        ExtUnavailable=15,       //不可用
        ExtUnknown=16,           //未知
        /// <summary>
        /// 65536 is a single high bit set apart from the small status codes, so it can be tested on
        /// its own.
        /// </summary>
        ExtMute=65536            //临时禁言状态
    };

    /// <summary>
    /// 录音、强插/监听等特殊功能
    /// </summary>
    public enum CsExtTalkStatus
    {
        ExtOutline = 0,         //分机不在线
        ExtForceInsert = 1,     //分机通话被强插
        ExtForceBreak = 2,      //分机通话被强拆
        ExtPickUp = 3,          //分机通话被电话代答
        ExtSpy = 4              //分机被监听
    };

    /// <summary>
    /// 通话权限
    /// </summary>
    public enum CsExtLimit
    { 
        /// <summary>
        /// Members are ordered from least to most calling reach, with 0 meaning the limit is not
        /// known.
        /// </summary>
        ExtLimitUnknown = 0,
        ExtLimitPbx = 1,             //不能直接外拨，只能由前台或总络台转拨
        ExtLimitInteral = 2,         //只能拨打内线、1200、1210、112、1100、总机等特殊号码
        ExtLimitCity = 3,            //只能打本地，可以使用本地长途、本地移动、本地小灵通
        ExtLimitNational = 4,        //可以打本省国内长途和本地
        ExtLimitInterNational = 5,   //可以打国际长途和国内长途和本地
        ExtLimitNone = 6             //未带权限（入住时按ExtLimitPbx保存）
    };

    /// <summary>
    /// 免打扰状态
    /// </summary>
    public enum CsExtDndStatus
    {
        /// <summary>
        /// -1 stands for unknown, so 0 keeps the meaning "cancelled" instead of "not set".
        /// </summary>
        ExtDndUnknown = -1,     //未知
        ExtDndCancel = 0,       //取消
        ExtDndSet = 1,          //允许免打扰
        ExtDndNone = 0          //无免打扰，即取消（同ExtDndCancel）
    }

    /// <summary>
    /// 是否使用该分机
    /// </summary>
    public enum CsExtUse
    { 
        /// <summary>
        /// -1 stands for unknown, so 0 keeps the meaning "not used".
        /// </summary>
        ExtUseUnknown = -1,     //未知
        ExtUseNo = 0,           //不使用
        ExtUseYes = 1           //使用
    }

    /// <summary>
    /// 分机夜间服务目标类型
    /// </summary>   
    public enum CsExtNightTransferType
    {
        /// <summary>
        /// Values are not consecutive; keep 2 and 6 exactly as they are, since they are the numbers
        /// assigned to the target types.
        /// </summary>
        ExtNightTransferUnknown = 0,    //未知
        ExtNightTransferExt = 2,        //分机
        ExtNightTransferQueue = 6       //队列
    }

    /// <summary>
    /// 分机呼叫类型
    /// </summary>
    public enum CsCallStatus
    {
        CallUnknown = 0,    //未知
        CallNew = 1,        //新呼叫
        CallBack = 2        //回呼
    }

    /// <summary>
    /// 即时对话的类型
    /// </summary>
    public enum CsInstantContentType
    {
        Error = 0,
        BroadCast = 1,      //呼叫全体
        Queue = 2,          //呼叫部门
        PersonalOut = 3,    //呼出
        PersonalIn = 4      //呼入
    }

    /// <summary>
    /// 坐席集中音乐广播范围
    /// </summary>
    public enum CsSyncScope
    {
        /// <summary>
        /// Values follow on from AllClient = 0, so keep the existing order when adding a scope.
        /// </summary>
        AllClient = 0,          //全体坐席
        SameClient,             //相同坐席  
        QueueClient,            //指定部门坐席
        SimpleClient,           //单个坐席
    }

    /// <summary>
    /// 相关操作类型
    /// </summary>
    public enum CsOperateType
    {
        Setting = 0,
        Add,
        Delete,
        Edit,
        All,
    }

    /// <summary>
    /// 队列中呼叫的操作（按名称与CallInfo.CallOperation比较）
    /// </summary>
    public enum CsCallOpertion
    {
        Switch,     //转接
        Resume,     //恢复保持
        Answer,     //应答
    }

    /// <summary>
    /// 同步消息的操作类型
    /// </summary>
    public enum CsMessageListType
    {
        /// <summary>
        /// 1 is the operate type InstantMsg sends with every instant message.
        /// </summary>
        Normal = 1,     //普通即时消息
    }

    /// <summary>
    /// 日志查询类别
    /// </summary>
    public enum QueryCategory
    {
        /// <summary>
        /// The operation log is category 5; the alarm result query starts at 6, the value
        /// AlarmClockDlg holds before its first search, with "全部" selected.
        /// </summary>
        NormalAlarm = 6,    //全部叫醒记录
        SuccessAlarm = 7,   //叫醒成功
        FailedAlarm = 8,    //叫醒失败
    }

    /// <summary>
    /// 软件版本（LoginWindow.GetVersion按授权设置，0为标准版）
    /// </summary>
    public enum VersionFunction
    {
        Mini = -1,          //简约版
        Enhancement = 1,    //加强版
        HotelSpecial = 2,   //酒店专用版（叫醒、留言）
    }
}
