/*
 * Holds a public integer index, first set from the constructor's argument.
 */
using System.Windows.Forms;

namespace RENRAREN.Utilities
{
    class UiSortInfo
    {
        public int UiIndex { get; set; }
        
        public UiSortInfo(int iIndex)
        {
            this.UiIndex = iIndex;
        }
    }
}
