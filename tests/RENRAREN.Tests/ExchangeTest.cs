using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Xunit;

// One test class at a time, beside the exchange's own thread: Mono's loader can crash when several
// threads load the program's types at once (their WPF references are missing there).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
            // Signs in, so that the exchange names Op as the operator of what follows; the
            // exchange answers in order, so the answers left from an earlier test come before it.
            Raised("BindEvent", () => WrapBridgeService.BsBindPhoneNum(Op, "pw", "8001", string.Empty));
        }

        protected const string Op = "op1";

        private sealed class Catch
        {
            public readonly ManualResetEventSlim Seen = new ManualResetEventSlim();
            public EventArgs Args;

            public void On(object sender, EventArgs e)
            {
                if (!Seen.IsSet)
                {
                    Args = e;
                    Seen.Set();
                }
            }
        }

        /// <summary>
        /// Runs the job, waits for the exchange's first answer on the named sink event and returns
        /// what it carried, read through its Get method as the screens read it (count picks among
        /// overloads).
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
                Assert.True(seen.Seen.Wait(TimeSpan.FromSeconds(10)), eventName + " did not come");
            }
            finally
            {
                ev.RemoveEventHandler(Sink, handler);
            }
            MethodInfo get = seen.Args.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .First(m => m.Name.StartsWith("Get") && (count < 0 || m.GetParameters().Length == count));
            var values = new object[get.GetParameters().Length];
            object value = get.Invoke(seen.Args, values);
            return values.Length == 0 ? new[] { value } : values;
        }
    }
}
