/*
 * Pass-through layer to DAL.DMSIntegration.DMSIntegration for applications mapped to DMS folders.
 * It lists applications, reads one application's data, resolves a folder path, adds, updates and
 * deletes mappings, and reads applications from a spreadsheet file. Every method creates a new DAL
 * object, forwards its arguments in the same order and returns the DAL's result untouched, so no
 * state is shared between calls.
 */
using System;

namespace BLL.DMSIntegration
{
    public class DMSIntegration
    {
        // GET ALL APPLICATIONS
        public System.Data.DataTable dtGet_All_Applications()
        {
            DAL.DMSIntegration.DMSIntegration objDMSIntegration = new DAL.DMSIntegration.DMSIntegration();
            return objDMSIntegration.dtGet_All_Applications();
        }
        // GET APPLICATION DATA
        public System.Data.DataTable dtGet_Application_Data(int? nID)
        {
            DAL.DMSIntegration.DMSIntegration objDMSIntegration = new DAL.DMSIntegration.DMSIntegration();
            // nID is nullable, and a null is forwarded as it is.
            return objDMSIntegration.dtGet_Application_Data(nID);
        }

        // Get DMS Folder Path from ID
        public string sGet_Folder_Path(int nFolderID)
        {
            DAL.DMSIntegration.DMSIntegration objDMSIntegration = new DAL.DMSIntegration.DMSIntegration();
            return objDMSIntegration.sGet_Folder_Path(nFolderID);
        }

        // ADD INTEGRATION MAPPING
        public bool bAdd_DMS_Integraation_Mapping(int nID, int nCamAppID, int nDMSFolderID, string sPhysicalPath, int nFrequencyType, DateTime? dtFrequencyStartDate, string sDocumentDescription)
        {
            DAL.DMSIntegration.DMSIntegration objDMSIntegration = new DAL.DMSIntegration.DMSIntegration();
            // dtFrequencyStartDate may be null; the bool outcome is whatever the DAL reports.
            return objDMSIntegration.bAdd_DMS_Integraation_Mapping(nID, nCamAppID, nDMSFolderID, sPhysicalPath, nFrequencyType, dtFrequencyStartDate, sDocumentDescription);

        }

        // UPDATE INTEGRATION MAPPING
        public bool bUpdate_DMS_Integraation_Mapping(int nID, int nCamAppID, int nDMSFolderID, string sPhysicalPath, int nFrequencyType, DateTime? dtFrequencyStartDate, int sNewID, string sDocumentDescription)
        {
            DAL.DMSIntegration.DMSIntegration objDMSIntegration = new DAL.DMSIntegration.DMSIntegration();
            // Both nID and sNewID are forwarded, so the caller supplies each of them.
            return objDMSIntegration.bUpdate_DMS_Integraation_Mapping(nID, nCamAppID, nDMSFolderID, sPhysicalPath, nFrequencyType, dtFrequencyStartDate, sNewID, sDocumentDescription);
        }


        // DELETE MAPPING
        public void vDelete_DMS_Integration_Mapping(int nID, int nCamAppID)
        {
            DAL.DMSIntegration.DMSIntegration objDMSIntegration = new DAL.DMSIntegration.DMSIntegration();
            objDMSIntegration.vDelete_DMS_Integration_Mapping(nID, nCamAppID);
        }

        // GET ALL APPLICAIONS FROM EXCEL
        public System.Data.DataTable dtGet_Application_From_Excel(string sFileExtension, string sPath)
        {
            DAL.DMSIntegration.DMSIntegration objDMSIntegration = new DAL.DMSIntegration.DMSIntegration();
            // The extension is given apart from sPath rather than read from it, so the caller must
            // pass one that matches the file.
            return objDMSIntegration.dtGet_Application_From_Excel(sFileExtension, sPath);
        }
    }
}
