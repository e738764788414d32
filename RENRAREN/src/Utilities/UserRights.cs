namespace RENRAREN.Utilities
{
    /// <summary>
    /// 保存用户权限
    /// </summary>
    public static class UserRights
    {
        //通话记录查询
        public static bool IsAllowCallLogQuery = false;
        //操作记录查询
        public static bool IsAllowOperationLogQuery = false;
        //定时提醒
        public static bool IsAllowSetAlarm = false;
        //免打扰
        public static bool IsAllowSetDnd = false;
        //权限限制
        public static bool IsAllowSetRights = false;
        //可修改坐席名称
        public static bool IsAllowEditExtenName = false;
        //管理联系组
        public static bool IsAllowManageGroup = false;
        //导出联系人到文件
        public static bool IsAllowExportAddress = false;
        //夜间服务设定
        public static bool IsAllowSetNightServiceExten = false;
        //隐藏分机
        public static bool IsAllowHiddenExten = false;
        //强插功能
        public static bool IsAllowForceInsert = false;
        //强拆功能
        public static bool IsAllowForceBreak = false;
        //转接功能
        public static bool IsAllowTransSwitch = false;
        //振铃电话创建功能
        public static bool IsAllowTone = false;
        //监听功能
        public static bool IsAllowExtenSpy = false;
        //公司通讯录名称
        public static bool IsAllowCompanyAddress = false;
    }
}
