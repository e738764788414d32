/*
 * Checks the talk-line text that the object from ExpandInfo.GetInstance builds from its call
 * fields, and what its ClearStrTalkInfo call resets. Each test sets every field it asserts on.
 */
using RENRAREN.Utilities;
using Xunit;

namespace RENRAREN.Tests
{
    public class ExpandInfoTests
    {
        [Fact]
        public void TalkInfoLineCarriesTypeAndTheTimeTheMainWindowReadsBack()
        {
            var info = ExpandInfo.GetInstance();
            info.SetStrTalkType("新来电");
            info.SetStrCallType("外线");
            info.SetTalkName("张三");
            info.SetStrTalkNumber("013800138000");

            string line = info.GetStrTalkInfo("00:01:23");

            // The hang-up handler takes the first three characters and 8 characters two after ')'.
            Assert.Equal("新来电", line.Substring(0, 3));
            // IndexOf returns the first ')', so this position holds only while no text before the
            // number's closing parenthesis contains one.
            Assert.Equal("00:01:23", line.Substring(line.IndexOf(')') + 2, 8));
            Assert.Contains("张三(013800138000)", line);
        }

        [Fact]
        public void ClearStrTalkInfoEndsTheCallButKeepsTheCallId()
        {
            var info = ExpandInfo.GetInstance();
            info.SetStrTalkType("通话中");
            info.SetStrTalkNumber("8001");
            info.SetIsTalking(true);
            info.SetId("17");

            info.ClearStrTalkInfo();

            Assert.Equal(0, info.GetStrTalkType().Length);
            Assert.Equal(0, info.GetStrTalkNumber().Length);
            Assert.False(info.GetIsTalking());
            // The clear resets the talk type, number and talking flag, but the id set before it
            // survives.
            Assert.Equal("17", info.GetId());
        }
    }
}
