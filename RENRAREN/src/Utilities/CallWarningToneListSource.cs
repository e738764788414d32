/*
 * Holds the list of warning tones for an observable list view, where each row has a sequence
 * number, a tone name and two button-enable flags. Names are the key for removal and the duplicate
 * check, while GetWarningToneInfo indexes by list position.
 */
using System.Collections.ObjectModel;
using System.Linq;


namespace RENRAREN.Utilities
{
    public class CallWarningToneInfo
    {
        public CallWarningToneInfo(int sequenceNum, string strWarningToneName, bool bSetDefault, bool bDelete)
        {
            SequenceNum = sequenceNum;
            StrWarningToneName = strWarningToneName;
            StrSetDefaultStatus = bSetDefault;
            EnableDeleteStatus = bDelete;
        }

        public int SequenceNum { get; set; }

        public string StrWarningToneName { get; set; }

        /// <summary>
        /// Despite the Str prefix this is a bool, taken from the bSetDefault argument.
        /// </summary>
        public bool StrSetDefaultStatus { get; set; }

        public bool EnableDeleteStatus { get; set; }

    }

    //告警铃声
    public class CallWarningToneListSource : ObservableCollection<CallWarningToneInfo>
    {
        public bool AddToWarningToneList(int sequenceNum, string strWarningToneName, bool bSetDefault, bool bDelete)
        {
            Add(new CallWarningToneInfo(sequenceNum, strWarningToneName, bSetDefault, bDelete));
            return true;
        }

        /// <summary>
        /// Removes the first row whose name matches exactly and returns true, or returns false when
        /// no row matches.
        /// </summary>
        public bool RemoveFromWarningToneList(string strWarningToneName)
        {
            for (int nCounter = 0; nCounter < Count; nCounter++)
            {
                CallWarningToneInfo info = Items.ElementAt(nCounter);
                if (info.StrWarningToneName == strWarningToneName)
                {
                    RemoveAt(nCounter);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// sequenceNum is used as a zero-based list position, not matched against the SequenceNum
        /// property.
        /// </summary>
        public string GetWarningToneInfo(int sequenceNum)
        {
            CallWarningToneInfo info = Items.ElementAt(sequenceNum);
            return info.StrWarningToneName;
        }

        /// <summary>
        /// Compares only the text before the first dot. For example, "ring.wav" and "ring.mp3" both
        /// give "ring", so they match and the method returns true.
        /// </summary>
        public bool IsContainFile(string fileName)
        {
            for (int nCounter = 0; nCounter < Count; nCounter++)
            {
                CallWarningToneInfo info = Items.ElementAt(nCounter);
                string[] strName = info.StrWarningToneName.Split('.');
                string[] strFileName = fileName.Split('.');
                if (strName[0] == strFileName[0])
                {
                    return true;
                }
            }
            return false;
        }
    }
}
