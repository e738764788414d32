using System.Globalization;
using System.Windows;
using System.Collections.ObjectModel;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// 用于组查询列表显示的数据类(stand by)
    /// </summary>
    public class GroupSearchListSource : ObservableCollection<GroupSearchInfo>
    {
        /// <summary>
        /// Adds to group search list.
        /// </summary>
        /// <param name="strGroupNo">The STR group no.</param>
        /// <param name="strGroupName">Name of the STR group.</param>
        /// <param name="strGroupRight">The STR group right.</param>
        /// <param name="strAllowOut">The STR allow out.</param>
        /// <param name="strAllowMemberInCall">The STR allow member in call.</param>
        /// <param name="bEnableEditStatus">if set to <c>true</c> [b enable edit status].</param>
        /// <param name="bEnableDeleteStatus">if set to <c>true</c> [b enable delete status].</param>
        /// <returns></returns>
        public bool AddToGroupSearchList(string strGroupNo, string strGroupName, string strGroupRight, string strAllowOut, string strAllowMemberInCall, bool bEnableEditStatus, bool bEnableDeleteStatus)
        {
            // Always returns true; the result carries no failure signal, so callers should not
            // branch on it.
            Add(new GroupSearchInfo(strGroupNo, strGroupName, strGroupRight, strAllowOut, strAllowMemberInCall, bEnableEditStatus, bEnableDeleteStatus));
            return true;
        }
        /// <summary>
        /// 从列表中删除
        /// </summary>
        /// <param name="strGroupName">要删除的分组名</param>
        public int RemoveFromGroupSearchList(string strGroupName)
        {
            // Returns the zero-based position the removed item held, or Count when no name
            // matched, so a miss is told apart by index equal to the old Count.
            int index = 0;
            foreach (var obj in Items)
            {
                if (obj.GroupName == strGroupName)
                {
                    // Only the first item with this name is removed, and the loop exits at once so
                    // the collection is never enumerated after being changed.
                    Remove(obj);
                    return index;
                }
                index++;
            }
            return index;
        }

        public bool UpdateGroupSearchList(string strOldGroupName, string strNewName, string strGroupRight, string strAllowOut, string strAllowMemberInCall, bool bEnableEditStatus, bool bEnableDeleteStatus)
        {
            // The counter is one-based so it can serve both as the new item's number and, minus
            // one, as its slot.
            int index = 1;
            foreach (var obj in Items)
            {
                if (obj.GroupName == strOldGroupName)
                {
                    // The replacement's number is rebuilt from its position, not kept from the old
                    // item; with the match in the third slot it becomes "3".
                    var groupSearch = new GroupSearchInfo(index.ToString(CultureInfo.InvariantCulture), strNewName, strGroupRight, strAllowOut, strAllowMemberInCall, bEnableEditStatus, bEnableDeleteStatus);
                    // SetItem replaces in place, raising a Replace notification so bound lists
                    // keep the row where it was.
                    SetItem(index - 1, groupSearch);
                    break;
                }
                index++;
            }
            // Returns true even when no group had the old name and nothing was changed.
            return true;
        }
    }
}
