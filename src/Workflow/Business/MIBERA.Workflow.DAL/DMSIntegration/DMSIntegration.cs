/*
 * Manages WDM_INTEGRATION_MAPPINGS rows, each identified by the pair of ID and CAM_APP_ID, and
 * reads the applications and folder paths they point to. Add and update report through the
 * affected-row count whether anything changed, while delete reports nothing. A separate method
 * loads the first sheet of an Excel workbook from disk into a DataTable.
 */
using System;
using System.Data;
using System.IO;
using ExcelDataReader;
using Mibera.WorkFlow.DAL;

namespace DAL.DMSIntegration
{
    // Maps the documents of an application (ID, within CAM_APP_ID) to the DMS folder they are archived in.
    public class DMSIntegration
    {
        private readonly DBHelper oDB = new DBHelper();

        public DataTable dtGet_All_Applications()
        {
            return oDB.dtFill("SELECT * FROM WDM_INTEGRATION_APPS ORDER BY NAME");
        }

        // the mappings of one application, or of all without one
        public DataTable dtGet_Application_Data(int? nID)
        {
            // A null nID makes the first condition true, so every mapping comes back; the cast
            // gives the parameter a type when it is null. The LEFT JOIN keeps mappings whose
            // folder row is gone, with null folder columns, while the inner join drops mappings
            // without an application row.
            return oDB.dtFill("SELECT M.*, A.NAME AS APP_NAME, F.NAME AS FOLDER_NAME, F.FOLDER_PATH FROM WDM_INTEGRATION_MAPPINGS M " +
                "JOIN WDM_INTEGRATION_APPS A ON A.ID = M.CAM_APP_ID LEFT JOIN WDM_FOLDERS F ON F.FOLDER_NO = M.DMS_FOLDER_ID " +
                "WHERE CAST(:ID AS INTEGER) IS NULL OR M.CAM_APP_ID = :ID ORDER BY M.CAM_APP_ID, M.ID", "ID", nID);
        }

        public string sGet_Folder_Path(int nFolderID)
        {
            return (string)oDB.oScalar("SELECT FOLDER_PATH FROM WDM_FOLDERS WHERE FOLDER_NO = :FOLDER_NO", "FOLDER_NO", nFolderID);
        }

        // false when the application already maps that ID
        public bool bAdd_DMS_Integraation_Mapping(int nID, int nCamAppID, int nDMSFolderID, string sPhysicalPath, int nFrequencyType,
            DateTime? dtFrequencyStartDate, string sDocumentDescription)
        {
            // ON CONFLICT DO NOTHING turns a clash with a unique constraint into zero affected
            // rows, so the method returns false instead of throwing.
            return oDB.nExecute("INSERT INTO WDM_INTEGRATION_MAPPINGS (ID, CAM_APP_ID, DMS_FOLDER_ID, PHYSICAL_PATH, FREQUENCY_TYPE, FREQUENCY_START_DATE, " +
                "DOCUMENT_DESCRIPTION) VALUES (:ID, :CAM_APP_ID, :DMS_FOLDER_ID, :PHYSICAL_PATH, :FREQUENCY_TYPE, CAST(:FREQUENCY_START_DATE AS TIMESTAMP), " +
                ":DOCUMENT_DESCRIPTION) ON CONFLICT DO NOTHING", "ID", nID, "CAM_APP_ID", nCamAppID, "DMS_FOLDER_ID", nDMSFolderID,
                "PHYSICAL_PATH", sPhysicalPath, "FREQUENCY_TYPE", nFrequencyType, "FREQUENCY_START_DATE", dtFrequencyStartDate,
                "DOCUMENT_DESCRIPTION", sDocumentDescription) > 0;
        }

        // the mapping nID of the application takes the ID sNewID; false when there is no such mapping
        public bool bUpdate_DMS_Integraation_Mapping(int nID, int nCamAppID, int nDMSFolderID, string sPhysicalPath, int nFrequencyType,
            DateTime? dtFrequencyStartDate, int sNewID, string sDocumentDescription)
        {
            // The WHERE matches the old ID and NEW_ID replaces it; CAM_APP_ID is only matched,
            // never changed, so passing nID as sNewID keeps the key.
            return oDB.nExecute("UPDATE WDM_INTEGRATION_MAPPINGS SET ID = :NEW_ID, DMS_FOLDER_ID = :DMS_FOLDER_ID, PHYSICAL_PATH = :PHYSICAL_PATH, " +
                "FREQUENCY_TYPE = :FREQUENCY_TYPE, FREQUENCY_START_DATE = CAST(:FREQUENCY_START_DATE AS TIMESTAMP), DOCUMENT_DESCRIPTION = :DOCUMENT_DESCRIPTION " +
                "WHERE ID = :ID AND CAM_APP_ID = :CAM_APP_ID", "ID", nID, "CAM_APP_ID", nCamAppID, "DMS_FOLDER_ID", nDMSFolderID,
                "PHYSICAL_PATH", sPhysicalPath, "FREQUENCY_TYPE", nFrequencyType, "FREQUENCY_START_DATE", dtFrequencyStartDate,
                "NEW_ID", sNewID, "DOCUMENT_DESCRIPTION", sDocumentDescription) > 0;
        }

        public void vDelete_DMS_Integration_Mapping(int nID, int nCamAppID)
        {
            oDB.nExecute("DELETE FROM WDM_INTEGRATION_MAPPINGS WHERE ID = :ID AND CAM_APP_ID = :CAM_APP_ID", "ID", nID, "CAM_APP_ID", nCamAppID);
        }

        // the first sheet of an .xls or .xlsx workbook, its first row naming the columns
        public DataTable dtGet_Application_From_Excel(string sFileExtension, string sPath)
        {
            DataTable dt = new DataTable();
            // "xls", with or without a leading dot and in any letter case, takes the binary
            // reader; every other extension is read as Open XML.
            using (FileStream fs = File.OpenRead(sPath))
            using (IExcelDataReader dr = sFileExtension.TrimStart('.').ToLower() == "xls" ? ExcelReaderFactory.CreateBinaryReader(fs) : ExcelReaderFactory.CreateOpenXmlReader(fs))
            {
                // An empty sheet gives a table with no columns and no rows; a header name repeated
                // in the first row makes Columns.Add throw DuplicateNameException.
                if (dr.Read())
                    for (int i = 0; i < dr.FieldCount; i++)
                        dt.Columns.Add(Convert.ToString(dr.GetValue(i)));
                while (dr.Read())
                {
                    // Each data row is copied cell by cell into an array sized to the header's
                    // column count; empty cells are stored as DBNull.
                    object[] oRow = new object[dt.Columns.Count];
                    for (int i = 0; i < oRow.Length; i++)
                        oRow[i] = dr.GetValue(i);
                    dt.Rows.Add(oRow);
                }
            }
            return dt;
        }
    }
}
