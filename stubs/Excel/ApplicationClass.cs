// Stand-in for Microsoft.Office.Interop.Excel.ApplicationClass and Workbooks: Excel cannot run
// here, so opening a workbook reads all its sheets' cells through ExcelDataReader.
using System.Collections.Generic;
using System.IO;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
    public class ApplicationClass
    {
        /// <summary>
        /// These are only stored and change nothing in this stub, whereas in Excel they set the
        /// window's visibility, screen redrawing and prompts.
        /// </summary>
        public bool Visible { get; set; }
        public bool ScreenUpdating { get; set; }
        public bool DisplayAlerts { get; set; }
        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
            Workbooks.Close();
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> lstOpen = new List<Workbook>();

        /// <summary>
        /// Every argument but Filename is ignored here, unlike Excel, where ReadOnly and Password
        /// take effect.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            Workbook oBook = new Workbook(this);
            using (FileStream oStream = File.Open(Filename, FileMode.Open, FileAccess.Read))
            using (IExcelDataReader oReader = ExcelReaderFactory.CreateReader(oStream))
                do
                {
                    List<object[]> lstRows = new List<object[]>();
                    while (oReader.Read())
                    {
                        object[] oRow = new object[oReader.FieldCount];
                        for (int i = 0; i < oRow.Length; i++)
                            oRow[i] = oReader.GetValue(i);
                        lstRows.Add(oRow);
                    }
                    oBook.Worksheets.lstSheets.Add(new Worksheet(oReader.Name, lstRows));
                } while (oReader.NextResult());
            lstOpen.Add(oBook);
            return oBook;
        }

        internal void vRemove(Workbook oBook)
        {
            lstOpen.Remove(oBook);
        }

        public void Close()
        {
            lstOpen.Clear();
        }
    }
}
