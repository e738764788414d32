/*
 * Moves telephony events from a SinkBridgeService onto the WPF window's UI thread. SetSink
 * subscribes one handler per sink event. Each handler casts the generic EventArgs to the concrete
 * argument type for that event and pulls its fields out through ref parameters. It then packs them
 * in a fixed order into an object array and queues the matching UI method with
 * Dispatcher.BeginInvoke. The handlers keep no state of their own; the only shared state touched
 * here is the user name stored through CommonMgr after a successful login. Because BeginInvoke
 * only queues work, the UI methods run later and in queue order, after the handler has already
 * returned.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Forms;
using RENRAREN.Properties;
using RENRAREN.Utilities;

namespace RENRAREN
{
    /// <summary>
    /// interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Wires each sink event to its handler; it has to run before the sink starts raising
        /// events, or those events reach no handler here. Each call adds a fresh set of
        /// subscriptions and nothing here removes them, so calling it twice with the same sink
        /// makes every event queue its UI method twice. Most events share the CommonEventHandle
        /// delegate type, so the concrete EventArgs type is not checked at subscription time and
        /// only matters at the cast inside each handler.
        /// </summary>
        public void SetSink(SinkBridgeService sink)
        {
            // Login, logout, bind and wait-queue events use their own delegate types, which fixes
            // their handler signatures at compile time; every other subscription below shares
            // CommonEventHandle.
            sink.LoginEvent += new SinkBridgeService.LoginEventHandle(HandleLogin); 
            sink.LogoutEvent += new SinkBridgeService.LogoutEventHandle(HandleLogout);  
            sink.HeartBeatEvent += new SinkBridgeService.CommonEventHandle(HandleHeartBeat); 
            sink.ConnectPbxSocketEvent += new SinkBridgeService.CommonEventHandle(HandleConnectPbxSocket); 
            sink.BindEvent += new SinkBridgeService.BindEventHandle(HandleBindPhone);   
            sink.CallWaitQueueEvent += new SinkBridgeService.CallWaitQueueEventHandle(HandleCallWaitQueue); 
            sink.PauseServiceEvent += new SinkBridgeService.CommonEventHandle(HandlePauseService);    
            sink.CallOutEvent += new SinkBridgeService.CommonEventHandle(HandleCallOut); 
            sink.CancelCallOutEvent += new SinkBridgeService.CommonEventHandle(HandleCancelCallOut);    
            sink.CallInEvent += new SinkBridgeService.CommonEventHandle(HandleCallIn); 
            // The sink exposes this event as CanceCallInEvent; it feeds HandleCancelCallIn, which
            // in turn queues CanceCallIn.
            sink.CanceCallInEvent += new SinkBridgeService.CommonEventHandle(HandleCancelCallIn);    
            sink.CallTalkEvent += new SinkBridgeService.CommonEventHandle(HandleCallTalk);  
            sink.CallEndEvent += new SinkBridgeService.CommonEventHandle(HandleCallEnd); 
            sink.VoiceMessageUpdateEvent += new SinkBridgeService.CommonEventHandle(HandleVoiceMessageUpdate); 
            sink.AlarmUpdateEvent += new SinkBridgeService.CommonEventHandle(HandleAlarmUpdate); 
            sink.AlarmReportEvent += new SinkBridgeService.CommonEventHandle(HandleAlarmReport); 
            sink.VoiceMessageEvent += new SinkBridgeService.CommonEventHandle(HandleVoiceMessage);   
            sink.TransferEvent += new SinkBridgeService.CommonEventHandle(HandleTransfer);  
            sink.CancelTransferEvent += new SinkBridgeService.CommonEventHandle(HandleCancelTransfer);  
            sink.ForceInsertEvent += new SinkBridgeService.CommonEventHandle(HandleForceInsert);    
            sink.CancelForceInsertEvent += new SinkBridgeService.CommonEventHandle(HandleCancelForceInsert); 
            sink.ForceBreakEvent += new SinkBridgeService.CommonEventHandle(HandleForceBreak); 
            sink.CancelForceBreakEvent += new SinkBridgeService.CommonEventHandle(HandleCancelForceBreak); 
            sink.HoldEvent += new SinkBridgeService.CommonEventHandle(HandleHold);  
            sink.CancelHoldEvent += new SinkBridgeService.CommonEventHandle(HandleCancelHold);  
            sink.PickUpEvent += new SinkBridgeService.CommonEventHandle(HandlePickUp);  
            sink.AnswerQueCallInEvent += new SinkBridgeService.CommonEventHandle(HandleAnswerQueCallIn);   
            sink.TransSwitchEvent += new SinkBridgeService.CommonEventHandle(HandleTransSwitch);    
            sink.ExtenSpyEvent += new SinkBridgeService.CommonEventHandle(HandleExtenSpy);  
            sink.CancelExtenSpyEvent += new SinkBridgeService.CommonEventHandle(HandleCancelExtenSpy); 
            sink.QueryAllExtsEvent += new SinkBridgeService.CommonEventHandle(HandleQueryAllExts); 
            sink.QueryGroupExtenEvent += new SinkBridgeService.CommonEventHandle(HandleQueryGroupExtens);  
            sink.QueryGroupInfoEvent += new SinkBridgeService.CommonEventHandle(HandleQueryGroupInfo); 
            sink.QueryExtenInfoEvent += new SinkBridgeService.CommonEventHandle(HandleQueryExtenInfo);  
            // The operator query is routed to HandleGetOperatorEvent, and that handler reads a
            // QueryRecordEventArgs.
            sink.QueryOperatorEvent += new SinkBridgeService.CommonEventHandle(HandleGetOperatorEvent);
            sink.QueryQueueEvent += new SinkBridgeService.CommonEventHandle(HandleQueryQueueEvent);
            sink.SetNightServiceEvent += new SinkBridgeService.CommonEventHandle(HandleSetNightService);
            sink.SetNightTransferEvent += new SinkBridgeService.CommonEventHandle(HandleSetNightTransfer);
            // Setting and getting night transfer arrive on separate events, but both handlers read
            // the same SetNightTransferEventArgs type.
            sink.GetNightTransferEvent += new SinkBridgeService.CommonEventHandle(HandleGetNightTransfer);
            sink.SetExtLimitEvent += new SinkBridgeService.CommonEventHandle(HandleSetExtLimit);
            sink.SetDndStatusEvent += new SinkBridgeService.CommonEventHandle(HandleSetExtDnd);
            sink.SetExtAlarmEvent += new SinkBridgeService.CommonEventHandle(HandleSetExtAlarm);
            sink.SetGroupDndEvent += new SinkBridgeService.CommonEventHandle(HandleSetGroupDnd);
            sink.CreateGroupEvent += new SinkBridgeService.CommonEventHandle(HandleCreateGroup);
            sink.JoinGroupEvent += new SinkBridgeService.CommonEventHandle(HandleJoinGroup);
            sink.QuitGroupEvent += new SinkBridgeService.CommonEventHandle(HandleQuitGroup);
            sink.LinkGroupEvent += new SinkBridgeService.CommonEventHandle(HandleLinkGroup);
            sink.DeleteGroupEvent += new SinkBridgeService.CommonEventHandle(HandleDeleteGroup);
            sink.SetGroupAlarmEvent += new SinkBridgeService.CommonEventHandle(HandleSetGroupAlarm);
            sink.SetGroupPropEvent += new SinkBridgeService.CommonEventHandle(HandleSetGroupProp);
            sink.ExtStatusChangeEvent += new SinkBridgeService.CommonEventHandle(HandleExtStatusChange);
            sink.CallCdrEvent += new SinkBridgeService.CommonEventHandle(HandleCdr);
            sink.ExtenNameEvent += new SinkBridgeService.CommonEventHandle(HandleExtenName);
            sink.ExtenCleanEvent += new SinkBridgeService.CommonEventHandle(HandleExtenClean);
            sink.ChangeRoomEvent += new SinkBridgeService.CommonEventHandle(HandleChangeRoom);
            sink.CheckInEvent += new SinkBridgeService.CommonEventHandle(HandleCheckIn);
            sink.QueryOutRoutesEvent += new SinkBridgeService.CommonEventHandle(HandleOutRoutes);
            sink.SetSyncMsgEvent += new SinkBridgeService.CommonEventHandle(HandleSetSyncMsg); 
        }

        /// <summary>
        /// Picks LoginSuccess or LoginFail from the result flag and queues that choice on the UI
        /// thread. On success the user name is stored in CommonMgr here, on the thread that raised
        /// the event and before queueing, so the name is already set when LoginSuccess runs. A
        /// failed login leaves the stored name untouched.
        /// </summary>
        private void HandleLogin(object sender, EventArgs e)
        {
            // The direct cast throws InvalidCastException if the sink raises this event with a
            // different args type; every handler below relies on the same match between event and
            // args type.
            LoginEventArgs login_evt = (LoginEventArgs)e;
            
            // These seeds only satisfy C#'s rule that ref arguments be assigned before the call;
            // whatever GetInfo assigns replaces them, and any field it leaves alone keeps these
            // defaults.
            string name = string.Empty;
            string nick = string.Empty;
            string token = string.Empty;
            bool result = false;

            login_evt.GetInfo(ref name, ref nick, ref token, ref result);

            InvokeDelegate invoke_del;

            if (result)
            {
                CommonMgr.GetInstance().SetUserName(name);
                invoke_del = new InvokeDelegate(LoginSuccess);
            }
            else
            {
                invoke_del = new InvokeDelegate(LoginFail);
            }

            // BeginInvoke returns at once; the chosen method runs later on the window's dispatcher
            // thread, the only thread allowed to touch its WPF controls. No arguments follow the
            // delegate, so the queued method is invoked with none.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, invoke_del);
        }

        /// <summary>
        /// Logout carries no data, so the args object is never read and only the UI method is
        /// queued.
        /// </summary>
        private void HandleLogout(object sender, EventArgs e)
        {
            InvokeDelegate logout_del = new InvokeDelegate(Logout);
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, logout_del);
        }

        /// <summary>
        /// Forwards the heartbeat's single bool to HeartBeat on the UI thread without acting on it
        /// here.
        /// </summary>
        private void HandleHeartBeat(object sender, EventArgs e)
        {
            BoolDelegate heart_del = new BoolDelegate(HeartBeat);
            BoolEventArgs heart_evt = (BoolEventArgs)e;

            bool result = heart_evt.GetValue();

            // The null fills BeginInvoke's single arg parameter and the bool goes into its params
            // array; the dispatcher passes null followed by the array values to the delegate, in
            // that order. For example, a heartbeat whose value is false queues HeartBeat with null
            // and then false.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, heart_del, null, result);
        }

        private void HandleConnectPbxSocket(object sender, System.EventArgs e)
        {
            // Same shape as the heartbeat: one bool read from a BoolEventArgs and handed to
            // ConnectPbxSocket.
            BoolDelegate conn_pbx_socket_del = new BoolDelegate(ConnectPbxSocket);
            BoolEventArgs conn_pbx_socket_evt = (BoolEventArgs)e;

            bool result = conn_pbx_socket_evt.GetValue();

            // As with the heartbeat, null leads and the result bool follows, so ConnectPbxSocket
            // must accept that order.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, conn_pbx_socket_del, null, result);
        }

        /// <summary>
        /// Copies the seven bind fields out of the event and forwards all of them, including the
        /// result flag, so BindPhoneNum handles both outcomes.
        /// </summary>
        private void HandleBindPhone(object sender, EventArgs e)
        {
            BindPhoneEventArgs bind_evt = (BindPhoneEventArgs)e;

            string ext = string.Empty;
            string phone = string.Empty;
            string type = string.Empty;
            string city = string.Empty;
            string country = string.Empty;
            string groups = string.Empty;
            bool result = false;

            bind_evt.GetBindInfo(ref ext, ref phone, ref type, ref city, ref country, ref groups, ref result);

            // Index order is the contract with BindPhoneNum: ext 0, phone 1, type 2, city 3,
            // country 4, groups 5, result 6. Swapping two string slots would still compile and run
            // but would deliver the wrong fields, since all six of them are strings.
            object[] args = new object[7];
            args[0] = ext;
            args[1] = phone;
            args[2] = type;
            args[3] = city;
            args[4] = country;
            args[5] = groups;
            args[6] = result;

            BindPhoneDelegate bind_phone_del = new BindPhoneDelegate(BindPhoneNum);

            // Passing the array as the params argument spreads its seven elements into separate
            // delegate arguments; a count or type that does not fit BindPhoneDelegate fails only
            // when the dispatcher invokes it, not at this call.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, bind_phone_del, null, args);
        }

        /// <summary>
        /// Only the phone string is read from this event, and it is forwarded on its own.
        /// </summary>
        private void HandleQueryAllExts(object sender, EventArgs e)
        {
            QueryAllExtsEventArgs all_exts_evt = (QueryAllExtsEventArgs)e;

            string phone = string.Empty;

            all_exts_evt.GetInfo(ref phone);

            // A one-element array still goes through the params overload, so the single string
            // becomes one delegate argument after the leading null.
            object[] args = new object[1];
            args[0] = phone;

            QueryAllExtsDelegate all_exts_del = new QueryAllExtsDelegate(QueryAllExts);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, all_exts_del, null, args);
        }

        /// <summary>
        /// Collects an extension's binding, type, country, limits, do-not-disturb state, alarm and
        /// group fields and queues QueryExtenInfo with them.
        /// </summary>
        private void HandleQueryExtenInfo(object sender, EventArgs e)
        {
            QueryExtenInfoArgs exten_info_evt = (QueryExtenInfoArgs)e;

            string ext = string.Empty;
            string bind = string.Empty;
            string type = string.Empty;
            string country = string.Empty;
            // City and country limits arrive as ints, while limit and dnd arrive as the CsExtLimit
            // and CsExtDndStatus enums; the enum seeds are only starting values for the ref call.
            int city_limit = 0;
            int country_limit = 0;
            CsExtLimit limit = CsExtLimit.ExtLimitCity;
            CsExtDndStatus dnd = CsExtDndStatus.ExtDndCancel;
            string alarm = string.Empty;
            string groups = string.Empty;
            bool result = false;

            exten_info_evt.GetInfo(ref ext, ref bind, ref type, ref country, ref city_limit, ref country_limit, ref limit, ref dnd, ref alarm, ref groups, ref result);

            // Layout: ext 0, bind 1, type 2, country 3, city_limit 4, country_limit 5, limit 6,
            // dnd 7, alarm 8, groups 9. The ints and enums are boxed, so the delegate's parameters
            // at those positions must have exactly those types for the dispatcher's call to bind.
            object[] args = new object[10];
            args[0] = ext;
            args[1] = bind;
            args[2] = type;
            args[3] = country;
            args[4] = city_limit;
            args[5] = country_limit;
            args[6] = limit;
            args[7] = dnd;
            args[8] = alarm;
            args[9] = groups;

            QueryExtenInfoDelegate m_query_exten_info_del = new QueryExtenInfoDelegate(QueryExtenInfo);

            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, m_query_exten_info_del, null, args);
        }

        /// <summary>
        /// Returns without queueing anything when the query result is false, so QueryGroupExtens
        /// only ever sees successful lookups and a failed query leaves the UI unchanged.
        /// </summary>
        private void HandleQueryGroupExtens(object sender, EventArgs e)
        {
            QueryGroupExtEventArgs group_exts_evt = (QueryGroupExtEventArgs)e;

            string group_id = string.Empty;
            string exts = string.Empty;
            bool result = false;

            group_exts_evt.GetInfo(ref group_id, ref exts, ref result);

            if (!result)
            {
                return;
            }

            // Only group_id and exts are forwarded; the flag is not passed because a false result
            // never gets this far.
            object[] args = new object[2];
            args[0] = group_id;
            args[1] = exts;

            QueryGroupExtenDelegate group_exts_del = new QueryGroupExtenDelegate(QueryGroupExtens);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, group_exts_del, null, args);
        }

        /// <summary>
        /// Like the group-extension query, a false result ends here and nothing is queued.
        /// </summary>
        private void HandleQueryGroupInfo(object sender, EventArgs e)
        {
            QueryGroupInfoArgs group_info_evt = (QueryGroupInfoArgs)e;

            string group_id = string.Empty;
            // The Unknown enum values and the num seed of 1 are only starting values for the ref
            // call.
            CsExtLimit limit = CsExtLimit.ExtLimitUnknown;
            CsExtDndStatus dnd = CsExtDndStatus.ExtDndUnknown;
            string alarm = string.Empty;
            string prop = string.Empty;
            int type = 0;
            int num = 1;
            int max_number = 0;
            bool result = false;

            group_info_evt.GetInfo(ref group_id, ref limit, ref dnd, ref alarm, ref prop, ref type, ref num, ref max_number, ref result);

            if (!result)
            {
                return;
            }

            // Layout: group_id 0, limit 1, dnd 2, alarm 3, prop 4, type 5, num 6, max_number 7;
            // type, num and max_number are boxed ints.
            object[] args = new object[8];
            args[0] = group_id;
            args[1] = limit;
            args[2] = dnd;
            args[3] = alarm;
            args[4] = prop;
            args[5] = type;
            args[6] = num;
            args[7] = max_number;

            QueryGroupInfoDelegate query_group_info_del = new QueryGroupInfoDelegate(QueryGroupInfo);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, query_group_info_del, null, args);
        }

        /// <summary>
        /// Forwards two strings and the result flag from a QueryRecordEventArgs to GetOperators;
        /// unlike the group queries it does not filter on the flag, so failed queries reach the UI
        /// as well.
        /// </summary>
        private void HandleGetOperatorEvent(object sender, EventArgs e)
        {
            QueryRecordEventArgs query_record_evt = (QueryRecordEventArgs)e;

            string str1 = string.Empty;
            string str2 = string.Empty;
            bool result = false;

            query_record_evt.GetInfo(ref str1, ref str2, ref result);

            object[] args = new object[3];
            args[0] = str1;
            args[1] = str2;
            args[2] = result;

            GetOperatorDelegate get_query_oper_del = new GetOperatorDelegate(GetOperators);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, get_query_oper_del, null, args);
        }

        private void HandleQueryQueueEvent(object sender, EventArgs e)
        {
            QueryQueueEventArgs query_queue = (QueryQueueEventArgs)e;

            string queue = string.Empty;
            string exts = string.Empty;
            string strategy = string.Empty;
            bool result = false;

            query_queue.GetInfo(ref queue, ref exts, ref strategy, ref result);

            // Layout: queue 0, exts 1, strategy 2, result 3; failures are forwarded too, with
            // result false.
            object[] args = new object[4];
            args[0] = queue;
            args[1] = exts;
            args[2] = strategy;
            args[3] = result;

            QueryQueueDelegate query_queue_del = new QueryQueueDelegate(QueryQueues);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, query_queue_del, null, args);
        }

        /// <summary>
        /// Hands the night-service outcome to SetNightService: the list, the CsExtUse setting, the
        /// routes and the result flag.
        /// </summary>
        private void HandleSetNightService(object sender, EventArgs e)
        {
            SetNightServiceEventArgs m_eve = (SetNightServiceEventArgs)e;

            string night_lst = string.Empty;
            CsExtUse use = CsExtUse.ExtUseYes;
            string routes = string.Empty;

            bool result = false;

            m_eve.GetNightServiceInfo(ref night_lst, ref use, ref routes, ref result);

            // Layout: night_lst 0, use 1, routes 2, result 3; use is a boxed CsExtUse enum.
            object[] args = new object[4];
            args[0] = night_lst;
            args[1] = use;
            args[2] = routes;
            args[3] = result;

            SetNightServiceDelegate set_night_service_del = new SetNightServiceDelegate(SetNightService);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, set_night_service_del, null, args);
        }

        /// <summary>
        /// Forwards every field of the night-transfer args, result included, to SetNightTransfer.
        /// </summary>
        private void HandleSetNightTransfer(object sender, EventArgs e)
        {
            SetNightTransferEventArgs m_eve = (SetNightTransferEventArgs)e;

            string host_ext = string.Empty;
            CsExtNightTransferType type = CsExtNightTransferType.ExtNightTransferExt;
            string transfer_ext = string.Empty;
            string pstn_routes = string.Empty;
            string ptn_routes = string.Empty;
            bool result = false;

            m_eve.GetNightTransferInfo(ref host_ext, ref type, ref transfer_ext, ref pstn_routes, ref ptn_routes, ref result);

            // Layout: host_ext 0, type 1, transfer_ext 2, pstn_routes 3, ptn_routes 4, result 5;
            // type is a boxed CsExtNightTransferType.
            object[] args = new object[6];
            args[0] = host_ext;
            args[1] = type;
            args[2] = transfer_ext;
            args[3] = pstn_routes;
            args[4] = ptn_routes;
            args[5] = result;

            SetNightTransferDelegate set_night_transfer_del = new SetNightTransferDelegate(SetNightTransfer);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, set_night_transfer_del, null, args);
        }

        /// <summary>
        /// Reads the same args type as HandleSetNightTransfer but queues GetNightTransfer with five
        /// values.
        /// </summary>
        private void HandleGetNightTransfer(object sender, EventArgs e)
        {
            SetNightTransferEventArgs m_eve = (SetNightTransferEventArgs)e;

            string host_ext = string.Empty;
            CsExtNightTransferType type = CsExtNightTransferType.ExtNightTransferExt;
            string transfer_ext = string.Empty;
            string pstn_routes = string.Empty;
            string ptn_routes = string.Empty;
            bool result = false;

            m_eve.GetNightTransferInfo(ref host_ext, ref type, ref transfer_ext, ref pstn_routes, ref ptn_routes, ref result);

            // Layout: host_ext 0, type 1, transfer_ext 2, ptn_routes 3, result 4.
            object[] args = new object[5];
            args[0] = host_ext;
            args[1] = type;
            args[2] = transfer_ext;
            args[3] = ptn_routes;
            args[4] = result;

            GetNightTransferDelegate get_night_transfer_del = new GetNightTransferDelegate(GetNightTransfer);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, get_night_transfer_del, null, args);
        }

        /// <summary>
        /// Forwards call id, queue, the CsCallStatus value and result to CallWaitQueue; the
        /// CallUnknown seed only initialises the ref argument.
        /// </summary>
        private void HandleCallWaitQueue(object sender, EventArgs e)
        {
            CallWaitQueueEventArgs call_wait_queue_evt = (CallWaitQueueEventArgs)e;

            string callId = string.Empty;
            string queue = string.Empty;
            CsCallStatus call_status = CsCallStatus.CallUnknown;
            bool result = false;

            call_wait_queue_evt.GetWaitInfo(ref callId, ref queue, ref call_status, ref result);

            object[] args = new object[4];
            args[0] = callId;
            args[1] = queue;
            args[2] = call_status;
            args[3] = result;

            CallWaitQueueDelegate call_wait_queue_del = new CallWaitQueueDelegate(CallWaitQueue);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, call_wait_queue_del, null, args);
        }

        /// <summary>
        /// Incoming-call events carry only caller and callee and no result flag, so CallIn is
        /// queued for every such event.
        /// </summary>
        private void HandleCallIn(object sender, EventArgs e)
        {
            CallEventArgs call_end_evt = (CallEventArgs)e;

            string caller = string.Empty;
            string callee = string.Empty;

            call_end_evt.GetInfo(ref caller, ref callee);

            object[] args = new object[2];
            args[0] = caller;
            args[1] = callee;

            CallDelegate call_del = new CallDelegate(CallIn);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, call_del, null, args);
        }

        /// <summary>
        /// Same two fields as HandleCallIn, sent to CanceCallIn; both are queued at Normal priority
        /// on one dispatcher, so a cancel raised after its call-in runs after it.
        /// </summary>
        private void HandleCancelCallIn(object sender, EventArgs e)
        {
            CallEventArgs call_evt = (CallEventArgs)e;

            string caller = string.Empty;
            string callee = string.Empty;

            call_evt.GetInfo(ref caller, ref callee);

            object[] args = new object[2];
            args[0] = caller;
            args[1] = callee;

            CallDelegate call_del = new CallDelegate(CanceCallIn);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, call_del, null, args);
        }

        /// <summary>
        /// Uses the four-field GetInfo of CallEventArgs, adding callId and linkId to caller and
        /// callee.
        /// </summary>
        private void HandleCallTalk(object sender, EventArgs e)
        {
            CallEventArgs call_evt = (CallEventArgs)e;

            string caller = string.Empty;
            string callee = string.Empty;
            string callId = string.Empty;
            string linkId = string.Empty;

            call_evt.GetInfo(ref caller, ref callee, ref callId, ref linkId);

            // Layout: caller 0, callee 1, callId 2, linkId 3, all strings.
            object[] args = new object[4];
            args[0] = caller;
            args[1] = callee;
            args[2] = callId;
            args[3] = linkId;

            CallTalkDelegate call_talk_del = new CallTalkDelegate(CallTalk);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, call_talk_del, null, args);
        }

        /// <summary>
        /// Uses the three-field GetInfo, which adds exten; the GetInfo a handler calls decides how
        /// many fields it takes from the shared CallEventArgs type.
        /// </summary>
        private void HandleCallEnd(object sender, EventArgs e)
        {
            CallEventArgs call_end_evt = (CallEventArgs)e;

            string caller = string.Empty;
            string callee = string.Empty;
            string  exten = string.Empty;

            call_end_evt.GetInfo(ref caller, ref callee, ref exten);

            object[] args = new object[3];
            args[0] = caller;
            args[1] = callee;
            args[2] = exten;

            CallEndDelegate call_end_del = new CallEndDelegate(CallEnd);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, call_end_del, null, args);
        }

        /// <summary>
        /// Forwards caller, callee, the message file name and result to VoiceMessage.
        /// </summary>
        private void HandleVoiceMessage(object sender, EventArgs e)
        {
            VoiceMessageArgs voice_message_evt = (VoiceMessageArgs)e;

            string caller = string.Empty;
            string callee = string.Empty;
            string filename = string.Empty;
            bool result = false;

            voice_message_evt.GetInfo(ref caller, ref callee, ref filename, ref result);

            object[] args = new object[4];
            args[0] = caller;
            args[1] = callee;
            args[2] = filename;
            args[3] = result;

            VoiceMessageDelegate call_end_del = new VoiceMessageDelegate(VoiceMessage);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, call_end_del, null, args);
        }

        /// <summary>
        /// Unpacks a call-out result and forwards all six fields to CallOut.
        /// </summary>
        private void HandleCallOut(object sender, EventArgs e)
        {
            CallOutEventArgs call_out_evt = (CallOutEventArgs)e;

            string caller = string.Empty;
            string callee = string.Empty;
            string group = string.Empty;
            string islimit = string.Empty;
            string bindnum = string.Empty;
            bool result = false;

            call_out_evt.GetInfo(ref caller, ref callee, ref group, ref islimit, ref bindnum, ref result);

            // Layout: caller 0, callee 1, group 2, islimit 3, bindnum 4, result 5; islimit arrives
            // as a string, so result is the only bool in the array.
            object[] args = new object[6];
            args[0] = caller;
            args[1] = callee;
            args[2] = group;
            args[3] = islimit;
            args[4] = bindnum;
            args[5] = result;

            CallOutDelegate call_out_del = new CallOutDelegate(CallOut);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, call_out_del, null, args);
        }

        /// <summary>
        /// dir_type travels as a string next to caller, callee and result.
        /// </summary>
        private void HandleCancelCallOut(object sender, EventArgs e)
        {
            CancelCallOutEventArgs call_evt = (CancelCallOutEventArgs)e;

            string caller = string.Empty;
            string callee = string.Empty;
            string dir_type = string.Empty;
            bool result = false;

            call_evt.GetInfo(ref caller, ref callee, ref dir_type, ref result);

            object[] args = new object[4];
            args[0] = caller;
            args[1] = callee;
            args[2] = dir_type;
            args[3] = result;

            CancelCallOutDelegate call_del = new CancelCallOutDelegate(CancelCallOut);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, call_del, null, args);
        }

        /// <summary>
        /// Two bools travel here: IsPause at index 2 and result at index 3. A swap between them
        /// would not be caught by type checks, so their order has to be kept by hand.
        /// </summary>
        private void HandlePauseService(object sender, EventArgs e)
        {
            ServiceEventArgs call_evt = (ServiceEventArgs)e;

            string exten = string.Empty;
            string bindnum = string.Empty;
            bool IsPause = false;
            bool result = false;

            call_evt.GetInfo(ref exten, ref bindnum, ref IsPause, ref result);

            object[] args = new object[4];
            args[0] = exten;
            args[1] = bindnum;
            args[2] = IsPause;
            args[3] = result;

            PauseServiceDelegate call_del = new PauseServiceDelegate(PauseService);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, call_del, null, args);
        }

        /// <summary>
        /// Forwards the full transfer description to Transfer.
        /// </summary>
        private void HandleTransfer(object sender, System.EventArgs e)
        {
            TransferArgs transfer_evt = (TransferArgs)e;
            string host_ext = string.Empty;
            string from_ext = string.Empty;
            string src_ext = string.Empty;
            string callId = string.Empty;
            string linkId = string.Empty;
            string num = string.Empty;
            string transType = string.Empty;
            bool result = false;

            transfer_evt.GetInfo(ref host_ext, ref from_ext, ref src_ext, ref callId, ref linkId, ref num, ref transType, ref result);
            
            // Layout: host_ext 0, from_ext 1, src_ext 2, callId 3, linkId 4, num 5, transType 6,
            // result 7.
            object[] args = new object[8];
            args[0] = host_ext;
            args[1] = from_ext;
            args[2] = src_ext;
            args[3] = callId;
            args[4] = linkId;
            args[5] = num;
            args[6] = transType;
            args[7] = result;

            TransferDelegate transfer_del = new TransferDelegate(Transfer);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, transfer_del, null, args);
        }

        /// <summary>
        /// A cancelled transfer carries host_ext, from_ext, callId and result in that order.
        /// </summary>
        private void HandleCancelTransfer(object sender, System.EventArgs e)
        {
            CancelTransferArgs cancel_transfer_evt = (CancelTransferArgs)e;
            
            string host_ext = string.Empty;
            string from_ext = string.Empty;
            string callId = string.Empty;
            bool result = false;
            cancel_transfer_evt.GetInfo(ref host_ext, ref from_ext, ref callId, ref result);

            object[] args = new object[4];
            args[0] = host_ext;
            args[1] = from_ext;
            args[2] = callId;
            args[3] = result;

            CancelTransferDelegate cancel_transfer_del = new CancelTransferDelegate(CancelTransfer);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, cancel_transfer_del, null, args);
        }

        /// <summary>
        /// Carries the first five transfer fields, without num and transType, plus result.
        /// </summary>
        private void HandleForceInsert(object sendder, System.EventArgs e)
        {
            ForceInsertArgs force_ins_evt = (ForceInsertArgs)e;

            string host_ext = string.Empty;
            string from_ext = string.Empty;
            string src_ext = string.Empty;
            string callId = string.Empty;
            string linkId = string.Empty;
            bool result = false;
            force_ins_evt.GetInfo(ref host_ext, ref from_ext, ref src_ext, ref callId, ref linkId, ref result);

            // Layout: host_ext 0, from_ext 1, src_ext 2, callId 3, linkId 4, result 5.
            object[] args = new object[6];
            args[0] = host_ext;
            args[1] = from_ext;
            args[2] = src_ext;
            args[3] = callId;
            args[4] = linkId;
            args[5] = result;

            ForceInsertDelegate force_ins_del = new ForceInsertDelegate(ForceInsert);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, force_ins_del, null, args);
        }

        /// <summary>
        /// Mirrors HandleCancelTransfer's four-field layout, host_ext, from_ext, callId and result,
        /// for CancelForceInsert.
        /// </summary>
        private void HandleCancelForceInsert(object sendder, System.EventArgs e)
        {
            CancelForceInsertArgs cancel_exeinsert_evt = (CancelForceInsertArgs)e;

            string host_ext = string.Empty;
            string from_ext = string.Empty;
            string callId = string.Empty;
            bool result = false;
            cancel_exeinsert_evt.GetInfo(ref host_ext, ref from_ext, ref callId, ref result);

            object[] args = new object[4];
            args[0] = host_ext;
            args[1] = from_ext;
            args[2] = callId;
            args[3] = result;

            CancelForceInsertDelegate cancel_force_ins_del = new CancelForceInsertDelegate(CancelForceInsert);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, cancel_force_ins_del, null, args);
        }

        /// <summary>
        /// Forwards host_ext, from_ext, src_ext, spyId and result to ExtenSpy.
        /// </summary>
        private void HandleExtenSpy(object sendder, System.EventArgs e)
        {
            ExtenSpyEventArgs exten_spy_evt = (ExtenSpyEventArgs)e;

            string host_ext = string.Empty;
            string from_ext = string.Empty;
            string src_ext = string.Empty;
            string spyId = string.Empty;
            bool result = false;
            exten_spy_evt.GetInfo(ref host_ext, ref from_ext, ref src_ext, ref spyId, ref result);

            // spyId sits at index 3, the slot that callId holds in the force-insert array.
            object[] args = new object[5];
            args[0] = host_ext;
            args[1] = from_ext;
            args[2] = src_ext;
            args[3] = spyId;
            args[4] = result;

            ExtenSpyDelegate exten_spy_del = new ExtenSpyDelegate(ExtenSpy);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, exten_spy_del, null, args);
        }

        /// <summary>
        /// Same layout as the spy event minus src_ext: host_ext 0, from_ext 1, spyId 2, result 3.
        /// </summary>
        private void HandleCancelExtenSpy(object sendder, System.EventArgs e)
        {
            CancelExtenSpyEventArgs cancle_exten_spy_evt = (CancelExtenSpyEventArgs)e;

            string host_ext = string.Empty;
            string from_ext = string.Empty;
            string spyId = string.Empty;
            bool result = false;
            cancle_exten_spy_evt.GetInfo(ref host_ext, ref from_ext, ref spyId, ref result);

            object[] args = new object[4];
            args[0] = host_ext;
            args[1] = from_ext;
            args[2] = spyId;
            args[3] = result;

            CancelExtenSpyDelegate cancel_exten_spy_del = new CancelExtenSpyDelegate(CancelExtenSpy);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, cancel_exten_spy_del, null, args);
        }

        /// <summary>
        /// Forwards host, cur_ext, idle_ext and callId plus result to ForceBreak.
        /// </summary>
        private void HandleForceBreak(object sender, System.EventArgs e)
        {
            ForceBreakArgs force_break_evt = (ForceBreakArgs)e;

            string host = string.Empty;
            string cur_ext = string.Empty;
            string idle_ext = string.Empty;
            string callId = string.Empty;
            bool result = false;
            force_break_evt.GetInfo(ref host, ref cur_ext, ref idle_ext, ref callId, ref result);

            object[] args = new object[5];
            args[0] = host;
            args[1] = cur_ext;
            args[2] = idle_ext;
            args[3] = callId;
            args[4] = result;

            ForceBreakDelegate force_break_del = new ForceBreakDelegate(ForceBreak);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, force_break_del, null, args);
        }

        /// <summary>
        /// Drops idle_ext from the force-break layout: host 0, cur_ext 1, callId 2, result 3.
        /// </summary>
        private void HandleCancelForceBreak(object sender, System.EventArgs e)
        {
            CancelForceBreakArgs cancel_force_break_evt = (CancelForceBreakArgs)e;

            string host = string.Empty;
            string cur_ext = string.Empty;
            string callId = string.Empty;
            bool result = false;
            cancel_force_break_evt.GetInfo(ref host, ref cur_ext, ref callId, ref result);

            object[] args = new object[4];
            args[0] = host;
            args[1] = cur_ext;
            args[2] = callId;
            args[3] = result;

            CancelForceBreakDelegate cancel_force_break_del = new CancelForceBreakDelegate(CancelForceBreak);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, cancel_force_break_del, null, args);
        }

        /// <summary>
        /// Forwards host, from_ext, src_ext and result to PickUp; there is no call id in this
        /// event.
        /// </summary>
        private void HandlePickUp(object sender, System.EventArgs e)
        {
            PickUpArgs pick_up_evt = (PickUpArgs)e;

            string host = string.Empty;
            string from_ext = string.Empty;
            string src_ext = string.Empty;
            bool result = false;
            pick_up_evt.GetInfo(ref host, ref from_ext, ref src_ext, ref result);

            object[] args = new object[4];
            args[0] = host;
            args[1] = from_ext;
            args[2] = src_ext;
            args[3] = result;

            PickUpDelegate pick_up_del = new PickUpDelegate(PickUp);

            // Like every handler here, it queues at Normal priority and returns without waiting
            // for PickUp to run.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, pick_up_del, null, args);
        }
    }
}
