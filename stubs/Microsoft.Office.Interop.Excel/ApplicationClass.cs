// Stand-in for Excel's Application object (Excel is a host program driven through COM):
// only the members RENRAREN calls. It holds its workbooks in memory.
namespace Microsoft.Office.Interop.Excel
{
    public class ApplicationClass
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
            Workbooks.Close();
        }
    }

    public enum XlWBATemplate
    {
        xlWBATWorksheet = -4167
    }

    public enum XlPlatform
    {
        xlWindows = 2
    }
}
