using System;
using System.Collections.Generic;
using RENRAREN.Utilities;
using Xunit;

namespace RENRAREN.Tests
{
    /// <summary>
    /// Jobs that run through the bridge: WrapBridgeService, Module1, the exchange's stand-in,
    /// Module1's callbacks and the sink's events.
    /// </summary>
    [Collection("Exchange")]
    public class BridgeTests : ExchangeTest
    {
        private QueryExtenInfoArgs QueryExten(string exten)
        {
            QueryExtenInfoArgs info = null;
            Sink.QueryExtenInfoEvent += (sender, e) => info = (QueryExtenInfoArgs)e;
            WrapBridgeService.BsQueryExtenInfo(exten);
            return info;
        }

        private static string[] Bind(BindPhoneEventArgs e, out bool ok)
        {
            string user = null, phone = null, rights = null, type = null, version = null, error = null;
            ok = false;
            e.GetBindInfo(ref user, ref phone, ref rights, ref type, ref version, ref error, ref ok);
            return new[] { user, phone, rights, error };
        }

        [Fact]
        public void BindDeliversUserExtensionRightsAndSuccess()
        {
            BindPhoneEventArgs bind = null;
            Sink.BindEvent += (sender, e) => bind = (BindPhoneEventArgs)e;

            WrapBridgeService.BsBindPhoneNum("operator1", "secret", "8001", string.Empty);

            string[] info = Bind(bind, out bool ok);
            Assert.True(ok);
            Assert.Equal("operator1", info[0]);
            Assert.Equal("8001", info[1]);
            Assert.Matches("^1{16}$", info[2]);
        }

        [Fact]
        public void BindToAnUnknownExtensionFailsWithTheTextLoginWindowMaps()
        {
            BindPhoneEventArgs bind = null;
            Sink.BindEvent += (sender, e) => bind = (BindPhoneEventArgs)e;

            WrapBridgeService.BsBindPhoneNum("operator1", "secret", "9999", string.Empty);

            string[] info = Bind(bind, out bool ok);
            Assert.False(ok);
            Assert.Contains("Extension is not find in db", info[3]);
        }

        [Fact]
        public void SettingAnExtensionsCallingRightIsReportedAndKept()
        {
            SetExtLimitEventArgs set = null;
            Sink.SetExtLimitEvent += (sender, e) => set = (SetExtLimitEventArgs)e;

            WrapBridgeService.BsSetExtLimit("8003", (int)CsExtLimit.ExtLimitNational);

            string exten = null, user = null, error = null;
            CsExtLimit limit = CsExtLimit.ExtLimitUnknown;
            bool ok = false;
            set.GetExtLimitInfo(ref exten, ref limit, ref user, ref error, ref ok);
            Assert.True(ok);
            Assert.Equal("8003", exten);
            Assert.Equal(CsExtLimit.ExtLimitNational, limit);

            string name = null, group = null, alarm = null, start = null, end = null;
            int newMessages = 0, oldMessages = 0;
            CsExtDndStatus dnd = CsExtDndStatus.ExtDndUnknown;
            limit = CsExtLimit.ExtLimitUnknown;
            QueryExten("8003").GetInfo(ref exten, ref group, ref name, ref alarm, ref newMessages, ref oldMessages, ref limit, ref dnd, ref start, ref end, ref ok);
            Assert.Equal(CsExtLimit.ExtLimitNational, limit);
        }

        [Fact]
        public void AllExtensionsParseIntoTheExchangesNumbers()
        {
            string exts = null;
            Sink.QueryAllExtsEvent += (sender, e) => ((QueryAllExtsEventArgs)e).GetInfo(ref exts);

            WrapBridgeService.BsQueryAllExtens();

            Parser.ParseExtsWithAnd(exts, out List<string> numbers);
            Assert.Equal(new[] { "8001", "8002", "8003", "8004", "8005" }, numbers);
        }

        [Fact]
        public void AChineseExtensionNameSurvivesTheRoundTrip()
        {
            WrapBridgeService.BsSetExtName("8004", "李娜");

            string exten = null, group = null, name = null, alarm = null, start = null, end = null;
            int newMessages = 0, oldMessages = 0;
            CsExtLimit limit = CsExtLimit.ExtLimitUnknown;
            CsExtDndStatus dnd = CsExtDndStatus.ExtDndUnknown;
            bool ok = false;
            QueryExten("8004").GetInfo(ref exten, ref group, ref name, ref alarm, ref newMessages, ref oldMessages, ref limit, ref dnd, ref start, ref end, ref ok);
            Assert.Equal("李娜", name);
        }
    }
}
