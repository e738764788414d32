/*
 * Walks one group through its whole life on the exchange in a single test, because each step
 * relies on the state the previous one left. The steps are create, change properties including a
 * rename, link to other groups, add and remove members, and delete. Members reads a group's
 * members through the group-member query and ParseExtsWithAnd, and returns them comma-joined.
 * After the delete, the last member is found in Default with an empty name and ExtLimitPbx.
 */
using System.Collections.Generic;
using RENRAREN.Utilities;
using Xunit;

namespace RENRAREN.Tests
{
    /// <summary>
    /// A group's life through the exchange: create, properties, relations, join, quit, delete,
    /// with the group and member queries as the group screen reads them.
    /// </summary>
    [Collection("Exchange")]
    public class GroupTests : ExchangeTest
    {
        private string Members(string group)
        {
            // Index 1 of the answer is the '&'-separated member text. A group with no members, or
            // a deleted group, gives an empty string here.
            var answer = Raised("QueryGroupExtenEvent", () => WrapBridgeService.BsQueryGroupExten(group));
            Parser.ParseExtsWithAnd((string)answer[1], out List<string> extens);
            return string.Join(",", extens);
        }

        [Fact]
        public void GroupIsCreatedChangedJoinedLeftAndDeleted()
        {
            // The third argument, 0, comes back in the event as ExtDndCancel.
            Assert.Equal(new object[] { "Night", CsExtLimit.ExtLimitCity, CsExtDndStatus.ExtDndCancel, 1, 0, Op, "", true },
                Raised("CreateGroupEvent", () => WrapBridgeService.BsCreateGroup("Night", (int)CsExtLimit.ExtLimitCity, 0, 1, 0)));
            // This call renames Night to Night2 while it sets the rights, do-not-disturb with its
            // hours, and the two flags. Every later step uses only the new name.
            Assert.Equal(new object[] { "Night", "Night2", "1", CsExtLimit.ExtLimitNational, CsExtDndStatus.ExtDndSet, "22:00", "07:00", 0, 1, Op, "", true },
                Raised("SetGroupPropEvent", () => WrapBridgeService.BsSetGroupProp("Night", "Night2", 1, (int)CsExtLimit.ExtLimitNational, 1, "22:00", "07:00", 0, 1)));
            Assert.Equal(new object[] { "Night2", CsExtLimit.ExtLimitNational, CsExtDndStatus.ExtDndSet, "22:00", "07:00", 0, 1, 4, true },
                Raised("QueryGroupInfoEvent", () => WrapBridgeService.BsQueryGroupInfo("Night2")));

            // The relation text keeps its trailing comma in both the event and the query answer.
            Assert.Equal(new object[] { "Night2", "Front,Sales,", "", 2, Op, true },
                Raised("LinkGroupEvent", () => WrapBridgeService.BsSetGroupRelation("Night2", "Front,Sales,", 2, 0, 1)));
            Assert.Equal(new object[] { "Night2", "Front,Sales,", true },
                Raised("QueryGroupRelevanceEvent", () => WrapBridgeService.BsQueryGroupRelevance("Night2")));

            // The event reports the calling right and the keep flag that were passed, with the
            // flag as the string "1".
            Assert.Equal(new object[] { "Night2", "8003,8005", "", CsExtLimit.ExtLimitNational, "1", Op, true },
                Raised("JoinGroupEvent", () => WrapBridgeService.BsJoinGroup("Night2", "8003,8005", (int)CsExtLimit.ExtLimitNational, 1)));
            Assert.Equal("8003,8005", Members("Night2"));
            // Quitting moves 8003 into Default with ExtLimitPbx, as the event reports.
            Assert.Equal(new object[] { "8003", "Night2", "Default", CsExtLimit.ExtLimitPbx, "0", Op, "", true },
                Raised("QuitGroupEvent", () => WrapBridgeService.BsQuitGroup("8003", "Night2", 0, (int)CsExtLimit.ExtLimitPbx)));
            Assert.Equal("8005", Members("Night2"));

            Assert.Equal(new object[] { "Night2", 1, Op, "", true },
                Raised("DeleteGroupEvent", () => WrapBridgeService.BsDeleteGroup("Night2", 1)));
            Assert.Equal("", Members("Night2"));
            var left = Raised("QueryExtenInfoEvent", () => WrapBridgeService.BsQueryExtenInfo("8005"));
            // Indexes 2 and 6 of the extension query are the name and the calling right.
            Assert.Equal(new object[] { "", CsExtLimit.ExtLimitPbx }, new[] { left[2], left[6] });
            // The text is split before Contains, so 8005 must match a whole member rather than
            // part of a longer number.
            Assert.Contains("8005", Members("Default").Split(','));
        }
    }
}
