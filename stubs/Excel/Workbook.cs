// Stand-in for Microsoft.Office.Interop.Excel.Workbook, its Worksheets (Sheets) and Worksheet:
// the cells that ExcelDataReader read, row by row.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbook
    {
        private readonly Workbooks oOwner;
        public Worksheets Worksheets { get; } = new Worksheets();

        internal Workbook(Workbooks oWorkbooks)
        {
            oOwner = oWorkbooks;
        }

        /// <summary>
        /// SaveChanges and Filename are ignored and nothing is written, whereas Excel saves the
        /// workbook when SaveChanges is true.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            oOwner.vRemove(this);
        }
    }

    public class Worksheets
    {
        internal readonly List<Worksheet> lstSheets = new List<Worksheet>();

        // 1-based, or the sheet's name
        public object this[object Index]
        {
            // A name matching no sheet gives null in this stub, unlike Excel, which throws.
            get { return Index is string ? lstSheets.Find(o => o.Name == (string)Index) : lstSheets[Convert.ToInt32(Index) - 1]; }
        }
    }

    public class Worksheet
    {
        private readonly List<object[]> lstRows;
        public string Name { get; }
        internal int nRows { get { return lstRows.Count; } }
        internal int nCols { get; }

        internal Worksheet(string sName, List<object[]> lstCells)
        {
            Name = sName;
            lstRows = lstCells;
            foreach (object[] oRow in lstCells)
                nCols = Math.Max(nCols, oRow.Length);
        }

        // 1-based; null outside the read cells
        internal object oCell(int nRow, int nCol)
        {
            return nRow >= 1 && nRow <= nRows && nCol >= 1 && nCol <= lstRows[nRow - 1].Length ? lstRows[nRow - 1][nCol - 1] : null;
        }

        internal bool bFilled(int nRow, int nCol)
        {
            return Convert.ToString(oCell(nRow, nCol)) != "";
        }

        // "A1", "$H$5" or "A1:H5"; Cell2 missing gives Cell1 alone
        public Range get_Range(object Cell1, object Cell2)
        {
            int[] a = nCell((string)Cell1), b = Cell2 is string ? nCell((string)Cell2) : a;
            if (((string)Cell1).Contains(":"))
                b = nCell(((string)Cell1).Split(':')[1]);
            return new Range(this, a[0], a[1], b[0], b[1]);
        }

        private static int[] nCell(string sAddress)
        {
            Match m = Regex.Match(sAddress, @"^\$?([A-Za-z]+)\$?(\d+)");
            int nCol = 0;
            foreach (char ch in m.Groups[1].Value.ToUpperInvariant())
                nCol = nCol * 26 + ch - 'A' + 1;
            return new[] { int.Parse(m.Groups[2].Value), nCol };
        }
    }
}
