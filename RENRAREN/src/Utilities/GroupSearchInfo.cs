/*
 * Holds one group row for a search result grid, with its number, name, rights and outside-call and
 * member-call settings as strings and two bools that enable the edit and delete actions.
 */
namespace RENRAREN.Utilities
{
    public class GroupSearchInfo
    {
        public GroupSearchInfo(string strGroupNo, string strGroupName, string strGroupRight, string strAllowOut, string strAllowMemberInCall, bool bEnableEditStatus, bool bEnableDeleteStatus)
        {
            GroupNo = strGroupNo;
            GroupName = strGroupName;
            GroupRight = strGroupRight;
            AllowOutSide = strAllowOut;
            AllowMemberInCall = strAllowMemberInCall;
            EnableEditStatus = bEnableEditStatus;
            EnableDeleteStatus = bEnableDeleteStatus;
        }

        public string GroupNo { get; set; }

        public string GroupName { get; set; }

        public string GroupRight { get; set; }

        public string AllowOutSide { get; set; }

        public string AllowMemberInCall { get; set; }

        public bool EnableEditStatus { get; set; }

        public bool EnableDeleteStatus { get; set; }
    }
}
