// Stand-in for Excel's Workbooks collection: only the members RENRAREN calls.
// Opened files are read in the stand-in's own workbook format (see Workbook).
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbooks
    {
        private readonly List<Workbook> _books = new List<Workbook>();

        public Workbook Add(object Template)
        {
            var book = new Workbook();
            book.Worksheets.Add("Sheet1");
            _books.Add(book);
            return book;
        }

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter,
            object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            // Like Excel with a text file: one sheet named after the file, one row per line.
            // A binary file (a real Excel file) is not read: it is kept and saved as it is.
            var book = new Workbook();
            Worksheet sheet = book.Worksheets.Add(Path.GetFileNameWithoutExtension(Filename));
            byte[] bytes = File.ReadAllBytes(Filename);
            if (System.Array.IndexOf(bytes, (byte)0) >= 0)
            {
                book.Binary = bytes;
                bytes = new byte[0];
            }
            string[] lines = System.Text.Encoding.Default.GetString(bytes).Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.None);
            if (lines.Length > 0 && lines[lines.Length - 1].Length == 0)
            {
                System.Array.Resize(ref lines, lines.Length - 1);
            }
            for (int row = 0; row < lines.Length; row++)
            {
                string[] values = lines[row].Split('\t');
                for (int col = 0; col < values.Length; col++)
                {
                    sheet.Cells[row + 1, col + 1] = values[col];
                }
            }
            book.Saved = true;
            _books.Add(book);
            return book;
        }

        public void Close()
        {
            _books.Clear();
        }
    }
}
