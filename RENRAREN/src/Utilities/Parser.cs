/*
 * Converts the delimited strings received from the operator data service into lists and display
 * text. Most public methods split on '&' into records, drop blank records, and either keep each
 * record or split it again on ',' or '*'. ParseSetHistory goes further: the fifth '*' field of a
 * history record has the form type:content. GetOperateContent maps that type to a private
 * formatter, which returns a two-element array of a short summary and a longer detail text.
 * ParseRoutes returns nothing; it builds route entities and passes them to CommonMgr.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// 解析话务员数据服务信息
    /// </summary>
    internal class Parser
    {
        //叫醒信息
        private const string AlarmClockInfo = "叫醒{0}      : 开始时间={1} 叫醒周期={2}分钟 叫醒次数={3} 叫醒天数={4}天";
        //话务员设置
        private const string ExtenPermission = "exten_permission";
        private const string ExtenName = "exten_name";
        private const string ExtenDnd = "exten_DND";
        private const string ExtenCheckIn = "exten_checkin";
        private const string ExtenCheckOut = "exten_checkout";
        private const string ExtenChangeRoom = "exten_chgroom";
        private const string ExtenClock = "exten_clock";
        
        private const string JoinGroup = "joingroup";
        private const string QuitGroup = "quitgroup";
        private const string GroupCreate = "group_create";
        private const string GroupDelete = "group_del";
        private const string GroupEdit = "group_chg";
        private const string GroupDnd = "group_DND";
        private const string GroupClock = "group_clock";
        private const string GroupPermission = "group_permission";
        private const string GroupRelevance = "group_relevance";
        
        private const string NightExtenSet = "night_exten_set";
        private const string RenrarenStatus = "Otscstatus";

        /// <summary>
        /// The {0} in these titles receives StrExten or StrGroup, naming whether an extension or a
        /// group was set.
        /// </summary>
        private const string StrSetExtenDnd = "设置{0}免打扰";
        private const string StrCancelExtenDnd = "取消{0}免打扰";

        private const string StrExtenCheckIn = "分机入住";
        private const string StrExtenCheckOut = "分机退房";

        private const string StrSetExtenClock = "设置{0}叫醒";
        private const string StrCancelExtenClock = "取消{0}叫醒";

        private const string StrJoinGroup = "分机加入组\"{0}\"";
        private const string StrQuitGroup = "分机退出组\"{0}\"";
        private const string StrGroupCreate = "创建分组\"{0}\"";
        private const string StrGroupDelete = "删除分组\"{0}\"";
        private const string StrGroupEdit = "修改分组{0}";
        private const string StrGroupRelevance = "分组关联";
        
        /// <summary>
        /// These are matched against the first comma field of DND and clock content; any other
        /// value leaves both result strings null.
        /// </summary>
        private const string StrSet = "set";
        private const string StrCancel = "cancel";
        //话务员状态
        private const string Login = "login";
        private const string Logout = "logout";
        private const string Pause = "pause";
        private const string Backseat = "backseat";
        private const string Enablenightserver = "enablenightserver";
        private const string Disablenightserver = "disablenightserver";
        
        private const string StrLogin = "登录";
        private const string StrLogout = "登出";
        private const string StrPause = "离席";
        private const string StrBackseat = "回席";
        private const string StrEnablenightserver = "启用夜服";
        private const string StrDisablenightserver = "取消夜服";

        //提示信息
        private const string ExtenPermissionContent = "设置分机拨号权限为: {0}";
        private const string GroupPermissionContent = "设置分组拨号权限为: {0}";
        private const string ExtenNameContent = "设置分机姓名为: {0}";
        private const string ExtenDndContent = "免打扰有限期为: {0}";
        private const string ExtenCheckInContent = "姓名为: {0};\r\n权限为: {1}";
        private const string ExtenChangeContent = "分机换房至{0}";
        /// <summary>
        /// The second placeholder receives 是 when the record's flag is "0" and 否 otherwise.
        /// </summary>
        private const string JoinGroupContent = "加入组: {0}\r\n保留分机拨号权限: {1}";
        private const string QuitGroupContent = "退出组: {0}\r\n保留分机拨号权限: {1}";
        private const string GroupCreateContent = "创建组: {0}\r\n权限为: {1}\r\n允许外线呼入: {2}\r\n允许组内分机互拨: {3}";
        private const string GroupEditContent = "原分组名: {0}\r\n修改后分组名: {1}\r\n权限为: {2}\r\n允许外线呼入: {3}\r\n允许组内分机互拨: {4}\r\n保留分机拨号权限: {5}";

        /// <summary>
        /// GetRenrarenStatus fills this with the operator, the bound extension and the action text.
        /// </summary>
        private const string RenrarenStatusContentToolTip = "话务员: {0}\r\n绑定分机: {1}\r\n操作: {2}";
        private const string RenrarenStatusContent = "话务员{0}{1}";
        private const string NightServiceContent = "设置队列{0}的夜服{1}号码为: {2}";
        private const string GroupRelevanceContent = "设置的关联分组为: {0}";
        private const string StrGroupDeleteContent = "删除分组: {0}\r\n保留分机信息: {1}";

        /// <summary>
        /// Object names inserted into the DND, clock and night-service texts.
        /// </summary>
        private const string StrExten = "分机";
        private const string StrGroup = "分组";
        private const string StrQueue = "队列";

        /// <summary>
        /// 解析分组信息
        /// </summary>
        /// <param name="strGroups"></param>
        /// <param name="groups"></param>
        public static void ParseGroups(string strGroups, out List<string> groups)
        {
            // Pieces are kept untrimmed, and only pieces that are empty or all whitespace are
            // dropped, so "A& &B" gives ["A", "B"].
            groups = new List<string>();
            if (string.IsNullOrEmpty(strGroups))
            {
                return;
            }
            var strGroup = strGroups.Split('&');
            foreach (var group in strGroup)
            {
                if (group.Trim().Length > 0)
                {
                    groups.Add(group);
                }
            }
        }

        /// <summary>
        /// 解析以&分割的分机信息
        /// </summary>
        /// <param name="strExts"></param>
        /// <param name="result"></param>
        public static void ParseExtsWithAnd(string strExts, out List<string> result)
        {
            result = new List<string>();
            if (string.IsNullOrEmpty(strExts))
            {
                return;
            }
            var strTemp = strExts.Split('&');
            foreach (var temp in strTemp)
            {
                if (!string.IsNullOrEmpty(temp.Trim()))
                {
                    result.Add(temp);
                }
            }
        }

        /// <summary>
        /// 解析以逗号分割的分机信息
        /// </summary>
        /// <param name="strExts"></param>
        /// <param name="result"></param>
        public static void ParseExtsWithComma(string strExts, out List<string> result)
        {
            // Unlike ParseExtsWithAnd, only empty pieces are dropped and whitespace survives:
            // "801,,802, " gives ["801", "802", " "].
            result = new List<string>();
            if (string.IsNullOrEmpty(strExts))
            {
                return;
            }
            var strTemp = strExts.Split(',');
            foreach (var temp in strTemp)
            {
                if (!string.IsNullOrEmpty(temp))
                {
                    result.Add(temp);
                }
            }
        }

        /// <summary>
        /// 解析叫醒信息
        /// </summary>
        /// <param name="strAlarm"></param>
        /// <param name="alarmList"></param>
        public static void ParseAlarms(string strAlarm, out List<string> alarmList)
        {
            alarmList = new List<string>();
            if (string.IsNullOrEmpty(strAlarm))
            {
                return;
            }

            // The displayed number is the position in the split array, so skipped empty pieces
            // still count: "a&&b" numbers its two records 1 and 3.
            var arrAlarm = strAlarm.Split('&');
            for (var iIndex = 0; iIndex < arrAlarm.Length;iIndex++ )
            {
                if (string.IsNullOrEmpty(arrAlarm[iIndex]))
                {
                    continue;
                }
                // Each record needs at least six '*' fields; a shorter one throws
                // IndexOutOfRangeException, which is not caught here.
                var arrItem = arrAlarm[iIndex].Split('*');
                alarmList.Add(string.Format(AlarmClockInfo, iIndex + 1, arrItem[0], arrItem[2], arrItem[5], arrItem[3]));
            }
        }

        /// <summary>
        /// 解析叫醒时间
        /// </summary>
        /// <param name="strAlarm"></param>
        /// <param name="result"></param>
        public static void ParseAlarmTimeWithComma(string strAlarm, out string result)
        {
            result = string.Empty;
            if (string.IsNullOrEmpty(strAlarm))
            {
                return;
            }
            // Keeps only the first '*' field of each record, joined with 、, so "07:00*x&08:00*y"
            // gives "07:00、08:00".
            var strTemp = strAlarm.Split('&');
            foreach (var temp in strTemp)
            {
                if (!string.IsNullOrEmpty(temp))
                {
                    var item = temp.Split('*');
                    result += item[0] + "、";
                }
            }
            // Drops the separator appended after the last time; the length check avoids calling
            // Substring on an empty result.
            if (result.Length > 0)
            {
                result = result.Substring(0, result.Length - 1);
            }
        }

        /// <summary>
        /// 解析通话记录
        /// </summary>
        /// <param name="callRecords"></param>
        /// <param name="callListSet"></param>
        public static void ParseCallRecord(string callRecords,  out List<Array> callListSet)
        {
            callListSet = new List<Array>();
            if (string.IsNullOrEmpty(callRecords))
            {
                return;
            }
            // Each non-blank record becomes a string[] of its comma fields, stored as an Array.
            var arrCallRecord = callRecords.Split('&');
            foreach (var record in arrCallRecord)
            {
                if (record.Trim().Length == 0)
                {
                    continue;
                }
                var array = record.Split(',');
                callListSet.Add(array);
            }
        }

        /// <summary>
        /// 解析分机叫醒
        /// </summary>
        /// <param name="strRecords"></param>
        /// <param name="clockList"></param>
        public static void ParseExtenClock(string strRecords, out List<Array> clockList)
        {
            clockList = new List<Array>();
            if (string.IsNullOrEmpty(strRecords))
            {
                return;
            }
            // Records are handled as in ParseCallRecord, except that fields are separated by '*'.
            var arrRecords = strRecords.Split('&');
            foreach (var records in arrRecords)
            {
                if (records.Trim().Length == 0)
                {
                    continue;
                }
                var array = records.Split('*');
                clockList.Add(array);
            }
        }

        /// <summary>
        /// 解析分机免打扰
        /// </summary>
        /// <param name="strRecords"></param>
        /// <param name="dndList"></param>
        public static void ParseExtenDnd(string strRecords, out List<Array> dndList)
        {
            dndList = new List<Array>();
            if (string.IsNullOrEmpty(strRecords))
            {
                return;
            }
            // Records are split on '*' like ParseExtenClock, and blank records are skipped.
            var arrRecords = strRecords.Split('&');
            foreach (var records in arrRecords)
            {
                if (records.Trim().Length == 0)
                {
                    continue;
                }
                var array = records.Split('*');
                dndList.Add(array);
            }
        }

        /// <summary>
        /// 解析历史设置记录
        /// </summary>
        /// <param name="setHistory"></param>
        /// <param name="setListSet"></param>
        public static void ParseSetHistory(string setHistory, out List<Array> setListSet)
        {
            setListSet = new List<Array>();
            if (string.IsNullOrEmpty(setHistory))
            {
                return;
            }
            // Any exception is logged and ends parsing; rows added before the failing record
            // remain in setListSet.
            try
            {
                var arrSetRecord = setHistory.Split('&');
                foreach (var record in arrSetRecord)
                {
                    // Each output row has six cells: the first four fields of the record, then the
                    // summary and detail from GetOperateContent.
                    var array = new string[6];
                    if (record.Trim().Length == 0)
                    {
                        continue;
                    }
                    var item = record.Split('*');
                    // Records with fewer than five '*' fields are skipped silently.
                    if (item.Length >= 5)
                    {
                        array[0] = item[0]; //序号
                        array[1] = item[1]; //设置操作类型
                        array[2] = item[2]; //操作话务员IP
                        array[3] = item[3]; //操作话务员工号
                        // The type is the text before the first colon, and the content is the
                        // fifth field with "type:" removed, so "exten_name:Room 1" yields type
                        // exten_name and content Room 1.
                        var temp = item[4].Split(':');
                        var strType = temp[0];
                        var strContent = GetOperateContent(strType, item[4].Replace(strType + ":", string.Empty));
                        array[4] = strContent[0];
                        array[5] = strContent[1];
                        setListSet.Add(array);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 解析操作信息
        /// </summary>
        /// <param name="type"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        private static string[] GetOperateContent(string type, string content)
        {
            // Index 0 is a short summary and index 1 a detail text. An unknown type leaves both
            // elements null, as does join, quit, create, delete or edit content with too few comma
            // fields.
            var values = new string[2];
            switch (type)
            {
                // For permission, name, check-out, room change, group permission and night-service
                // records, both elements hold the same text.
                case ExtenPermission:
                    values[0] = string.Format(ExtenPermissionContent, GetCallPermission(content));
                    values[1] = string.Format(ExtenPermissionContent, GetCallPermission(content));
                    break;
                case ExtenName:
                    values[0] = string.Format(ExtenNameContent, content);
                    values[1] = string.Format(ExtenNameContent, content);
                    break;
                case ExtenDnd:
                    values = GetDndPeriod(content, StrExten);
                    break;
                case ExtenCheckIn:
                    values[0] = StrExtenCheckIn;
                    var checkIn = content.Split(',');
                    // Check-in content is "name,permission"; with fewer than two fields the detail
                    // is 无.
                    values[1] = checkIn.Length < 2 ? "无" : string.Format(ExtenCheckInContent, checkIn[0], GetCallPermission(checkIn[1]));
                    break;
                case ExtenCheckOut:
                    values[0] = StrExtenCheckOut;
                    values[1] = StrExtenCheckOut;
                    break;
                case ExtenChangeRoom:
                    values[0] = string.Format(ExtenChangeContent, content);
                    values[1] = string.Format(ExtenChangeContent, content);
                    break;
                case ExtenClock:
                    values = GetClock(content, StrExten);
                    break;
                case JoinGroup:
                    var join = content.Split(',');
                    if (join.Length < 2) { break; }
                    values[0] = string.Format(StrJoinGroup, join[0]);
                    // For join, quit and delete, a flag of "0" shows 是 and any other value shows
                    // 否.
                    values[1] = string.Format(JoinGroupContent, join[0], join[1] == "0" ? "是" : "否");
                    break;
                case QuitGroup:
                    var quit = content.Split(',');
                    if (quit.Length < 2) { break; }
                    values[0] = string.Format(StrQuitGroup, quit[0]);
                    values[1] = string.Format(QuitGroupContent, quit[0], quit[1] == "0" ? "是" : "否");
                    break;
                case GroupCreate:
                    var create = content.Split(',');
                    if (create.Length < 4) { break; }
                    values[0] = string.Format(StrGroupCreate, create[0]);
                    // For a created group, the inbound and intra-group flags read the other way:
                    // "0" shows 否.
                    values[1] = string.Format(GroupCreateContent, create[0], GetCallPermission(create[1]),create[2] == "0" ? "否" : "是", create[3] == "0" ? "否" : "是");
                    break;
                case GroupDelete:
                    var delete = content.Split(',');
                    if (delete.Length < 2) { break; }
                    values[0] = string.Format(StrGroupDelete, delete[0]);
                    values[1] = string.Format(StrGroupDeleteContent, delete[0], delete[1] == "0" ? "是" : "否");
                    break;
                case GroupEdit:
                    var edit = content.Split(',');
                    if (edit.Length < 6) { break; }
                    values[0] = string.Format(StrGroupEdit, edit[0]);
                    // Edit content has six fields: old name, new name, permission, inbound flag,
                    // intra-group flag and keep-permission flag. The two middle flags show 否 for
                    // "0", and the last flag shows 是 for "0".
                    values[1] = string.Format(GroupEditContent, edit[0], edit[1], GetCallPermission(edit[2]), edit[3] == "0" ? "否" : "是", edit[4] == "0" ? "否" : "是", edit[5] == "0" ? "是" : "否");
                    break;
                case GroupDnd:
                    values = GetDndPeriod(content, StrGroup);
                    break;
                case GroupClock:
                    values = GetClock(content, StrGroup);
                    break;
                case GroupPermission:
                    values[0] = string.Format(GroupPermissionContent, GetCallPermission(content));
                    values[1] = string.Format(GroupPermissionContent, GetCallPermission(content));
                    break;
                case GroupRelevance:
                    // Leading and trailing commas are trimmed, so content made only of commas
                    // counts as empty and shows 无.
                    var str = content.Trim(',');
                    values[0] = StrGroupRelevance;
                    values[1] = (str.Length == 0) ? "无" : string.Format(GroupRelevanceContent, str);
                    break;
                case NightExtenSet:
                    values[0]=GetNightQueueNum(content);
                    values[1]=GetNightQueueNum(content);
                    break;
                case RenrarenStatus:
                    values = GetRenrarenStatus(content);
                    break;
            }
            return values;
        }

        /// <summary>
        /// 获取权限信息
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string GetCallPermission(string value)
        {
            // Codes "1" to "5" each map to a permission text; any other value, including null,
            // falls back to the text used for "1".
            var permission = "设备内部";
            switch (value)
            {
                case "1":
                    permission = "设备内部";
                    break;
                case "2":
                    permission = "企业内部";
                    break;
                case "3":
                    permission = "市话";
                    break;
                case "4":
                    permission = "国内长途";
                    break;
                case "5":
                    permission = "国际长途";
                    break;
            }
            return permission;
        }

        /// <summary>
        /// 获取免打扰时段
        /// </summary>
        /// <param name="value"></param>
        /// <param name="strObject"></param>
        /// <returns></returns>
        private static string[] GetDndPeriod(string value, string strObject)
        {
            string[] strContents = new string[2];

            // Content is "set,start,end" or "cancel". For example, "set,22:00,07:00" gives the
            // detail 免打扰有限期为: 22:00 至 07:00, while "set,," gives 永久.
            var values = value.Split(',');
            if(values.Length >= 3 && values[0] == StrSet)
            {
                if (values[1].Length == 0 && values[2].Length == 0)
                {
                    strContents[1] = string.Format(ExtenDndContent, "永久");
                }
                else
                {
                    strContents[1] = string.Format(ExtenDndContent, string.Format("{0} 至 {1}", values[1], values[2]));
                }
                strContents[0] = string.Format(StrSetExtenDnd, strObject);
            }
            else if (values[0] == StrCancel)
            {
                strContents[0] = string.Format(StrCancelExtenDnd, strObject);
                strContents[1] =string.Format(StrCancelExtenDnd, strObject);
            }

            return strContents;
        }

        /// <summary>
        /// 获取系统叫醒时段
        /// </summary>
        /// <param name="value"></param>
        /// <param name="strObject"></param>
        /// <returns></returns>
        private static string[] GetClock(string value, string strObject)
        {
            string[] strContents = new string[2];

            // Content is "set,clock#clock..." where each clock has at least six '!' fields: start,
            // a field not displayed, period, days, tone and count.
            var values = value.Split(',');
            if(values.Length >= 2 && values[0] == StrSet)
            {
                
                var strClocks = values[1].Split('#');
                var iIndex = 1;
                foreach (var clock in strClocks)
                {
                    var strTemp = clock.Split('!');
                    // Clocks with fewer than six fields are skipped without taking a number, so
                    // numbering stays consecutive, unlike ParseAlarms.
                    if (strTemp.Length >= 6)
                    {
                        // Appending to the initially null detail works because string
                        // concatenation treats null as empty. Each accepted clock adds one
                        // CRLF-terminated line, and if no clock qualifies the detail stays null.
                        strContents[1] += string.Format("叫醒{0}: 开始时间={1} 叫醒周期={2}分钟 叫醒次数={3} 叫醒天数={4}天 提示音={5}",
                            iIndex.ToString(CultureInfo.InvariantCulture),
                            strTemp[0],
                            strTemp[2],
                            strTemp[5],
                            strTemp[3],
                            strTemp[4]) + "\r\n";
                        iIndex++;
                    }
                }

                strContents[0] = string.Format(StrSetExtenClock, strObject);
            }
            else if (values[0] == StrCancel)
            {
                strContents[0] = string.Format(StrCancelExtenClock, strObject);
                strContents[1] = string.Format(StrCancelExtenClock, strObject);
            }

            return strContents;
        }

        /// <summary>
        /// 设置夜服号码
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string GetNightQueueNum(string value)
        {
            // Content is "queue,type,number": type "0" names an extension and any other value a
            // queue, so "8001,1,6000" gives 设置队列8001的夜服队列号码为: 6000.
            var values = value.Split(',');
            if(values.Length < 3)
            {
                return string.Empty;
            }
            return string.Format(NightServiceContent, values[0], values[1] == "0" ? StrExten : StrQueue, values[2]);
        }

        /// <summary>
        /// 话务员请求记录
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private static string[] GetRenrarenStatus(string content)
        {
            var itemList = new string[2];
            // Content is "operator,extension,action". An unknown action leaves the action text
            // empty, and fewer than three fields return two nulls.
            var arrTemp = content.Split(',');
            if (arrTemp.Length < 3)
            {
                return itemList;
            }
            var strRealContent = string.Empty;
            switch (arrTemp[2])
            {
                case Login:
                    strRealContent = StrLogin;
                    break;
                case Logout:
                    strRealContent = StrLogout;
                    break;
                case Pause:
                    strRealContent = StrPause;
                    break;
                case Backseat:
                    strRealContent = StrBackseat;
                    break;
                case Enablenightserver:
                    strRealContent = StrEnablenightserver;
                    break;
                case Disablenightserver:
                    strRealContent = StrDisablenightserver;
                    break;
            }
            itemList[0] = string.Format(RenrarenStatusContent, arrTemp[0], strRealContent);
            itemList[1] = string.Format(RenrarenStatusContentToolTip, arrTemp[0], arrTemp[1], strRealContent);
            return itemList;
        }

        /// <summary>
        /// 解析外呼限制
        /// </summary>
        /// <param name="strRoutes"></param>
        public static void ParseRoutes(string strRoutes)
        {
            // There is no null guard, so a null strRoutes makes Split throw
            // NullReferenceException.
            var routes = new List<Entities.RouteEntity>();
            var arrRoutes = strRoutes.Split('&');
            foreach (var route in arrRoutes)
            {
                if (route.Length == 0)
                {
                    continue;
                }
                // Each route needs at least two comma fields, type then prefix; a shorter entry
                // throws IndexOutOfRangeException and SetRoutes is never reached.
                var arr = route.Split(',');
                var entity = new Entities.RouteEntity()
                {
                    RouteType = arr[0],
                    RoutePrefix = arr[1],
                };
                routes.Add(entity);
            }
            // The whole list is passed in one call after every route has been parsed.
            CommonMgr.GetInstance().SetRoutes(routes);
        }
    }
}
