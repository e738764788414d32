/*
 * Unit tests of the in-memory stores: ExtDataStore for extensions and groups, GroupRelation for
 * links between groups, and two list sources for UI rows. Each ExtDataStore test starts from a new
 * store. GroupRelation comes from GetInstance, so its test uses rel-prefixed names and deletes its
 * groups at the end.
 */
using System.Linq;
using RENRAREN.Utilities;
using Xunit;

namespace RENRAREN.Tests
{
    public class StoreTests
    {
        [Fact]
        public void ExtensionsAreStoredUpdatedAndCleared()
        {
            var store = new ExtDataStore();
            // The Name set on 802 before insertion reads back null, so InsertExtInfo does not
            // carry it over.
            store.InsertExtInfo(new ExtInfo("802") { Name = "dropped" });
            store.InsertExtInfo(new ExtInfo("801"));

            // The group argument is empty here, and the extension still reads back as Default.
            store.UpdateExtInfo("801", "Li", "", 2, 1, CsExtLimit.ExtLimitCity, CsExtDndStatus.ExtDndSet, "07:00", "22:00", "07:00");
            // Updating an unknown number adds nothing: 999 is still absent afterwards.
            store.UpdateExtInfo("999", "nobody", "G", 0, 0, CsExtLimit.ExtLimitCity, CsExtDndStatus.ExtDndSet, "", "", "");
            var li = store.GetExtInfo("801");
            Assert.Equal(new object[] { "Li", "Default", 2, CsExtLimit.ExtLimitCity, CsExtDndStatus.ExtDndSet },
                new object[] { li.Name, li.GroupName, li.NewVoiceMessages, li.ExtLimit, li.ExtDnd });
            Assert.Null(store.GetExtInfo("802").Name);
            Assert.Null(store.GetExtInfo("999"));
            Assert.False(store.SetExtDnd("999", CsExtDndStatus.ExtDndSet, "", ""));
            Assert.Equal(new[] { "801" }, store.GetExtNumByName("Li"));

            // ClearExtProp resets the same object GetExtInfo returned earlier, so li shows the new
            // values without a second lookup.
            store.ClearExtProp("801");
            Assert.Equal(new object[] { "", CsExtLimit.ExtLimitPbx, CsExtDndStatus.ExtDndCancel, 0, "Default" },
                new object[] { li.Name, li.ExtLimit, li.ExtDnd, li.NewVoiceMessages, li.GroupName });
        }

        [Fact]
        public void GroupsAreCreatedJoinedRenamedAndRemoved()
        {
            var store = new ExtDataStore();
            store.InsertExtInfo(new ExtInfo("801"));
            store.InsertGroup("Sales", CsExtDndStatus.ExtDndSet, CsExtLimit.ExtLimitCity, "22:00", "07:00", 1, 0);
            // This second insert of Sales is ignored. The do-not-disturb status and hours read
            // later are still the ones from the first insert.
            store.InsertGroup("Sales", CsExtDndStatus.ExtDndCancel, CsExtLimit.ExtLimitPbx, "", "", 0, 0);
            store.InsertGroup("Admin", CsExtDndStatus.ExtDndCancel, CsExtLimit.ExtLimitPbx, "", "", 0, 0);
            store.InsertExtToGroup("801", "Sales");
            // 805 was never inserted as an extension, yet it is listed as a member.
            store.InsertExtToGroup("805", "Sales");

            Assert.Equal("Sales", store.GetExtGroup("801"));
            Assert.Equal(new[] { "801", "805" }, store.GetExtsInGroup("Sales"));
            Assert.Equal(new[] { "Default", "Admin", "Sales" }, store.GetAllGroups());

            // The rename keeps do-not-disturb and its hours, and takes only the new limit and the
            // two flags.
            store.UpdateGroup("Sales", "Market", CsExtDndStatus.ExtDndCancel, CsExtLimit.ExtLimitNational, "", "", 0, 1);
            var dnd = CsExtDndStatus.ExtDndUnknown; var limit = CsExtLimit.ExtLimitUnknown;
            string start = null, end = null; int allowOut = -1, allowMember = -1;
            store.GetGroupProp("Market", ref dnd, ref limit, ref start, ref end, ref allowOut, ref allowMember);
            Assert.Equal(new object[] { CsExtDndStatus.ExtDndSet, CsExtLimit.ExtLimitNational, "22:00", "07:00", 0, 1 },
                new object[] { dnd, limit, start, end, allowOut, allowMember });
            Assert.False(store.IsGroupExisted("Sales"));
            // A rename onto an existing name is refused, and the members stay under Market.
            store.UpdateGroup("Market", "Admin", CsExtDndStatus.ExtDndCancel, CsExtLimit.ExtLimitPbx, "", "", 0, 0);
            Assert.Equal(new[] { "801", "805" }, store.GetExtsInGroup("Market"));

            store.RemoveExtFromGroup("805", "Market");
            Assert.Equal(new[] { "801" }, store.GetExtsInGroup("Market"));
            store.RemoveGroup("Market");
            // A removed group yields null rather than an empty list.
            Assert.Null(store.GetExtsInGroup("Market"));
            Assert.Equal(new[] { "Default", "Admin" }, store.GetAllGroups());
        }

        [Fact]
        public void GroupRelationsFollowRenamesAndDeletes()
        {
            var rel = GroupRelation.GetInstance();
            rel.InsertGroupRelation("relA", "relB,relC");
            // A second insert for relA is ignored, and its first relation text is kept.
            rel.InsertGroupRelation("relA", "ignored");
            rel.InsertGroup("relB");

            // Renaming relB rewrites it in place within relA's list.
            rel.UpdateRelation("relB", "relX");
            Assert.Equal("relX,relC", rel.GetGroupRelation("relA"));
            // Renaming to an empty name drops relC from the list together with its comma.
            rel.UpdateRelation("relC", "");
            Assert.Equal("relX", rel.GetGroupRelation("relA"));

            // This renames relB's own entry, which InsertGroup created with an empty relation
            // text. Afterwards the old name reads null.
            rel.UpdateGroup("relB", "relX");
            // UpdateGroupRelation on an unknown group adds nothing.
            rel.UpdateGroupRelation("relNone", "relA");
            Assert.Equal("", rel.GetGroupRelation("relX"));
            Assert.Null(rel.GetGroupRelation("relB"));
            Assert.Null(rel.GetGroupRelation("relNone"));

            // Deleting both entries removes everything this test added to the shared instance.
            rel.DeleteGroup("relA");
            rel.DeleteGroup("relX");
            Assert.Null(rel.GetGroupRelation("relA"));
        }

        // The extension icons' sort (ExtMgr.RefreshExtIndex into UiSortInfo) draws ExtStatusIcon, a WPF control: not run here.
        [Fact]
        public void ListSourcesRemoveAndPutBackRowsByPosition()
        {
            var alarms = new AlarmClockStatusListSource();
            foreach (var n in new[] { "801", "802", "803" })
                alarms.AddToAlarmClockStatusList(n, "G", "", "", "", "", false, false, "");
            var row = alarms[1];
            // RemoveInfo returns the removed row's index, and inserting the saved row at that
            // index restores the original order.
            Assert.Equal(1, alarms.RemoveInfo("802"));
            alarms.InsertInfo(1, row);
            Assert.Equal(new[] { "801", "802", "803" }, alarms.Select(a => a.PhoneNum));
            // A missing number gives -1.
            Assert.Equal(-1, alarms.RemoveInfo("none"));

            var groups = new GroupSearchListSource();
            groups.AddToGroupSearchList("1", "A", "", "", "", true, true);
            groups.AddToGroupSearchList("7", "B", "", "", "", true, true);
            groups.UpdateGroupSearchList("B", "C", "市话", "是", "否", true, true);
            // The second row shows number 2 although it was added as "7".
            Assert.Equal(new[] { "1A", "2C" }, groups.Select(g => g.GroupNo + g.GroupName));
            Assert.Equal(0, groups.RemoveFromGroupSearchList("A"));
            // The return values differ from the alarm list: 0 after removing A, and 1 when the
            // name is missing.
            Assert.Equal(1, groups.RemoveFromGroupSearchList("none"));
        }
    }
}
