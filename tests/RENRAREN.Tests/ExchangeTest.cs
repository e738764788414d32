using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

namespace RENRAREN.Tests
{
    /// <summary>
    /// Base of the tests that run a job through the bridge: WrapBridgeService, Module1, the
    /// exchange's stand-in, Module1's callbacks and the sink's events. The sink and the exchange
    /// are shared by the whole run, so these classes join the "Exchange" collection.
    /// </summary>
    public abstract class ExchangeTest
    {
        protected readonly SinkBridgeService Sink;

        protected ExchangeTest()
        {
            // The sink's constructor hands it to App, a WPF object that cannot be made under Mono.
            Sink = (SinkBridgeService)FormatterServices.GetUninitializedObject(typeof(SinkBridgeService));
            // The sink drops most results while nothing listens to HeartBeatEvent.
            Sink.HeartBeatEvent += (sender, e) => { };
            WPFHost.sinkService = Sink;
            // Registers the service event with the exchange, the part of BsInitService that does
            // not build the sink.
            unsafe { Module1.InitService(null); }
            // Signs in, so that the exchange names Op as the operator of what follows.
            Sink.BindEvent += (sender, e) => { };
            WrapBridgeService.BsBindPhoneNum(Op, "pw", "8001", string.Empty);
        }

        protected const string Op = "op1";

        private sealed class Catch
        {
            public EventArgs Args;
            public void On(object sender, EventArgs e) => Args = e;
        }

        /// <summary>
        /// Runs the job and returns what the named sink event carried, read through its Get method
        /// as the screens read it (count picks among overloads).
        /// </summary>
        protected object[] Raised(string eventName, Action job, int count = -1)
        {
            EventInfo ev = typeof(SinkBridgeService).GetEvent(eventName);
            var seen = new Catch();
            Delegate handler = Delegate.CreateDelegate(ev.EventHandlerType, seen, nameof(Catch.On));
            ev.AddEventHandler(Sink, handler);
            try
            {
                job();
            }
            finally
            {
                ev.RemoveEventHandler(Sink, handler);
            }
            Assert.NotNull(seen.Args);
            MethodInfo get = seen.Args.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .First(m => m.Name.StartsWith("Get") && (count < 0 || m.GetParameters().Length == count));
            var values = new object[get.GetParameters().Length];
            object value = get.Invoke(seen.Args, values);
            return values.Length == 0 ? new[] { value } : values;
        }
    }
}
