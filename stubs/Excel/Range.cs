// Stand-in for Microsoft.Office.Interop.Excel.Range, XlDirection and XlReferenceStyle, with Excel's
// meaning: Value2 is a 1-based object[,] (one cell: its value; dates as OLE numbers), get_End moves
// as Ctrl+arrow does (to the last filled cell of a block, or to the next filled cell), get_Address
// writes A1 style with $ where absolute.
using System;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlDirection { xlDown = -4121, xlToLeft = -4159, xlToRight = -4161, xlUp = -4162 }

    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }

    public class Range
    {
        private readonly Worksheet oSheet;
        private readonly int nRow1, nCol1, nRow2, nCol2;

        internal Range(Worksheet oWorksheet, int nFirstRow, int nFirstCol, int nLastRow, int nLastCol)
        {
            oSheet = oWorksheet;
            nRow1 = nFirstRow;
            nCol1 = nFirstCol;
            nRow2 = nLastRow;
            nCol2 = nLastCol;
        }

        public object Value2
        {
            get
            {
                if (nRow1 == nRow2 && nCol1 == nCol2)
                    return oValue(nRow1, nCol1);
                Array a = Array.CreateInstance(typeof(object), new[] { nRow2 - nRow1 + 1, nCol2 - nCol1 + 1 }, new[] { 1, 1 });
                for (int r = nRow1; r <= nRow2; r++)
                    for (int c = nCol1; c <= nCol2; c++)
                        a.SetValue(oValue(r, c), r - nRow1 + 1, c - nCol1 + 1);
                return a;
            }
        }

        private object oValue(int nRow, int nCol)
        {
            object o = oSheet.oCell(nRow, nCol);
            return o is DateTime ? ((DateTime)o).ToOADate() : o;
        }

        // the sheet's edge is the edge of the read cells
        public Range get_End(XlDirection Direction)
        {
            int dr = Direction == XlDirection.xlDown ? 1 : Direction == XlDirection.xlUp ? -1 : 0;
            int dc = Direction == XlDirection.xlToRight ? 1 : Direction == XlDirection.xlToLeft ? -1 : 0;
            int nMaxRow = Math.Max(oSheet.nRows, nRow1), nMaxCol = Math.Max(oSheet.nCols, nCol1);
            int r = nRow1, c = nCol1;
            bool bBlock = oSheet.bFilled(r, c) && oSheet.bFilled(r + dr, c + dc);
            while (r + dr >= 1 && c + dc >= 1 && r + dr <= nMaxRow && c + dc <= nMaxCol)
            {
                r += dr;
                c += dc;
                if (bBlock ? !oSheet.bFilled(r + dr, c + dc) : oSheet.bFilled(r, c))
                    break;
            }
            return new Range(oSheet, r, c, r, c);
        }

        public string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle,
            object External, object RelativeTo)
        {
            string sFirst = sCell(nRow1, nCol1, RowAbsolute, ColumnAbsolute);
            return nRow1 == nRow2 && nCol1 == nCol2 ? sFirst : sFirst + ":" + sCell(nRow2, nCol2, RowAbsolute, ColumnAbsolute);
        }

        // a missing flag is absolute, as in Excel
        private static string sCell(int nRow, int nCol, object oRowAbsolute, object oColAbsolute)
        {
            string sCol = "";
            for (int n = nCol; n > 0; n = (n - 1) / 26)
                sCol = (char)('A' + (n - 1) % 26) + sCol;
            return (oColAbsolute as bool? ?? true ? "$" : "") + sCol + (oRowAbsolute as bool? ?? true ? "$" : "") + nRow;
        }
    }
}
