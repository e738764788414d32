// Stands in for the telephone exchange and its client library (the native half of
// bridgeService.dll). No network: the address connected to is ignored. The exchange's state is
// kept in memory, seeded from extensions.txt (number,name,group per line) and operators.txt (the
// operator accounts) beside the program. Each request changes the state and is answered through
// the callback Module1 declares for it, with the request's own values, after it has returned and
// from the exchange's own thread; each query answers from the state, keeping the rows that match
// its filters, in the text the screens read. Any bind to an extension in the table succeeds (a
// sign-in stand-in); the first one starts the exchange's own events from events.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RENRAREN.Utilities;
using StandardTypes;

internal static unsafe partial class PbxExchange
{
    private const string NoExtension = "Extension is not find in db";
    private const string DefaultGroup = "Default";
    // How a wake-up result log row tells a success (AlarmClockDlg looks for it).
    private const string ClockSuccess = "clocksucc";
    // Every right ParseUserRights reads, allowed.
    private const string AllRights = "1111111111111111";

    private sealed class Exten
    {
        public string Num, Name, Group, Alarm = "", DndStart = "", DndEnd = "", NightTo = "";
        public int Limit = (int)CsExtLimit.ExtLimitCity, Dnd = (int)CsExtDndStatus.ExtDndCancel, NewMsg, OldMsg;
        public int NightType = (int)CsExtNightTransferType.ExtNightTransferUnknown;
    }

    private sealed class Group
    {
        // Each group is also a queue of the exchange, numbered from 6000 as it is created.
        public readonly string Queue = "6" + (_queues++).ToString("000");
        public string Name, DndStart = "", DndEnd = "", Relevance = "", PendingRelevance = "";
        public int Limit = (int)CsExtLimit.ExtLimitCity, Dnd = (int)CsExtDndStatus.ExtDndCancel, AllowOut = 1, AllowMemberCall = 1;
    }

    private static readonly List<Exten> Extens = new List<Exten>();
    private static readonly List<Group> Groups = new List<Group> { new Group { Name = DefaultGroup } };
    private static readonly Dictionary<string, string> Passwords = new Dictionary<string, string>();
    private static readonly List<string> Operators = new List<string>();
    private static readonly Dictionary<string, string> Tones = new Dictionary<string, string>();
    private static readonly List<string> OperationLog = new List<string>();
    private static readonly List<string> CallList = new List<string>();
    private static readonly List<string> AlarmResults = new List<string>();
    private static string _user = string.Empty;
    private static int _queues;
    private static bool _bound;

    static PbxExchange()
    {
        foreach (string line in File.ReadAllLines(Beside("extensions.txt")))
        {
            string[] fields = line.Split(',');
            if (line.StartsWith("#") || fields.Length < 3)
            {
                continue;
            }
            Extens.Add(new Exten { Num = fields[0].Trim(), Name = fields[1].Trim(), Group = GroupOf(fields[2].Trim()).Name });
        }
        Operators.AddRange(File.ReadAllLines(Beside("operators.txt"))
            .Select(line => line.Trim()).Where(line => line.Length > 0 && !line.StartsWith("#")));
        new Thread(Serve) { IsBackground = true }.Start();
    }

    // A file of the exchange's configuration, beside the program.
    private static string Beside(string file) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);

    private static Exten Ext(string num) => Extens.FirstOrDefault(e => e.Num == num);

    private static Group FindGroup(string name) => Groups.FirstOrDefault(g => g.Name == name);

    private static Group GroupOf(string name)
    {
        Group group = FindGroup(name);
        if (group == null)
        {
            Groups.Add(group = new Group { Name = name });
        }
        return group;
    }

    private static List<Exten> Members(string group) => Extens.Where(e => e.Group == group).ToList();

    // "a,b" names the extensions from a to b, as the range screens send it.
    private static List<Exten> Range(string range)
    {
        string[] ends = range.Split(',');
        return ends.Length < 2 ? Extens.Where(e => e.Num == range).ToList()
            : Extens.Where(e => string.CompareOrdinal(e.Num, ends[0]) >= 0 && string.CompareOrdinal(e.Num, ends[1]) <= 0).ToList();
    }

    // The extensions a range reached, as the comma list the main window's handlers walk; the
    // request's own text when it reached none.
    private static string Reached(List<Exten> extens, string asked) =>
        extens.Count > 0 ? string.Join(",", extens.Select(e => e.Num)) : asked;

    private static List<Exten> List(string exts) => Extens.Where(e => exts.Split(',').Contains(e.Num)).ToList();

    private static string Error(bool ok) => ok ? string.Empty : NoExtension;

    // Back to the Default group with no name, alarm, messages or do-not-disturb and the lowest
    // calling right, as the main window clears an extension.
    private static void Clear(Exten e)
    {
        e.Group = DefaultGroup;
        e.Name = e.Alarm = string.Empty;
        e.Limit = (int)CsExtLimit.ExtLimitPbx;
        e.Dnd = (int)CsExtDndStatus.ExtDndCancel;
        e.NewMsg = e.OldMsg = 0;
    }

    // The rows of a log whose '*'-separated fields pass the query's filters.
    private static List<string> Matching(List<string> rows, Func<string[], bool> keep) => rows.Where(row => keep(row.Split('*'))).ToList();

    // A row's time within a query's range; a bound without its date (the screens send
    // " 00:00:00" for a blank date) leaves that side open.
    private static bool InTime(string time, string start, string end) =>
        (start.Trim().Length < 10 || string.CompareOrdinal(time, start) >= 0) && (end.Trim().Length < 10 || string.CompareOrdinal(time, end) <= 0);

    // A row of the operation log, as Parser.ParseSetHistory reads it.
    private static void Log(string target, string type, string content) =>
        OperationLog.Add(string.Join("*", _user, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), string.Empty, target, type + ":" + content));

    // The alarm text the screens send ("start*x*cycle*days*tone*times&...") as the log's clock list.
    private static string Clock(string alarm) =>
        alarm.Trim('&').Length == 0 ? "cancel" : "set," + alarm.Trim('&').Replace('&', '#').Replace('*', '!');

    #region connection and operators

    internal static int InitService(CPbxServiceEvent* serviceEvent)
    {
        _sink = (CSinkService*)serviceEvent;
        _registered = true;
        return 0;
    }

    internal static int ConnectPbxSocket(string address) => Post(() =>
    {
        if (_registered)
        {
            Module1.ConnectPbxSocketCallback(_sink, true);
        }
    });

    internal static int DisConnectPbxSocket() => 0;

    internal static int ConfigApp() => 0;

    internal static int HeartBeat(string user, string phone) => Post(() =>
    {
        if (_registered)
        {
            Module1.HeartBeatCallback(_sink, true);
        }
    });

    internal static int BindPhoneNum(string user, string password, string phone, string address) => ReBindPhone(user, password, phone);

    internal static int ReBindPhone(string user, string password, string phone) => Post(() =>
    {
        string error = Ext(phone) == null ? NoExtension : string.Empty;
        if (error.Length == 0)
        {
            Passwords[user] = password;
            _user = user;
            if (!Operators.Contains(user))
            {
                Operators.Add(user);
            }
            Log(phone, "Otscstatus", user + "," + phone + ",login");
            string script = Beside("events.txt");
            if (!_bound && File.Exists(script))
            {
                new Thread(() => PlayScript(File.ReadAllLines(script))) { IsBackground = true }.Start();
            }
            _bound = true;
        }
        Answer<BindInfo>(Module1.BindPhoneCallback, 0, user, 28, phone, 56, error.Length == 0 ? AllRights : string.Empty, 140, error, 168, error.Length == 0);
    });

    internal static int Logout(string user) => Post(() =>
    {
        Log(string.Empty, "Otscstatus", user + ",,logout");
        Answer<LogoutInfo>(Module1.UserLogoutCallback, 0, user, 28, true);
    });

    internal static int ChangePassword(string user, string oldPassword, string newPassword) => Post(() =>
    {
        bool ok = !Passwords.TryGetValue(user, out string known) || known == oldPassword;
        if (ok)
        {
            Passwords[user] = newPassword;
        }
        Answer<ChangePswInfo>(Module1.ChangePasswordCallback, 0, ok, 4, user, 32, oldPassword, 60, newPassword, 88, ok ? string.Empty : "User Login failed, Password Wrong");
    });

    internal static int PauseService(string phone) => Service(phone, true);

    internal static int ResumeService(string phone) => Service(phone, false);

    private static int Service(string phone, bool pause) => Post(() =>
    {
        Log(phone, "Otscstatus", _user + "," + phone + (pause ? ",pause" : ",backseat"));
        Answer<ServiceInfo>(Module1.PauseServiceCallback, 0, phone, 56, true, 57, pause);
    });

    internal static int QueryOperators() => Post(() =>
    {
        Answer<OperatorInfo>(Module1.QueryOperatorsCallback, 0, string.Join(",", Operators), 56, true);
    });

    internal static int SyncMsg(string exten, int syncScope, string syncUser, int operateType, string msgType, string message) => Post(() =>
    {
        Answer<SyncMsgInfo>(Module1.SetSyncMsgCallback, 0, exten, 28, operateType, 32, msgType, 60, message, 88, _user, 116, true);
    });

    #endregion

    #region extensions

    internal static int QueryAllExtens() => Post(() =>
    {
        if (_registered)
        {
            NativeBlock block;
            Write((byte*)&block, string.Concat(Extens.Select(e => e.Num + "&")));
            Module1.QueryAllExtensCallback(_sink, &block);
            Module1.ReleaseString(&block);
        }
    });

    // An empty number asks for every extension, one reply each.
    internal static int QueryExtenInfo(string exten) => Post(() =>
    {
        foreach (Exten e in exten.Length == 0 ? Extens : Range(exten))
        {
            Answer<ExtenInfo>(Module1.QueryExtenInfoCallback, 0, e.Num, 28, e.Group, 84, e.Name, 112, e.NewMsg, 116, e.OldMsg,
                120, e.Limit, 124, e.Dnd, 128, e.DndStart, 156, e.DndEnd, 184, e.Alarm, 212, true);
        }
        if (exten.Length != 0 && Ext(exten) == null)
        {
            Answer<ExtenInfo>(Module1.QueryExtenInfoCallback, 0, exten, 212, false);
        }
    });

    // One extension, or the list "a,b,c" the batch screen sends.
    internal static int SetExtLimit(string exten, Ext_Limit limit) => Post(() =>
    {
        List<Exten> extens = List(exten);
        foreach (Exten e in extens)
        {
            e.Limit = (int)limit;
            Log(e.Num, "exten_permission", ((int)limit).ToString());
        }
        Answer<SetExtLimitInfo>(Module1.SetExtLimitCallback, 0, exten, 28, limit, 32, _user, 60, Error(extens.Count > 0), 88, extens.Count > 0);
    });

    internal static int SetExtName(string exten, string name) => Post(() =>
    {
        Exten e = Ext(exten);
        if (e != null)
        {
            e.Name = name;
            Log(exten, "exten_name", name);
        }
        Answer<ExtenNameInfo>(Module1.ExtenNameCallback, 0, exten, 28, name, 56, _user, 84, Error(e != null), 112, e != null);
    });

    // One extension, or "a,b" for the extensions from a to b; the answer names those reached.
    internal static int SetExtDndStatus(string exten, Ext_Dnd_Status dnd, string start, string end) => Post(() =>
    {
        List<Exten> extens = Range(exten);
        foreach (Exten e in extens)
        {
            e.Dnd = (int)dnd;
            e.DndStart = start;
            e.DndEnd = end;
            Log(e.Num, "exten_DND", (int)dnd == (int)CsExtDndStatus.ExtDndSet ? "set," + start + "," + end : "cancel");
        }
        Answer<SetExtDndInfo>(Module1.SetExtDndStatusCallback, 0, Reached(extens, exten), 28, dnd, 32, start, 60, end, 88, _user, 116, Error(extens.Count > 0), 144, extens.Count > 0);
    });

    // One extension, or "a,b" for the extensions from a to b; the answer names those reached.
    internal static int SetExtAlarmClock(string exten, string alarm) => Post(() =>
    {
        List<Exten> extens = Range(exten);
        foreach (Exten e in extens)
        {
            e.Alarm = alarm;
            Log(e.Num, "exten_clock", Clock(alarm));
        }
        Answer<ExtAlarmInfo>(Module1.SetExtAlarmCallback, 0, Reached(extens, exten), 28, alarm, 56, _user, 84, Error(extens.Count > 0), 112, extens.Count > 0);
    });

    internal static int SetNightService(string exten, Ext_Use use) => Post(() =>
    {
        Log(exten, "Otscstatus", _user + "," + exten + ((int)use == (int)CsExtUse.ExtUseYes ? ",enablenightserver" : ",disablenightserver"));
        Answer<SetNightServiceInfo>(Module1.SetNightServiceCallback, 0, exten, 28, use, 60, true);
    });

    internal static int SetNightTransfer(string exten, Ext_Night_Transfer_Type type, string transferTo) => Post(() =>
    {
        Exten e = Ext(exten);
        if (e != null)
        {
            e.NightType = (int)type;
            e.NightTo = transferTo;
            Log(exten, "night_exten_set", FindGroup(e.Group).Queue + "," + ((int)type == (int)CsExtNightTransferType.ExtNightTransferQueue ? "1," : "0,") + transferTo);
        }
        Answer<SetNightExtenInfo>(Module1.SetNightTransferCallback, 0, exten, 28, type, 32, transferTo, 60, _user, 88, Error(e != null), 116, e != null);
    });

    internal static int QueryNightExten(string exten) => Post(() =>
    {
        Exten e = Ext(exten);
        Answer<SetNightExtenInfo>(Module1.GetNightTransferCallback, 0, exten, 28, e?.NightType ?? 0, 32, e?.NightTo, 88, Error(e != null), 116, e != null);
    });

    // Status 0 lists all, 1 those without do-not-disturb, 2 those with it (not for one extension,
    // whose status box the screen disables); the rows are "extension*group*status*start*end".
    internal static int QueryExtenDND(int queryObject, string inquiry, int status, int pageCount, int pageNo) => Post(() =>
        Page(Module1.QueryExtenDndCallback, Queried(queryObject, inquiry)
            .Where(e => status == 0 || queryObject == 1 || (e.Dnd == (int)CsExtDndStatus.ExtDndSet) == (status == 2))
            .Select(e => string.Join("*", e.Num, e.Group, e.Dnd, DndBound(e, e.DndStart), DndBound(e, e.DndEnd))).ToList(), pageCount, pageNo));

    // A DND set without a time limit is listed with the exchange's no-limit value.
    private static string DndBound(Exten e, string bound) =>
        e.Dnd == (int)CsExtDndStatus.ExtDndSet && string.IsNullOrEmpty(e.DndStart) ? "0000-00-00 00:00:00" : bound;

    // Status 0 lists all, 1 those with alarms, 2 those without; the rows are
    // "extension,group*alarm*alarm..." with each alarm's fields comma-separated.
    internal static int QueryExtenClock(int queryObject, string inquiry, int status, int pageCount, int pageNo) => Post(() =>
        Page(Module1.QueryExtenClockCallback, Queried(queryObject, inquiry)
            .Where(e => status == 0 || (e.Alarm.Trim('&').Length > 0) == (status == 1))
            .Select(e => e.Num + "," + e.Group + string.Concat(e.Alarm.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(a => "*" + a.Replace('*', ',')))).ToList(),
            pageCount, pageNo));

    // Query object 0 is every extension, 1 one extension, 2 the range "a,b", 3 one group.
    private static List<Exten> Queried(int queryObject, string inquiry) =>
        queryObject == 0 ? Extens : queryObject == 3 ? Members(inquiry) : Range(inquiry);

    #endregion

    #region groups

    // An empty name asks for every group, one reply each, carrying the number of groups.
    internal static int QueryGroupInfo(string group) => Post(() =>
    {
        foreach (Group g in Groups.Where(g => group.Length == 0 || g.Name == group).ToList())
        {
            Answer<GroupInfo>(Module1.QueryGroupInfoCallback, 0, g.Name, 28, g.Limit, 32, g.Dnd, 36, g.DndStart, 64, g.DndEnd,
                92, g.AllowOut, 96, g.AllowMemberCall, 100, Groups.Count, 104, true);
        }
    });

    internal static int QueryGroupExten(string group) => Post(() =>
    {
        Answer<GroupExtenInfo>(Module1.QueryGroupExtenCallback, 0, group, 68, string.Concat(Members(group).Select(e => e.Num + "&")), 96, FindGroup(group) != null);
    });

    internal static int QueryGroupRelevance(string group) => Post(() =>
    {
        Group g = FindGroup(group);
        Answer<GroupRelevanceInfo>(Module1.QueryGroupRelevanceCallback, 0, group, 28, g?.Relevance, 56, g != null);
    });

    internal static int CreateGroup(string group, Ext_Limit limit, Ext_Dnd_Status dnd, int allowOut, int allowMemberCall) => Post(() =>
    {
        bool ok = FindGroup(group) == null;
        if (ok)
        {
            Groups.Add(new Group { Name = group, Limit = (int)limit, Dnd = (int)dnd, AllowOut = allowOut, AllowMemberCall = allowMemberCall });
            Log(group, "group_create", string.Join(",", group, (int)limit, allowOut, allowMemberCall));
        }
        Answer<CreateGroupInfo>(Module1.CreateGroupCallback, 0, group, 28, dnd, 32, limit, 36, allowOut, 40, allowMemberCall,
            44, _user, 72, ok ? string.Empty : "group exists", 100, ok);
    });

    // keepLimit 0 keeps the members' own calling rights; otherwise they take the group's.
    internal static int SetGroupProp(string oldGroup, string newGroup, int keepLimit, Ext_Limit limit, Ext_Dnd_Status dnd, string start, string end, int allowOut, int allowMemberCall) => Post(() =>
    {
        Group g = FindGroup(oldGroup);
        if (g != null)
        {
            foreach (Exten e in Members(oldGroup))
            {
                e.Group = newGroup;
                e.Limit = keepLimit == 0 ? e.Limit : (int)limit;
            }
            g.Name = newGroup;
            g.Limit = (int)limit;
            g.Dnd = (int)dnd;
            g.DndStart = start;
            g.DndEnd = end;
            g.AllowOut = allowOut;
            g.AllowMemberCall = allowMemberCall;
            Log(newGroup, "group_chg", string.Join(",", oldGroup, newGroup, (int)limit, allowOut, allowMemberCall, keepLimit));
        }
        Answer<SetGroupPropInfo>(Module1.SetGroupPropCallback, 0, oldGroup, 28, newGroup, 56, keepLimit.ToString(), 84, dnd, 88, start, 116, end,
            144, limit, 148, allowOut, 152, allowMemberCall, 156, _user, 184, g == null ? "group not exist" : string.Empty, 212, g != null);
    });

    internal static int SetGroupDnd(string group, Ext_Dnd_Status dnd, string start, string end) => Post(() =>
    {
        Group g = FindGroup(group);
        if (g != null)
        {
            g.Dnd = (int)dnd;
            g.DndStart = start;
            g.DndEnd = end;
            Members(group).ForEach(e => { e.Dnd = (int)dnd; e.DndStart = start; e.DndEnd = end; });
            Log(group, "group_DND", (int)dnd == (int)CsExtDndStatus.ExtDndSet ? "set," + start + "," + end : "cancel");
        }
        Answer<SetGroupPropInfo>(Module1.SetGroupDndCallback, 0, group, 84, dnd, 88, start, 116, end, 156, _user,
            184, g == null ? "group not exist" : string.Empty, 212, g != null);
    });

    internal static int SetGroupAlarmClock(string group, string alarm) => Post(() =>
    {
        Group g = FindGroup(group);
        if (g != null)
        {
            Members(group).ForEach(e => e.Alarm = alarm);
            Log(group, "group_clock", Clock(alarm));
        }
        Answer<GroupAlarmInfo>(Module1.SetGroupAlarmCallback, 0, group, 28, alarm, 56, _user, 84, g == null ? "group not exist" : string.Empty, 112, g != null);
    });

    // syncLimit 0 keeps the extensions' own calling rights; otherwise they take limit.
    internal static int JoinGroup(string group, string extens, Ext_Limit limit, int syncLimit) => Post(() =>
    {
        bool ok = FindGroup(group) != null;
        foreach (Exten e in ok ? List(extens) : new List<Exten>())
        {
            e.Group = group;
            e.Limit = syncLimit == 0 ? e.Limit : (int)limit;
            Log(e.Num, "joingroup", group + "," + syncLimit);
        }
        Answer<JoinGroupInfo>(Module1.JoinGroupCallback, 0, group, 28, extens, 56, limit, 60, _user, 88, syncLimit.ToString(), 116, ok,
            120, ok ? string.Empty : "group not exist");
    });

    // The extensions go back to the Default group, taking joinLimit unless syncLimit is 0.
    internal static int QuitGroup(string extens, string group, int syncLimit, int joinLimit) => Post(() =>
    {
        foreach (Exten e in List(extens).Where(e => e.Group == group))
        {
            e.Group = DefaultGroup;
            e.Limit = syncLimit == 0 ? e.Limit : joinLimit;
            Log(e.Num, "quitgroup", group + "," + syncLimit);
        }
        Answer<QuitGroupInfo>(Module1.QuitGroupCallback, 0, extens, 28, group, 56, DefaultGroup, 84, joinLimit, 88, _user, 116, syncLimit.ToString(), 172, true);
    });

    // The members go back to the Default group; unless keepExtenInfo is 0 (the screen's "keep"
    // box ticked) their settings are cleared as the main window clears them.
    internal static int DeleteGroup(string group, int keepExtenInfo) => Post(() =>
    {
        Group g = FindGroup(group);
        bool ok = g != null && group != DefaultGroup;
        if (ok)
        {
            foreach (Exten e in Members(group))
            {
                e.Group = DefaultGroup;
                if (keepExtenInfo != 0)
                {
                    Clear(e);
                }
            }
            Groups.Remove(g);
            Log(group, "group_del", group + "," + keepExtenInfo);
        }
        Answer<DeleteGroupInfo>(Module1.DeleteGroupCallback, 0, group, 28, _user, 56, keepExtenInfo, 60, ok ? string.Empty : "group not exist", 88, ok);
    });

    // The related groups come in pieces numbered from 0; the last piece completes the list.
    internal static int SetGroupRelation(string group, string related, int total, int sn, int isLast) => Post(() =>
    {
        Group g = FindGroup(group);
        if (g != null)
        {
            g.PendingRelevance = (sn == 0 ? string.Empty : g.PendingRelevance) + related;
            if (isLast != 0)
            {
                g.Relevance = g.PendingRelevance;
                Log(group, "group_relevance", g.Relevance);
            }
        }
        Answer<LinkGroupInfo>(Module1.LinkGroupCallback, 0, group, 28, related, 56, total, 60, _user, 88, g != null, 92, g == null ? "group not exist" : string.Empty);
    });

    #endregion

    #region queues and tones

    // The queue the extension's group forms, and every queue as "name,number&", its own first
    // (the main window and the message screen take the first name as the operator's queue).
    internal static int QueryQueue(string exten) => Post(() =>
    {
        Exten e = Ext(exten);
        string queues = string.Concat(Groups.Where(g => g.Name != DefaultGroup).OrderBy(g => g.Name != e?.Group).Select(g => g.Name + "," + g.Queue + "&"));
        Answer<QueueInfo>(Module1.QueryQueueCallback, 0, e == null || e.Group == DefaultGroup ? string.Empty : FindGroup(e.Group).Queue, 28, queues, 84, true);
    });

    internal static int SetQueueCRBT(string exten, string queue, int use, int syncMember, string toneFile) => Post(() =>
    {
        Tones["queuetone" + queue] = use != 0 ? toneFile : string.Empty;
        Answer<QueueCRBTInfo>(Module1.SetQueueCrbtToneCallback, 0, exten, 28, queue, 56, use, 60, syncMember, 64, toneFile, 120, _user, 148, true);
    });

    internal static int SetTransTone(string exten, string toneFile) => Post(() =>
    {
        Tones["transtone"] = toneFile;
        Answer<ToneInfo>(Module1.SetTransToneCallback, 0, exten, 28, toneFile, 84, _user, 112, true);
    });

    internal static int SetHoldTone(string exten, string toneFile) => Post(() =>
    {
        Tones["holdtone"] = toneFile;
        Answer<ToneInfo>(Module1.SetHoldToneCallback, 0, exten, 28, toneFile, 84, _user, 112, true);
    });

    // type is "transtone", "holdtone" or "queuetone" with the queue's number.
    internal static int QueryCurrentTone(string type, string queue) => Post(() =>
    {
        Tones.TryGetValue(type + (type == "queuetone" ? queue : string.Empty), out string toneFile);
        Answer<CurrentToneInfo>(Module1.QueryCurrentToneCallback, 0, type, 28, queue, 56, toneFile, 84, true);
    });

    #endregion

    #region records of this run

    internal static int QueryOutRoutes() => Post(() =>
    {
        // The stand-in knows no outgoing routes.
        Answer<OutRoutesInfo>(Module1.QueryOutRoutesCallback, 0, string.Empty, 28, true);
    });

    internal static int QueryCallList(string startTime, string endTime, string callType, string disposition, string direction,
        int sourceType, string source, int destinationType, string destination, int pageCount, int pageNo) =>
        Post(() => Page(Module1.QueryCallListCallback, CallList, pageCount, pageNo));

    // The operation types the log screen offers for each query object (0 every object, 1 an
    // extension, 2 a group, 3 the operator console), in its order after 全部, as the log types
    // each covers; 全部 covers the object's every type.
    private static readonly string[][] LogTypes =
    {
        new[] { "exten_permission group_permission", "exten_name", "exten_DND group_DND", "exten_clock group_clock",
            "joingroup quitgroup group_create group_del group_chg group_relevance", "night_exten_set", "Otscstatus" },
        new[] { "exten_permission", "exten_name", "exten_DND", "exten_clock" },
        new[] { "group_permission", "group_DND", "group_clock", "group_create group_del group_chg group_relevance" },
        new[] { "night_exten_set", "Otscstatus" },
    };

    // The rows of the time range, by the operator and on the extension or group asked (any when
    // empty), of the operation type chosen.
    internal static int QueryOperationLog(string startTime, string endTime, int category, string user, int queryObject,
        string inquiry, int operateType, int pageCount, int pageNo) => Post(() =>
    {
        string[] types = (operateType > 0 ? LogTypes[queryObject][operateType - 1] : string.Join(" ", LogTypes[queryObject])).Split(' ');
        Page(Module1.QueryOperationLogCallback, Matching(OperationLog, row => InTime(row[1], startTime, endTime)
            && (user.Length == 0 || row[0] == user) && (inquiry.Length == 0 || row[3] == inquiry) && types.Contains(row[4].Split(':')[0])),
            pageCount, pageNo);
    });

    // The results of the time range for the extensions asked (query object as for DND), all of
    // them, the successes or the failures.
    internal static int QueryAlarmResultLog(string startTime, string endTime, int category, int queryObject, string inquiry, int pageCount, int pageNo) => Post(() =>
    {
        List<string> extens = Queried(queryObject, inquiry).Select(e => e.Num).ToList();
        Page(Module1.QueryAlarmResultLogCallback, Matching(AlarmResults, row => InTime(row[0], startTime, endTime) && extens.Contains(row[1])
            && (category == (int)QueryCategory.NormalAlarm || row[3].StartsWith(ClockSuccess) == (category == (int)QueryCategory.SuccessAlarm))), pageCount, pageNo);
    });

    #endregion
}
