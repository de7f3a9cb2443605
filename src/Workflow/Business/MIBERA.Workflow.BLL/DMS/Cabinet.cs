/*
 * Keeps the DMS cabinets and folders in step on two sides: directories on disk, handled here
 * through System.IO, and their database rows, handled through the DAL.DMS.Cabinet object held in
 * cab. Most methods forward straight to cab. The methods that touch disk first check whether a
 * directory exists and use that to pick a return code or message before creating, moving or
 * deleting it. The menu builder integration methods maintain a cabinet numbered -99 under
 * DmsConfig.IntegrationCabinetPath, mirroring menu items as folders, and use their own DAL
 * instance rather than cab. GetSubFolders(int) is the one user of the folders object, driven
 * through its FOLDER_NO property.
 */
using System;
using System.Data;
using System.IO;
using MIBERA.Workflow.Configuration;
using System.Data.OleDb;
using System.Collections;
using System.Web;
using System.Data.OracleClient;
namespace Mibera.WorkFlow.BLL.DMS
{
    public class Cabinet
    {
        /// <summary>
        /// Created once in the constructor and shared by nearly every method, so one Cabinet
        /// instance uses one DAL object across all its calls.
        /// </summary>
        private DAL.DMS.Cabinet cab = null;
        /// <summary>
        /// Table object whose FOLDER_NO property is assigned just before its GetSubFolders query
        /// runs.
        /// </summary>
        private DAL.DMS.WDM_FOLDERSTable folders;

        public Cabinet()
        {
            cab = new Mibera.WorkFlow.DAL.DMS.Cabinet();
            folders = new Mibera.WorkFlow.DAL.DMS.WDM_FOLDERSTable();
        }
        /// <summary>
        /// Returns -1 with no database call when the directory already exists. Otherwise it creates
        /// the directory first and returns what InsertCabinet returns; if that insert throws, the
        /// new directory remains on disk.
        /// </summary>
        public int CreateCabinet(string path, string enName, string arName)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            if (dir.Exists)
                return -1;
            dir.Create();
            return cab.InsertCabinet(path, enName, arName);
        }

        /// <summary>
        /// The return codes differ from CreateCabinet: -99 when the directory was new and the row
        /// was inserted with the given CabID, and -1 when the directory already existed, in which
        /// case nothing is inserted. The DAL's own return value is not used.
        /// </summary>
        public int InsertIntegrationCabinet(string path, string enName, string arName, int CabID)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            if (!dir.Exists)
            {
                dir.Create();
                cab.InsertIntegrationCabinet(path, enName, arName, CabID);
                return -99;
            }
            return -1;
        }

        // FUNCTION TO ADD THE CABINET FOLDERS IF NOT EXISTS AND INSERT THE DATA IN THE DB
        #region
        public void vAddMenuBuilderIntegration(int nMenuId, int nParentId, string sMenuName)
        {
            // Mirrors a newly added menu item as a folder in the integration cabinet. The -99
            // cabinet row is inserted only when GetCabinetDetails finds none, and the cabinet
            // directory only when it is missing, so the cabinet is set up on first use and left
            // alone after that.
            string sCabinetPath = DmsConfig.IntegrationCabinetPath;
            DirectoryInfo objDir = new DirectoryInfo(sCabinetPath);
            DAL.DMS.Cabinet objCabinetDal = new Mibera.WorkFlow.DAL.DMS.Cabinet();
            DataTable dtCabinet = new DataTable();
            objCabinetDal.GetCabinetDetails(dtCabinet, "-99");

            if (dtCabinet.Rows.Count == 0)
            {
                objCabinetDal.InsertIntegrationCabinet(sCabinetPath, "Workflow Integration", "Workflow Integration", -99);
            }

            if (!objDir.Exists)
            {
                objDir.Create();
            }


            // A top-level item (parent -1) gets a folder named after the menu directly under the
            // cabinet path, with no parent folder number and the menu ID as its link. The row is
            // written before the directory is created.
            if (nParentId == -1)
            {
                string SfolderPath = Path.Combine(sCabinetPath, sMenuName);
                objCabinetDal.InsertIntegrationFolder(sMenuName, SfolderPath, "-99", null, nMenuId);
                DirectoryInfo objInfo = new DirectoryInfo(SfolderPath);
                objInfo.Create();
            }
            else if (nParentId != -1)
            {

                // For a nested item, the rows for this menu are walked from last to first, and
                // each row's NAME is appended to the running path, so every folder sits inside the
                // one handled before it. With cabinet path C:\Int and rows [0]=Sub, [1]=Top, the
                // loop visits C:\Int\Top and then C:\Int\Top\Sub.
                DataTable dtRootFolders = objCabinetDal.GetMenusFoldersByMenuId(nMenuId);

                string sRootPath = sCabinetPath;
                for (int i = dtRootFolders.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow dr = dtRootFolders.Rows[i];
                    string sRootFolderName = dr["NAME"].ToString();
                    int nFolderNo = int.Parse(dr["ID"].ToString());
                    sRootPath = Path.Combine(sRootPath, sRootFolderName);
                    int nWflMnuId = int.Parse(dr["WFL_MNU_ID"].ToString());
                    // Insert folders that are not already mapped before
                    if (nWflMnuId == -1 && dr["FOLDER_PATH"].ToString().Trim() == "")
                    {
                        // This row is inserted as a top-level folder with no parent number,
                        // passing the row's ID where the top-level case above passes the menu ID.
                        objCabinetDal.InsertIntegrationFolder(sRootFolderName, sRootPath, "-99", null, nFolderNo);
                    }

                    // A row that has a menu link but a FOLDER_NO of -1 is inserted under the
                    // folder number GetParentFolderNoByMenuId returns for that linked menu. A row
                    // matching neither condition gets only its directory checked.
                    if (int.Parse(dr["FOLDER_NO"].ToString()) == -1 && nWflMnuId != -1)
                    {
                        objCabinetDal.InsertIntegrationFolder(sRootFolderName, sRootPath, "-99", objCabinetDal.GetParentFolderNoByMenuId(nWflMnuId).ToString(), nFolderNo);
                    }

                    // Each row's directory is created if missing, whether or not a row was
                    // inserted for it.
                    DirectoryInfo objInfo = new DirectoryInfo(sRootPath);
                    if (!objInfo.Exists)
                    {
                        objInfo.Create();
                    }
                }
            }
        }

        // FUNCTION TO ADD THE CABINET FOLDERS IF NOT EXISTS 
        //AND UPDATE NAME,PATH
        public void vUpdateMenuBuilderIntegration(int nMenuId, int nParentId, string sMenuName)
        {
            // Brings an existing menu item's folder in line with its current name and parent, or
            // creates it if it has none. The cabinet setup steps are the same as in
            // vAddMenuBuilderIntegration.
            string sCabinetPath = DmsConfig.IntegrationCabinetPath;
            DirectoryInfo objDir = new DirectoryInfo(sCabinetPath);
            DAL.DMS.Cabinet objCabinetDal = new Mibera.WorkFlow.DAL.DMS.Cabinet();
            DataTable dtCabinet = new DataTable();
            objCabinetDal.GetCabinetDetails(dtCabinet, "-99");

            if (dtCabinet.Rows.Count == 0)
            {
                objCabinetDal.InsertIntegrationCabinet(sCabinetPath, "Workflow Integration", "Workflow Integration", -99);
            }

            if (!objDir.Exists)
            {
                objDir.Create();
            }


            if (nParentId == -1)
            {
                // Whether this menu already has a folder row decides between insert and rename.
                // With no row, the folder is added under the cabinet path, as in the add method.
                DataTable dtFolder = objCabinetDal.GetFolderInfoByMenuId(nMenuId);
                string SfolderPath = Path.Combine(sCabinetPath, sMenuName);

                DirectoryInfo objInfo = new DirectoryInfo(SfolderPath);

                if (dtFolder.Rows.Count == 0)
                {
                    objCabinetDal.InsertIntegrationFolder(sMenuName, SfolderPath, "-99", null, nMenuId);

                    if (!objInfo.Exists)
                    {
                        objInfo.Create();
                    }
                }
                else
                {
                    string sOldPath = dtFolder.Rows[0]["FOLDER_PATH"].ToString();

                    // The old directory is recreated when missing so that MoveTo below has a
                    // source.
                    DirectoryInfo objOldDir = new DirectoryInfo(sOldPath);
                    if (!objOldDir.Exists)
                    {
                        objOldDir.Create();
                    }

                    // Paths are compared ignoring case, so a change only in letter case skips the
                    // move but still reaches UpdateFolder, which stores the new spelling. Renaming
                    // Reports to Sales under C:\Int moves C:\Int\Reports to C:\Int\Sales.
                    if (sOldPath.ToLower() != SfolderPath.ToLower())
                    {
                        bool bIsExist = System.IO.Directory.Exists(SfolderPath);
                        if (!bIsExist)
                        {
                            objOldDir.MoveTo(SfolderPath);
                        }
                        else //the name is taken on disk: the folder stays as it is
                        {
                            // Returning here skips UpdateFolder, so the row keeps its old name and
                            // path.
                            return;
                        }
                    }

                    // Reached after a move or when the paths match ignoring case; the row is
                    // picked by the FOLDER_NO found in the lookup.
                    objCabinetDal.UpdateFolder(sMenuName, SfolderPath,dtFolder.Rows[0]["FOLDER_NO"].ToString(), null, null);

                }

            }
            else if (nParentId != -1)
            {
                // Both the item's rows and its parent's rows are looked up. The parent must
                // already have a folder row, because its first row supplies both the base of the
                // new path and the parent folder number.
                DataTable dtFolder = objCabinetDal.GetFolderInfoByMenuId(nMenuId);
                DataTable dtParentFolder = objCabinetDal.GetFolderInfoByMenuId(nParentId);
                string sParentPath = dtParentFolder.Rows[0]["FOLDER_PATH"].ToString();

                string SfolderPath = Path.Combine(sParentPath, sMenuName);
                DirectoryInfo objInfo = new DirectoryInfo(SfolderPath);

                if (dtFolder.Rows.Count == 0)
                {
                    objCabinetDal.InsertIntegrationFolder(sMenuName, SfolderPath
                        , "-99", dtParentFolder.Rows[0]["FOLDER_NO"].ToString(), nMenuId);

                    if (!objInfo.Exists)
                    {
                        objInfo.Create();
                    }
                }
                else
                {
                    string sOldPath = dtFolder.Rows[0]["FOLDER_PATH"].ToString();
                    DirectoryInfo objOldDir = new DirectoryInfo(sOldPath);

                    if (!objOldDir.Exists)
                    {
                        objOldDir.Create();
                    }

                    if (sOldPath.ToLower() != SfolderPath.ToLower())
                    {
                        // The parent directory is recreated if missing so that the move has
                        // somewhere to land.
                        DirectoryInfo objParentDir = new DirectoryInfo(sParentPath);
                        if (!objParentDir.Exists)
                        {
                            objParentDir.Create();
                        }
                        bool bIsExist = System.IO.Directory.Exists(SfolderPath);
                        if (!bIsExist)
                        {

                            objOldDir.MoveTo(SfolderPath);

                        }
                        else //the name is taken on disk: the folder stays as it is
                        {
                            return;
                        }
                    }

                    //the row follows the folder once it has moved
                    objCabinetDal.UpdateFolder(sMenuName, SfolderPath
                        , dtFolder.Rows[0]["FOLDER_NO"].ToString(), null, dtParentFolder.Rows[0]["FOLDER_NO"].ToString());
                }
            }
        }


        #endregion

        /// <summary>
        /// Writes only the integration cabinet row, with no directory check or creation.
        /// </summary>
        public void InsertDummyIntegrationCabinet(string path, string enName, string arName, int CabID)
        {
            cab.InsertIntegrationCabinet(path, enName, arName, CabID);
        }
        /// <summary>
        /// Needs oldPath to exist and newPath not to; if either check fails, its message is
        /// returned and nothing changes. On success the directory is moved before the row is
        /// updated, and the literal "Good" is returned.
        /// </summary>
        public string UpdateCabinet(string cabNo, string oldPath, string newPath, string newEnName, string newArName)
        {
            DirectoryInfo dir = new DirectoryInfo(oldPath);
            if (!dir.Exists)
                return "A file with the name you specified does not exist.Specify a different file name.";
            DirectoryInfo dir2 = new DirectoryInfo(newPath);
            if (dir2.Exists)
                return "A file with the name you specified already exists.Specify a different file name.";
            Directory.Move(oldPath, newPath); cab.UpdateCabinet(cabNo, newPath, newEnName, newArName);
            return "Good";
        }
        /// <summary>
        /// Only when the directory exists does this delete the whole tree and then the cabinet row.
        /// A missing directory returns false and leaves the row in place.
        /// </summary>
        public bool DeleteCabinet(string path, string cabNo)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            if (dir.Exists)
            {
                dir.Delete(true);
                cab.DeleteCabinet(cabNo);
                return true;
            }
            return false;
        }

        public string GetCabinetPath(string capNo)
        {
            return cab.GetCabinetPath(capNo);
        }

        public DataTable GetIntegrationFolderByMenuId(int nMenuId)
        {
            return cab.GetIntegrationFolderByMenuId(nMenuId);
        }
        public string GetFolderPath(int folderNo)
        {
            return cab.GetFolderPath(folderNo);
        }
        public int GetCabinetIDByFolderID(int folderNo)
        { return cab.GetCabinetIDByFolderID(folderNo); }

        public string GetFolderPathByMenuID(int MenuID)
        {
            return cab.GetFolderPathByMenuID(MenuID);
        }

        public string GetFolderByMenuID(int MenuID)
        {
            return cab.GetFolderByMenuID(MenuID);
        }

        /// <summary>
        /// Returns true when newPath already exists, setting nInsertedFolderId to -1 and inserting
        /// nothing. Returns false after creating the directory and inserting the row, with the new
        /// ID taken from InsertFolder's out parameter.
        /// </summary>
        public bool CreateFolder(string folderName, string newPath, string cabNo, string folderNo2, string folderNo, string folderName2, out int nInsertedFolderId)
        {
            DirectoryInfo dir = new DirectoryInfo(newPath);
            if (dir.Exists)
            {
                nInsertedFolderId = -1;
                return true;
            }

            dir.Create();

            cab.InsertFolder(folderName, newPath, cabNo, folderNo2, folderName2, out nInsertedFolderId);
            return false;
        }
        /// <summary>
        /// Inserts the row only, with no directory check or creation, and discards the new folder
        /// ID.
        /// </summary>
        public void CreateFolder(string folderName, string newPath, string cabNo, string folderNo2, string folderName2)
        {

            int nInsertedFolderId;
            cab.InsertFolder(folderName, newPath, cabNo, folderNo2, folderName2, out nInsertedFolderId);
            
        }
        /// <summary>
        /// Same true/false sense as CreateFolder: true means the directory already existed and no
        /// row was written. False means the directory was created and the row inserted with menuID.
        /// </summary>
        public bool InsertIntegrationFolder(string folderName, string newPath, string cabNo, string folderNo2, string folderNo, int menuID)
        {
            DirectoryInfo dir = new DirectoryInfo(newPath);
            if (dir.Exists)
                return true;
            dir.Create();
            cab.InsertIntegrationFolder(folderName, newPath, cabNo, folderNo2, menuID);
            return false;
        }
        /// <summary>
        /// Two paths lead to "Good". When oldPath is gone, newPath is created if needed and the row
        /// is updated with no move. When oldPath exists, the move and update happen only if newPath
        /// is free; otherwise the error message is returned and the row is untouched.
        /// </summary>
        public string UpdateFolder(string folderNo, string newFolderName, string oldPath, string newPath, string sFolderName2)
        {
            DirectoryInfo dir = new DirectoryInfo(oldPath);
            if (!dir.Exists)
            {
                DirectoryInfo dir2 = new DirectoryInfo(newPath);
                if (!dir2.Exists)
                {
                    dir2.Create();
                }
                cab.UpdateFolder(folderNo, newFolderName, newPath, sFolderName2);
                return "Good";
            }

            DirectoryInfo dir1 = new DirectoryInfo(newPath);
            if (dir1.Exists)
                return "A file with the name you specified already exists.Specify a different file name.";

            Directory.Move(oldPath, newPath); cab.UpdateFolder(folderNo, newFolderName, newPath, sFolderName2);
            return "Good";
        }

        /// <summary>
        /// Unlike UpdateFolder, a missing oldPath is an error here rather than a reason to create
        /// newPath; the row is picked by menu ID.
        /// </summary>
        public string UpdateFolderByMenuID(string menuID, string newFolderName, string oldPath, string newPath)
        {
            DirectoryInfo dir = new DirectoryInfo(oldPath);
            if (!dir.Exists)
                return "A file with the name you specified does not exist.Specify a different file name.";
            DirectoryInfo dir2 = new DirectoryInfo(newPath);
            if (dir2.Exists)
                return "A file with the name you specified already exists.Specify a different file name.";
            Directory.Move(oldPath, newPath); cab.UpdateFolderByMenuID(menuID, newFolderName, newPath);
            return "Good";
        }

        /// <summary>
        /// Passes the new path, cabinet and parent straight to the DAL; nothing on disk is moved by
        /// this method.
        /// </summary>
        public void MoveFolder(int folderID, string path, int CabID, int ParentFolder)
        {
            cab.MoveFolder(folderID, path, CabID, ParentFolder);
        }
        /// <summary>
        /// The row is deleted first, whatever the disk holds. The return value only reports whether
        /// a directory was found and removed.
        /// </summary>
        public bool DeleteFolder(string path, string folderNo)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            cab.DeleteFolder(folderNo);

            if (dir.Exists)
            {
                dir.Delete(true);
                return true;
            }
            return false;

        }


        /// <summary>
        /// Unlike DeleteFolder, the row is deleted only after an existing directory has been
        /// removed. When the directory is missing it returns false and keeps the row.
        /// </summary>
        public bool DeleteFolderbyMenuID(string path, string folderNo)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            if (dir.Exists)
            {
                // Delete the folder and subfolders
                dir.Delete(true);
                cab.DeleteFolderbyMenuID(folderNo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the file existed and was deleted; false when nothing was at that path.
        /// </summary>
        public bool DeleteFile(string path)
        {
            FileInfo file = new FileInfo(path);
            if (file.Exists)
            {
                file.Delete();
                return true;// success;
            }
            else
                return false;// not found;
        }


        /// <summary>
        /// This and the other void methods taking a DataTable hand the caller's table to the DAL
        /// and return nothing, so results come back in that table.
        /// </summary>
        public void FillCabinetTree(DataTable dt, string cabNo)
        {
            cab.FillCabinetTree(dt, cabNo);
        }
        public void GetCabinetDetails(DataTable dt, string cabNo)
        {
            cab.GetCabinetDetails(dt, cabNo);
        }
        public DataTable GetFolderDetails(int folderID)
        {
            return cab.GetFolderDetails(folderID);
        }
        public DataTable GetAllFoldersIntegration()
        {
            return cab.GetAllFoldersIntegration();
        }
        public DataTable GetSuportedExtension()
        {
            return cab.GetSuportedExtension();
        }
        /// <summary>
        /// Sets FOLDER_NO on the shared folders object right before querying it, so each call
        /// queries the folder passed in. The overload below uses cab instead and takes the number
        /// as a string.
        /// </summary>
        public DataTable GetSubFolders(int folderNo)
        {
            folders.FOLDER_NO = folderNo;
            return folders.GetSubFolders();
        }
        public void GetSubFolders(DataTable dt, string folderNo)
        {
            cab.GetSubFolders(dt, folderNo);
        }
        public string GetNoOfFilesAndFolderSize(string folderNo)
        {
            return cab.GetNoOfFilesAndFolderSize(folderNo);
        }
        public string GetNoOfFilesinCabinet(string CabID)
        {
            return cab.GetNoOfFilesinCabinet(CabID);
        }
        public void GetDocuments(DataTable dt, ArrayList arr)
        {
            cab.GetDocuments(dt, arr);
        }
        public void GetDocumentsByCabinet(DataTable dt, ArrayList arr)
        {
            cab.GetDocumentsByCabinet(dt, arr);
        }
        public void GetDocumentsByFolder(DataTable dt, ArrayList arr)
        {
            cab.GetDocumentsByFolder(dt, arr);
        }

        public void GetOrderedDocuments(DataTable dt, ArrayList arr, string OrderBy, string Order)
        {
            cab.GetOrderedDocuments(dt, arr, OrderBy, Order);
        }

        public void GetMails(DataTable dt, DAL.DMS.MailObject.MailTypeEnum mailType, string outSub, string sender, string recipent, string mailFromDate, string mailToDate, string archivedFromDate, string archivedToDate, string details, string segmentNo, string userName)
        {
            cab.GetMails(dt, mailType, outSub, sender, recipent, mailFromDate, mailToDate, archivedFromDate, archivedToDate, details, segmentNo, userName);
        }
        public void GetMailsOrderBy(DataTable dt, ArrayList arr, int userID, string OrderBy, string Order)
        {
            cab.GetMailsOrderBy(dt, arr, userID, OrderBy, Order);
        }
        public int GetNoOfChilds(string cabNo)
        {
            return cab.GetNoOfChilds(cabNo);
        }
        public string GetDocumentFolderPath(int documentID)
        {
            return cab.GetDocumentFolderPath(documentID);
        }
        public string GetAccessLevel(string username)
        {
            return cab.GetAccessLevel(username);
        }

        /// <summary>
        /// The empty DataTable made here is replaced by the DAL's result; the same pattern is used
        /// by the Fill, GetParentFolder and GetDeletedDocuments methods below.
        /// </summary>
        public DataTable GetCabinets(string username)
        {
            DataTable dt = new DataTable();
            dt = cab.GetCabinets(username);
            return dt;
        }
        public DataTable FillDocumentsByFolder(int rootnodeID, int nodeID, int accesslevel, string username)
        {
            DataTable archives = new DataTable();
            archives = cab.FillDocumentsByFolder(rootnodeID, nodeID, accesslevel, username);
            return archives;
        }

        public DataTable FillDocumentsByCabinet(int CabidID, int accesslevel, string username)
        {
            DataTable archives = new DataTable();
            archives = cab.FillDocumentsByCabinet(CabidID, accesslevel, username);
            return archives;
        }

        public DataTable GetParentFolder(int CabidID, string Foldername)
        {
            DataTable dtable = new DataTable();
            dtable = cab.GetParentFolder(CabidID, Foldername);
            return dtable;
        }

        public DataTable GetParentFolder(int CabidID)
        {
            DataTable dtable = new DataTable();
            dtable = cab.GetParentFolder(CabidID);
            return dtable;
        }
        public DataTable GetDeletedDocuments(int accesslevel, string username)
        {
            DataTable archives = new DataTable();
            archives = cab.GetDeletedDocuments(accesslevel, username);
            return archives;
        }
        public void AddCabinetToMenu(int cabinetID, int GroupID)
        {
            cab.AddCabinetToMenu(cabinetID, GroupID);
        }
        public void EmptyCabinetGroups(int GroupID)
        {
            cab.EmptyCabinetGroups(GroupID);
        }
        public DataTable GetCabinetGroups(string username, int cabID)
        {
            return cab.GetCabinetGroups(username, cabID);
        }
        public DataTable GetNextLevelCabinet(int cabID)
        {
            return cab.GetNextLevelCabinet(cabID);
        }
        public DataTable GetNextLevelFolder(int cabID)
        {
            return cab.GetNextLevelFolder(cabID);
        }

        public DataTable GetNextLevelFolderForIntegration(int parentFolder)
        {
            return cab.GetNextLevelFolderForIntegration(parentFolder);
        }


        public DataTable SearchedCabinets(string searchText, string username)
        {
            return cab.SearchedCabinets(searchText, username);
        }
        public DataTable GetFormParent(string formID)
        {
            return cab.GetFormParent(formID);
        }
        /// <summary>
        /// Turns the DAL's out parameter into a return value. The result is nullable, as is
        /// CabinetNo, and both pass through unchanged.
        /// </summary>
        public int? GetFolderNo(string FolderName, int? CabinetNo)
        {
            int? fldno;
            cab.GetFolderNo(FolderName, CabinetNo, out fldno);
            return fldno;
        }
        public int GetIsDMSLinked(int nDocId)
        {
            return cab.GetIsDMSLinked(nDocId);
        }

        public void SetIsDMSLinked(int nDocId, int nValue)
        {
            cab.SetIsDMSLinked(nDocId, nValue);
        }

        public DataTable GetFolderGroups(int nFolderNo)
        {
            return cab.GetFolderGroups(nFolderNo);
        }

        public void InsertFolderGroups(int nFolderNo, int[] nArrGroupsIDs)
        {
            cab.InsertFolderGroups(nFolderNo,nArrGroupsIDs);
        }

        public void DeleteFolderGroup(int nFolderNo, int nGroupId)
        {
            cab.DeleteFolderGroup(nFolderNo, nGroupId);
        }

        public void ClearFolderGroups(int nFolderNo)
        {
            cab.ClearFolderGroups(nFolderNo);
        }
        public int Get_Cab_Next_Seq()
        {
             return cab.Get_Cab_Next_Seq();
        }
        public DataTable GetMappedFolderID(int mapID, int AppID)
        {
            return cab.GetMappedFolderID(mapID, AppID);
        }

        public int GetArchiveIdByDocumentID(int oldDocumentID)
        {
            return cab.GetArchiveIdByDocumentID(oldDocumentID);
        }

        /// <summary>
        /// Same operation name as Archives.DeleteArcive, but it goes through this class's shared
        /// cab object.
        /// </summary>
        public void DeleteArcive(int nArchID, string sUserName)
        {
            cab.DeleteArcive(nArchID, sUserName);
        }

        public DataTable GetFolderIdByName(string FolderName, int ParentFolder)
        {
            return cab.GetFolderIdByName(FolderName, ParentFolder);
        }

        public void vUpdateCabinetName(int nCabNo, string sOldCabinetName, string sNewCabinetName)
        {
            cab.vUpdateCabinetName(nCabNo, sOldCabinetName, sNewCabinetName);
        }

    }
}
