/*
 * Sends bind and extension-list requests through the bridge and checks the replies the exchange
 * raises on the sink. Each test uses the base class's Raised, whose returned values are read by
 * position in the order noted on Bind.
 */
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
        // user, phone, rights, server type, server version, error, success
        private object[] Bind(string phone) =>
            Raised("BindEvent", () => WrapBridgeService.BsBindPhoneNum("operator1", "secret", phone, string.Empty));

        [Fact]
        public void BindDeliversUserExtensionRightsAndSuccess()
        {
            object[] bind = Bind("8001");

            Assert.True((bool)bind[6]);
            Assert.Equal(new object[] { "operator1", "8001" }, new[] { bind[0], bind[1] });
            // Index 6 is the success flag and index 2 holds the rights, which for this extension
            // must be exactly sixteen '1' characters.
            Assert.Matches("^1{16}$", (string)bind[2]);
        }

        [Fact]
        public void BindToAnUnknownExtensionFailsWithTheTextLoginWindowMaps()
        {
            // 9999 is not among the exchange's extensions (8001 to 8005 in the last test), so the
            // bind fails and index 5 carries the error text.
            object[] bind = Bind("9999");

            Assert.False((bool)bind[6]);
            Assert.Contains("Extension is not find in db", (string)bind[5]);
        }

        [Fact]
        public void AllExtensionsParseIntoTheExchangesNumbers()
        {
            var answer = Raised("QueryAllExtsEvent", () => WrapBridgeService.BsQueryAllExtens());

            Parser.ParseExtsWithAnd((string)answer[0], out List<string> numbers);
            Assert.Equal(new[] { "8001", "8002", "8003", "8004", "8005" }, numbers);
        }
    }
}
