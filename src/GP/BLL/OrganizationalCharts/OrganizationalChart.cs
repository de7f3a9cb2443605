/*
 * Reads an uploaded employee list into a DataTable of eight text columns, reporting missing or
 * malformed fields through an out message. The list comes from a CSV file or from the first
 * worksheet of an Excel workbook. The upload is first saved to sFileName, and that file is deleted
 * again after reading on both the success and the exception paths. The CSV path parses lines
 * itself; the other path drives a hidden Excel instance through COM interop and reads the used
 * block as one object array. Rows are added even when fields fail checks, with those columns left
 * empty, so callers must check sErrorMsg before using the table. A thrown exception ends the
 * import, keeping the rows read so far and setting an invalid-format message.
 */
using System;
using System.Text;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;
using Microsoft.Office.Interop.Excel;
using DataTable = System.Data.DataTable;

namespace Mibera.WorkFlow.BLL.OrganizationalCharts
{
    public class OrganizationalChart
    {
        /// <summary>
        /// Column order in the input is fixed: first name, last name, full name, user name, manager
        /// user name, position, group name, email. Only the first eight fields of each row are
        /// read.
        /// </summary>
        public DataTable ImportVoucherDetails(string sFileName, out string sErrorMsg, FileUpload fEmployeeDetails)
        {
            sErrorMsg = string.Empty;
            ApplicationClass ExcelApp = null;
            DataTable dtResult = new DataTable();
            dtResult.Columns.Add("FIRSTNAME");
            dtResult.Columns.Add("LASTNAME");
            dtResult.Columns.Add("FULLNAME");
            dtResult.Columns.Add("USERNAME");
            dtResult.Columns.Add("MANAGERUSERNAME");
            dtResult.Columns.Add("POSITION");
            dtResult.Columns.Add("GROUPNAME");
            dtResult.Columns.Add("EMAIL");
            string sFIRSTNAME = string.Empty;
            string sLASTNAME = string.Empty;
            string sFULLNAME = string.Empty;
            string sUSERNAME = string.Empty;
            string sMANAGERUSERNAME = string.Empty;
            string sPOSITION = string.Empty;
            string sGROUPNAME = string.Empty;
            string sEMAIL = string.Empty;
           
            // The branch is chosen from the uploaded FileName, not from sFileName. The check is
            // case-insensitive and needs no dot, so "DATA.CSV" and a name ending in "mycsv" both
            // take the text path, and any other name is opened with Excel.
            if (fEmployeeDetails.FileName.ToLower().EndsWith("csv"))
            {
                // StreamReader.Null lets the catch call Close and Dispose without a null check,
                // even when SaveAs or the open failed first.
                StreamReader sr = StreamReader.Null;
                try
                {

                    CultureInfo provider = new CultureInfo("en-GB");
                    fEmployeeDetails.SaveAs(sFileName);
                    // The file is decoded as Windows code page 1256, so non-ASCII text saved in
                    // another encoding comes out as different characters.
                    sr = new StreamReader(sFileName, System.Text.Encoding.GetEncoding("windows-1256"));
                    int iTemp = 0;
                    string p = string.Empty;
                    string s = string.Empty;
                    StringBuilder sbErrorsMsg = new StringBuilder();
                    // The heading is written up front but is returned only when iCountErrors ends
                    // above zero.
                    sbErrorsMsg.Append("The Following Field(s) cannot be empty :\r\n");
                    int iCountErrors = 0;
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (iTemp > 0)
                        {
                            #region Loop

                            // Removes quoting by stripping commas inside each quoted segment and
                            // dropping its quotes. For Ann,"Smith, Jr",... the segment Smith, Jr
                            // becomes Smith Jr, giving Ann,Smith Jr,... which then splits
                            // correctly. An unmatched quote makes Substring throw, which ends the
                            // import in the catch.
                            while (line.Contains("\""))
                            {
                                s = line.Substring(line.IndexOf('"') + 1);
                                p = s.Substring(0, s.IndexOf('"'));
                                string d = p;
                                p = p.Replace(",", "");
                                line = line.Replace("\"" + d + "\"", p);
                            }
                           
                            // Plain comma split after the quote step. A line with fewer than eight
                            // fields makes the index for field 7 throw, which ends the whole
                            // import in the catch.
                            string[] sCurrenLine = line.Split(',');
                            // Reset for each row, so a failed field is stored as empty rather than
                            // carrying the previous row's value.
                            sFIRSTNAME = sLASTNAME = sFULLNAME = sUSERNAME = sMANAGERUSERNAME = sPOSITION = sGROUPNAME = sEMAIL = string.Empty;
                            #region First Name :

                            // Only an empty field fails here; a field holding just spaces passes.
                            if (string.IsNullOrEmpty(sCurrenLine[0].ToString()))
                            {
                                sbErrorsMsg.Append("First Name in Row No (" + (iTemp + 1).ToString() + ").\r\n");
                                iCountErrors++;
                            }
                            else
                            {
                                sFIRSTNAME = sCurrenLine[0].ToString();
                            }

                            #endregion

                            #region Last Name :

                            if (string.IsNullOrEmpty(sCurrenLine[1].ToString()))
                            {
                                sbErrorsMsg.Append(" Last Name in  Row No  (" + (iTemp + 1).ToString() + ").\r\n");
                                iCountErrors++;
                            }
                            else
                            {
                                sLASTNAME = sCurrenLine[1].ToString();
                            }
                            #endregion

                            #region Full Name :

                            if (string.IsNullOrEmpty(sCurrenLine[2].ToString()))
                            {
                                sbErrorsMsg.Append(" Full Name in  Row No  (" + (iTemp + 1).ToString() + ").\r\n");
                                iCountErrors++;
                            }
                            else
                            {
                                sFULLNAME = sCurrenLine[2].ToString();
                            }

                            #endregion

                            #region User Name :

                            if (string.IsNullOrEmpty(sCurrenLine[3].ToString()))
                            {
                                sbErrorsMsg.Append(" User Name in  Row No  (" + (iTemp + 1).ToString() + ").\r\n");
                                iCountErrors++;
                            }
                            else
                            {
                                sUSERNAME = sCurrenLine[3].ToString();
                            }
                            #endregion

                            #region Manager User Name :

                            if (string.IsNullOrEmpty(sCurrenLine[4].ToString()))
                            {
                                sbErrorsMsg.Append(" Manager in  Row No  (" + (iTemp + 1).ToString() + ").\r\n");
                                iCountErrors++;
                            }
                            else
                            {
                                sMANAGERUSERNAME = sCurrenLine[4].ToString();
                            }

                            #endregion

                            #region Position :

                            if (string.IsNullOrEmpty(sCurrenLine[5].ToString()))
                            {
                                sbErrorsMsg.Append(" Postion in  Row No  (" + (iTemp + 1).ToString() + ").\r\n");
                                iCountErrors++;
                            }
                            else
                            {
                                sPOSITION = sCurrenLine[5].ToString();
                            }
                            #endregion

                            #region GroupName :

                            if (string.IsNullOrEmpty(sCurrenLine[6].ToString()))
                            {
                                sbErrorsMsg.Append(" Group Name in  Row No  (" + (iTemp + 1).ToString() + ").\r\n");
                                iCountErrors++;
                            }
                            else
                            {
                                sGROUPNAME = sCurrenLine[6].ToString();
                            }
                            #endregion

                           #region Email :

                            if (string.IsNullOrEmpty(sCurrenLine[7].ToString()))
                            {
                                sbErrorsMsg.Append(" Email in  Row No  (" + (iTemp + 1).ToString() + ").\r\n");
                                iCountErrors++;
                            }
                            else
                            {
                                if (System.Text.RegularExpressions.Regex.IsMatch(sCurrenLine[7].ToString(), @"^([\w\!\#$\%\&\'\*\+\-\/\=\?\^\`{\|\}\~]+\.)*[\w\!\#$\%\&\'\*\+\-\/\=\?\^\`{\|\}\~]+@((((([a-zA-Z0-9]{1}[a-zA-Z0-9\-]{0,62}[a-zA-Z0-9]{1})|[a-zA-Z])\.)+[a-zA-Z]{2,6})|(\d{1,3}\.){3}\d{1,3}(\:\d{1,5})?)$"))
                                {

                                    sEMAIL = sCurrenLine[7].ToString();
                                }
                                else
                                {
                                    // An invalid address is counted like a missing field and
                                    // leaves the email column empty.
                                    sbErrorsMsg.Append("Email in  Row No  (" + (iTemp + 1).ToString() + ") is not valid email.\r\n");
                                    iCountErrors++;
                                }
                            }
                            #endregion

                            // Added whether or not this row had errors, with failed columns
                            // holding empty strings.
                            dtResult.Rows.Add(sFIRSTNAME, sLASTNAME, sFULLNAME, sUSERNAME, sMANAGERUSERNAME, sPOSITION
                                , sGROUPNAME, sEMAIL);
                            #endregion
                        }
                        iTemp++;
                    }

                    // With no errors the message stays empty, telling the caller the table can be
                    // used.
                    if (iCountErrors != 0)
                    {
                        sErrorMsg = sbErrorsMsg.ToString();
                    }
                    else
                    {
                        sErrorMsg = "";
                    }
                    // The reader is closed before the delete so the saved file is no longer held
                    // open.
                    sr.Close();
                    sr.Dispose();
                    if (File.Exists(sFileName))
                        File.Delete(sFileName);
                }

                catch (Exception Ex)
                {
                    // Any failure, such as a short line or an unmatched quote, lands here. The
                    // message carries the exception text and stack trace, and dtResult still holds
                    // the rows added before the failure.
                    sErrorMsg = "The excel sheet is in invalid format " + Ex.Message + " " + Ex.StackTrace;
                    sr.Close();
                    sr.Dispose();
                    if (File.Exists(sFileName))
                        File.Delete(sFileName);
                }
            }
            else
            {
                try
                {
                    try
                    {

                        // A new Excel instance is started through COM for each call and is shut
                        // down either after reading or in the finally below.
                        ExcelApp = new ApplicationClass();
                        Workbook WorkBook = null;
                        Worksheet WorkSheet = null;
                        Microsoft.Office.Interop.Excel.Range Range = null;

                        ExcelApp.Visible = false;
                        ExcelApp.ScreenUpdating = false;
                        // With alerts off, Excel raises no dialogs, which would otherwise wait for
                        // an answer in a process nobody watches.
                        ExcelApp.DisplayAlerts = false;

                        fEmployeeDetails.SaveAs(sFileName);
                        WorkBook = ExcelApp.Workbooks.Open(sFileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        WorkSheet = (Worksheet)WorkBook.Worksheets[1];
                        Range = WorkSheet.get_Range("A1", Type.Missing);
                        // From A1, End(xlDown) and then End(xlToRight) move like Ctrl+Down and
                        // Ctrl+Right: to the last filled cell down column A, then along that row.
                        // With data in A1:H20 this lands on H20, but a gap in column A or in that
                        // last row changes where the block ends.
                        Range = Range.get_End(Microsoft.Office.Interop.Excel.XlDirection.xlDown);
                        Range = Range.get_End(Microsoft.Office.Interop.Excel.XlDirection.xlToRight);
                        string sEndCell;
                        // get_Address(true, false) gives a row-absolute, column-relative A1
                        // reference such as H$20, which get_Range accepts as the block's far
                        // corner.
                        sEndCell = Range.get_Address(true, false, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
                        Range = WorkSheet.get_Range("A1", sEndCell);
                        // Value2 returns the raw values in a 1-based two-dimensional array, so [2,
                        // 1] is cell A2.
                        object[,] oValues = (object[,])Range.Value2;

                        StringBuilder sbErrorsMsg = new StringBuilder();

                        // One buffer of eight strings is reused for every row; Convert.ToString
                        // turns a blank cell's null into an empty string, which then fails the
                        // checks below.
                        string[] oValuesLine = new string[8];
                        // Row 1 is the header. Rows run to the end of the block but stop early at
                        // the first row whose column A is empty. Messages use sheet row numbers,
                        // so the first data row is reported as Row No (2), as in the CSV path.
                        for (int iRowIndex = 2; iRowIndex <= oValues.GetLength(0); iRowIndex++)
                        {
                            if (oValues[iRowIndex, 1] == null)
                                break;
                            // Always reads columns A to H; a block narrower than eight columns
                            // makes the array index throw and ends the import in the catch.
                            for (int iColumn = 1; iColumn <= 8; iColumn++)
                                oValuesLine[iColumn - 1] = Convert.ToString(oValues[iRowIndex, iColumn]);
                            sFIRSTNAME = sLASTNAME = sFULLNAME = sUSERNAME = sMANAGERUSERNAME = sPOSITION = sGROUPNAME = sEMAIL = string.Empty;

                            #region FIRST NAME :

                            if (string.IsNullOrEmpty(oValuesLine[0].ToString()))
                            {
                                sbErrorsMsg.Append("First Name in Row No (" + iRowIndex + ") Cannot be Empty.\r\n");
                            }
                            else
                            {
                                sFIRSTNAME = oValuesLine[0].ToString();
                            }

                            #endregion

                            #region LAST NAME :

                            if (string.IsNullOrEmpty(oValuesLine[1].ToString()))
                            {
                                sbErrorsMsg.Append(" Last Name in  Row No  (" + iRowIndex + ") Cannot be Empty.\r\n");
                            }
                            else
                            {
                                sLASTNAME = oValuesLine[1].ToString();
                            }
                            #endregion

                            #region FULL NAME :

                            if (string.IsNullOrEmpty(oValuesLine[2].ToString()))
                            {
                                sbErrorsMsg.Append("Full Name in  Row No  (" + iRowIndex + ") Cannot be Empty.\r\n");
                            }
                            else
                            {
                                sFULLNAME = oValuesLine[2].ToString();
                            }

                            #endregion

                            #region USER NAME :

                            if (string.IsNullOrEmpty(oValuesLine[3].ToString()))
                            {
                                sbErrorsMsg.Append("User Name in  Row No  (" + iRowIndex + ") Cannot be Empty.\r\n");
                            }
                            else
                            {
                                sUSERNAME = oValuesLine[3].ToString();
                            }
                            #endregion

                            #region MANAGER USER NAME :

                            if (string.IsNullOrEmpty(oValuesLine[4].ToString()))
                            {
                                sbErrorsMsg.Append("Manager in  Row No  (" + iRowIndex + ") Cannot be Empty.\r\n");
                            }
                            else
                            {
                                sMANAGERUSERNAME = oValuesLine[4].ToString();
                            }

                            #endregion

                            #region POSITION :

                            if (string.IsNullOrEmpty(oValuesLine[5].ToString()))
                            {
                                sbErrorsMsg.Append("Postion in  Row No  (" + iRowIndex + ") Cannot be Empty.\r\n");
                            }
                            else
                            {
                                sPOSITION = oValuesLine[5].ToString();
                            }
                            #endregion

                            #region GROUP NAME :

                            if (string.IsNullOrEmpty(oValuesLine[6].ToString()))
                            {
                                sbErrorsMsg.Append("Group Name in  Row No  (" + iRowIndex + ") Cannot be Empty.\r\n");
                            }
                            else
                            {
                                sGROUPNAME = oValuesLine[6].ToString();
                            }
                            #endregion

                            #region EMAIL :

                            if (string.IsNullOrEmpty(oValuesLine[7].ToString()))
                            {
                                sbErrorsMsg.Append("Email in  Row No  (" + iRowIndex + ") Cannot be Empty.\r\n");
                            }
                            else if (System.Text.RegularExpressions.Regex.IsMatch(oValuesLine[7].ToString(), @"^([\w\!\#$\%\&\'\*\+\-\/\=\?\^\`{\|\}\~]+\.)*[\w\!\#$\%\&\'\*\+\-\/\=\?\^\`{\|\}\~]+@((((([a-zA-Z0-9]{1}[a-zA-Z0-9\-]{0,62}[a-zA-Z0-9]{1})|[a-zA-Z])\.)+[a-zA-Z]{2,6})|(\d{1,3}\.){3}\d{1,3}(\:\d{1,5})?)$"))
                            {
                                sEMAIL = oValuesLine[7].ToString();
                            }
                            else
                            {
                                sbErrorsMsg.Append("Email in  Row No  (" + iRowIndex + ") is not valid email.\r\n");
                            }
                            #endregion                       

                            // As in the CSV path, the row goes in even with failed fields, those
                            // columns holding empty strings.
                            dtResult.Rows.Add(sFIRSTNAME, sLASTNAME, sFULLNAME, sUSERNAME, sMANAGERUSERNAME, sPOSITION
                               , sGROUPNAME, sEMAIL);
                        }

                        // Unlike the CSV path, there is no error counter or heading; the message
                        // is just the concatenated lines, empty when every row passed.
                        sErrorMsg = sbErrorsMsg.ToString();

                        Range = null;
                        WorkSheet = null;
                        if (WorkBook != null)
                        {
                            // Closed with SaveChanges false, so nothing is written back to the
                            // saved upload.
                            WorkBook.Close(false, Type.Missing, Type.Missing);
                        }
                        WorkBook = null;
                        if (ExcelApp != null)
                        {
                            ExcelApp.Workbooks.Close();
                            ExcelApp.Quit();
                        }
                        // Nulling ExcelApp here keeps the finally block from closing and quitting
                        // a second time.
                        ExcelApp = null;
                    }
                    catch (System.Exception ex)
                    {
                        // Turns any interop or parsing failure into the message; the finally still
                        // shuts Excel down and deletes the file.
                        sErrorMsg = "The excel sheet is in invalid format" + ex.Message + " " + ex.StackTrace;
                    }
                }
                finally
                {
                    // ExcelApp is still set only when the normal shutdown above was not reached,
                    // so this closes the instance after a failure.
                    if (ExcelApp != null)
                    {
                        ExcelApp.Workbooks.Close();
                        ExcelApp.Quit();
                        ExcelApp = null;
                    }
                    // Removes the saved upload; File.Delete does nothing when the file does not
                    // exist.
                    File.Delete(sFileName);
                }
            }
            // Returned in every case, holding whatever rows were added before any failure.
            return dtResult;
        }

    }
}
