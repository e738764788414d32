// Stand-in for Excel's Workbook and Sheets: only the members RENRAREN calls.
// A workbook is written as tab-separated text (Excel's text format): one line per row.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbook
    {
        public Workbook()
        {
            Worksheets = new Sheets(this);
        }

        public Sheets Worksheets { get; }

        // The file a binary workbook was opened from.
        internal byte[] Binary;

        public bool Saved { get; set; }

        /// <summary>
        /// Unlike Excel, which saves the whole workbook in its own format, this stub writes only
        /// the first sheet as tab-separated text, or an opened binary file's bytes unchanged.
        /// </summary>
        public void SaveCopyAs(object Filename)
        {
            ((Worksheet)Worksheets[1]).Write((string)Filename);
        }

        /// <summary>
        /// Unlike Excel, which saves the workbook when SaveChanges is true, this stub ignores all
        /// three arguments and saves nothing.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            Worksheets.Clear();
        }
    }

    public class Sheets
    {
        private readonly Workbook _book;
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        internal Sheets(Workbook book)
        {
            _book = book;
        }

        public int Count => _sheets.Count;

        // 1-based, as in Excel.
        public object this[object Index] => _sheets[(int)Index - 1];

        internal Worksheet Add(string name)
        {
            var sheet = new Worksheet { Name = name, Book = _book };
            _sheets.Add(sheet);
            return sheet;
        }

        internal void Clear()
        {
            _sheets.Clear();
        }
    }

    public class Worksheet
    {
        internal readonly Dictionary<(int Row, int Col), Cell> CellMap = new Dictionary<(int, int), Cell>();
        internal readonly Dictionary<int, int> ColumnWidths = new Dictionary<int, int>();

        public Worksheet()
        {
            Cells = new Range(this, 1, 1, Range.MaxRow, Range.MaxCol);
            Columns = Cells;
        }

        internal Workbook Book;

        public string Name { get; set; }

        public Range Cells { get; }

        public Range Columns { get; }

        // "A2", "H2": column letters and row number.
        public Range get_Range(object Cell1, object Cell2)
        {
            var (r1, c1) = Parse((string)Cell1);
            var (r2, c2) = Parse((string)(Cell2 ?? Cell1));
            return new Range(this, r1, c1, r2, c2);
        }

        /// <summary>
        /// FileFormat and the other options are ignored, unlike in Excel.
        /// </summary>
        public void SaveAs(string Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local)
        {
            Write(Filename);
        }

        internal void Write(string fileName)
        {
            if (Book.Binary != null)
            {
                File.WriteAllBytes(fileName, Book.Binary);
                return;
            }
            var text = new StringBuilder();
            int rows = CellMap.Count == 0 ? 0 : CellMap.Keys.Max(k => k.Row);
            for (int row = 1; row <= rows; row++)
            {
                int cols = CellMap.Keys.Where(k => k.Row == row).Select(k => k.Col).DefaultIfEmpty(0).Max();
                text.AppendLine(string.Join("\t", Enumerable.Range(1, cols).Select(col =>
                    CellMap.TryGetValue((row, col), out Cell cell) ? System.Convert.ToString(cell.Value) : "")));
            }
            File.WriteAllText(fileName, text.ToString(), Encoding.Default);
        }

        private static (int, int) Parse(string address)
        {
            int col = 0, i = 0;
            for (; i < address.Length && char.IsLetter(address[i]); i++)
            {
                col = col * 26 + char.ToUpperInvariant(address[i]) - 'A' + 1;
            }
            return (int.Parse(address.Substring(i)), col);
        }
    }

    internal class Cell
    {
        public object Value;
        public object Bold;
        public object NumberFormatLocal;
    }
}
