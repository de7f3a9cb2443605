/*
 * Business wrapper over DAL.WMS.WareHouse that covers warehouses, the cabinets inside them, the
 * shelves of each cabinet and how many boxes of each type a shelf allows. Every method builds a
 * new data-layer object, forwards its arguments and returns the result, so no state is kept
 * between calls. Cabinet insert is the only call here that returns an ID, handed back by the data
 * layer; this is the cabinet ID that the shelf and shelf-capacity calls take. Shelves and shelf
 * capacities for a cabinet are removed through separate calls, and this class does not chain them.
 */
using System;
using DAL.WMS;
using System.Data;
using DAL;

namespace BLL.WMS
{
    public class WareHouse
    {
        #region Insert Methods

        // insert record, pass the variable which you want to insert in record
        public void vWarehousesInsert(string sCode,string sName, int nCityCode, 
            string sAddress, int nNumberOfSections, int nManagerID, int nAreaMeter, 
            DateTime dtCreationDate, string sCreatedBy)
        {
            // Creation date and user come from the caller; section count, manager ID and area are
            // forwarded without range checks.
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            oWareHouse.vWarehousesInsert(sCode, sName, nCityCode, sAddress, nNumberOfSections, 
                nManagerID, nAreaMeter, dtCreationDate, sCreatedBy);

        }

        #endregion

        #region create update method

        /// <summary>
        /// All descriptive fields, plus creation date and user, are sent again for the given ID.
        /// </summary>
        public void vWarehousesUpdate(int nID, string sCode, string sName, int nCityCode, 
            string sAddress, int nNumberOfSections, int nManagerID, 
            int nAreaMeter, DateTime dtCreationDate, string sCreatedBy)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            oWareHouse.vWarehousesUpdate(nID, sCode, sName, nCityCode, sAddress, nNumberOfSections, 
                nManagerID, nAreaMeter, dtCreationDate, sCreatedBy);
        }

        #endregion

        #region Delete method

        public void vWarehousesDelete(int nID)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            oWareHouse.vWarehousesDelete(nID);
        }

        #endregion

        #region Get DataTable

        public DataTable dtWarehousesGet(int nID)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            return oWareHouse.dtWarehousesGet(nID);
        }
        public DataTable dtWarehousesGetALL()
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            return oWareHouse.dtWarehousesGetAll();
        }
        /// <summary>
        /// Nullable city code and section count are forwarded as null when the caller leaves them
        /// out.
        /// </summary>
        public DataTable dtWarehousesSearch(string sName, int ? nCityCode, 
            string sAddress, int ? nNumberOfSections)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            return oWareHouse.dtWarehousesSearch(sName, nCityCode, sAddress, nNumberOfSections);
        }

        #endregion

        /// <summary>
        /// The incoming nId is forwarded and then overwritten by the value the data layer returns,
        /// so the caller gets back the data layer's value and not necessarily the one it passed.
        /// </summary>
        public int nCabinetsInsert(int nId,string sCode, int nWareHouseID, int nNOofRows, int nNOofColumns,
           int nWareHouseSection, DateTime dtCreationDate, string sCreatedBy)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            nId=oWareHouse.nWHSCabinetsInsert(nId,sCode, nWareHouseID, nNOofRows, nNOofColumns,
                nWareHouseSection, dtCreationDate, sCreatedBy);
            return nId;
        }
        /// <summary>
        /// No cabinet ID is taken; the code, warehouse and layout values are the only inputs sent
        /// to the data layer.
        /// </summary>
        public void vCabinetsUpdate(string sCode, int nWareHouseID, int nNOofRows, int nNOofColumns,
           int nWareHouseSection)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            oWareHouse.vWHSCabinetsUpdate( sCode, nWareHouseID, nNOofRows, nNOofColumns,
                nWareHouseSection);
        }
        public void vCabinetsDelete(int nID)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            oWareHouse.vWHSCabinetsDelete(nID);
        }

        public DataTable dtCabinetsGet(int nID)
            {
                DAL.WMS.WareHouse  oWareHouse = new DAL.WMS.WareHouse ();
                return oWareHouse.dtWHSCabinetsGet(nID);
            }

        /// <summary>
        /// Lists the cabinets of one warehouse by that warehouse's ID.
        /// </summary>
        public DataTable dtCabinetsGetByWHS(int nWHS_ID)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            return oWareHouse.dtWHSCabinetGetWHS_ID(nWHS_ID);
        }

         public DataTable dtWHSCabinetsGetALL()
            {
                DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
                return oWareHouse.dtWHSCabinetsGetALL();
            }


        #region Capacity
         /// <summary>
         /// Takes a cabinet ID, so it is keyed by the whole cabinet rather than by one capacity row
         /// as vShelfCapacityDelete is.
         /// </summary>
         public void vWAMShelfCapacityDeleteDetails(int nCabID)
         {
             DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
             oWareHouse.vWAMShelfCapacityDeleteDetails(nCabID);
         }
         

         public void vShelfCapacityUpdate(int nID, int nCabID, int nShelfID, int nBoxType, int nBoxesAllowed,
             DateTime dtCreationDate, string sCreatedBy)
         {
             DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
             oWareHouse.vWAMShelfCapacityUpdate(nID, nCabID, nShelfID, nBoxType, nBoxesAllowed);
         }

         /// <summary>
         /// nShelfID is nullable and forwarded as null when no shelf is given, while box type and
         /// allowed count are always required.
         /// </summary>
         public void vShelfCapacityInsert(int nCabID, int? nShelfID, int nBoxType, int nBoxesAllowed,
        DateTime dtCreationDate, string sCreatedBy)
         {
             DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
             oWareHouse.vWAMShelfCapacityInsert(nCabID, nShelfID, nBoxType, nBoxesAllowed,
        dtCreationDate, sCreatedBy);
         }

         public void vShelfCapacityDelete(int nID)
         {
             DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
             oWareHouse.vWAMShelfCapacityDelete(nID);
         }

         public DataTable dtShelfCapacityGet(int nID)
         {
             DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
             return oWareHouse.dtWAMShelfCapacityGet(nID);
         }
        #endregion

        #region Shelvs
        /// <summary>
        /// Adds one shelf code to a cabinet, with creation date and user supplied by the caller.
        /// </summary>
        public void vCABShelvesInsert(int nCabID, string sCode, DateTime dtCreationDate, string sCreatedBy)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            oWareHouse.vWAMCABShelvesInsert( nCabID,  sCode,  dtCreationDate,  sCreatedBy);
        }

        public void vCABShelvesUpdate(int nID, int nCabID, string sCode, DateTime dtCreationDate, string sCreatedBy)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            oWareHouse.vWAMCABShelvesUpdate( nID,  nCabID,  sCode,  dtCreationDate,  sCreatedBy);
        }

        public void vCABShelvesDelete(int nID)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            oWareHouse.vWAMCABShelvesDelete(nID);
        }

        /// <summary>
        /// Removes shelves by cabinet ID rather than by shelf ID; shelf capacities for that cabinet
        /// go through vWAMShelfCapacityDeleteDetails instead.
        /// </summary>
        public void vWAMCABShelvesDeleteByCabenitID(int nCabID)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            oWareHouse.vWAMCABShelvesDeleteByCabenitID(nCabID);
        }

        public DataTable dtCABShelvesGet(int nID)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            return oWareHouse.dtWAMCABShelvesGet(nID);
        }

        public DataTable dtWAMCABShelvesGetByCAbinetID(int nCabinetID)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            return oWareHouse.dtWAMCABShelvesGetByCAbinetID(nCabinetID);
        }

        /// <summary>
        /// Reads shelf capacity data for a whole cabinet, keyed by cabinet ID rather than by a
        /// capacity row ID as in dtShelfCapacityGet.
        /// </summary>
        public DataTable dtCABShelvesCapacity(int nCabinetID)
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            return oWareHouse.dtCABShelvesCapacity(nCabinetID );
        }

      
        /// <summary>
        /// Returns the data layer's full shelf list unchanged.
        /// </summary>
        public DataTable dtCABShelvesGetAll()
        {
            DAL.WMS.WareHouse oWareHouse = new DAL.WMS.WareHouse();
            return oWareHouse.dtWAMCABShelvesGetALL();
        }

        #endregion
    }
}
