// Stand-in for Excel's Range and Font: only the members RENRAREN calls.
// A range is a block of cells of one worksheet; what is set on it is kept per cell.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public class Range
    {
        internal const int MaxRow = 65536, MaxCol = 256;

        private readonly Worksheet _sheet;
        private readonly int _row1, _col1, _row2, _col2;

        internal Range(Worksheet sheet, int row1, int col1, int row2, int col2)
        {
            _sheet = sheet;
            _row1 = row1;
            _col1 = col1;
            _row2 = row2;
            _col2 = col2;
        }

        // Row and column count from the range's top-left cell, 1-based. Reading gives the cell's
        // range; writing sets the cell's value.
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int row = _row1 + (int)RowIndex - 1, col = _col1 + (int)ColumnIndex - 1;
                return new Range(_sheet, row, col, row, col);
            }
            set
            {
                Cell((_row1 + (int)RowIndex - 1, _col1 + (int)ColumnIndex - 1)).Value = value;
            }
        }

        public Font Font => new Font(this);

        public object NumberFormatLocal
        {
            get => Cell((_row1, _col1)).NumberFormatLocal;
            set
            {
                foreach (var key in Keys())
                {
                    Cell(key).NumberFormatLocal = value;
                }
            }
        }

        public Range EntireColumn => new Range(_sheet, 1, _col1, MaxRow, _col2);

        // Sets each column's width to its longest text.
        public object AutoFit()
        {
            foreach (var cells in _sheet.CellMap.Where(c => c.Key.Col >= _col1 && c.Key.Col <= _col2).GroupBy(c => c.Key.Col))
            {
                _sheet.ColumnWidths[cells.Key] = cells.Max(c => System.Convert.ToString(c.Value.Value).Length);
            }
            return true;
        }

        internal IEnumerable<(int, int)> Keys()
        {
            for (int row = _row1; row <= _row2; row++)
            {
                for (int col = _col1; col <= _col2; col++)
                {
                    yield return (row, col);
                }
            }
        }

        internal Cell Cell((int, int) key)
        {
            if (!_sheet.CellMap.TryGetValue(key, out Cell cell))
            {
                _sheet.CellMap[key] = cell = new Cell();
            }
            return cell;
        }
    }

    public class Font
    {
        private readonly Range _range;

        internal Font(Range range)
        {
            _range = range;
        }

        public object Bold
        {
            get => _range.Cell(_range.Keys().First()).Bold;
            set
            {
                foreach (var key in _range.Keys())
                {
                    _range.Cell(key).Bold = value;
                }
            }
        }
    }
}
