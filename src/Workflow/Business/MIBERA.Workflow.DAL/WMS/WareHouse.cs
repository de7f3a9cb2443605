/*
 * Stores and reads warehouse layout records: warehouses, the cabinets in each warehouse, the
 * shelves in each cabinet, and box capacities set for one shelf or for a whole cabinet. Each
 * method runs one parameterised SQL statement through a shared DBHelper. The values follow the SQL
 * text as name/value pairs that match its :placeholders. Cabinets point to a warehouse by WHS_ID,
 * shelves and capacities point to a cabinet by CAB_ID, and a capacity points to a shelf by
 * SHELF_ID. Each delete statement removes rows from its own table only, so callers decide which
 * dependent rows to clear and in what order.
 */
using System;
using System.Data;
using Mibera.WorkFlow.DAL;

namespace DAL.WMS
{
    public class WareHouse
    {
        /// <summary>
        /// One helper is created per instance and used by every method, so all calls from a
        /// WareHouse object go through it.
        /// </summary>
        private readonly DBHelper oDB = new DBHelper();

        #region Warehouses

        /// <summary>
        /// ID is not in the column list, so the table supplies it, and this insert gives nothing
        /// back; compare nWHSCabinetsInsert, which returns the new ID.
        /// </summary>
        public void vWarehousesInsert(string sCode, string sName, int nCityCode, string sAddress, int nNumberOfSections,
            int nManagerID, int nAreaMeter, DateTime dtCreationDate, string sCreatedBy)
        {
            oDB.nExecute("INSERT INTO WAM_WAREHOUSES (CODE, NAME, CITY_CODE, ADDRESS, NO_OF_SECTIONS, MANAGER_ID, AREA_METER, CREATION_DATE, CREATED_BY) " +
                "VALUES (:CODE, :NAME, :CITY_CODE, :ADDRESS, :NO_OF_SECTIONS, :MANAGER_ID, :AREA_METER, :CREATION_DATE, :CREATED_BY)",
                "CODE", sCode, "NAME", sName, "CITY_CODE", nCityCode, "ADDRESS", sAddress, "NO_OF_SECTIONS", nNumberOfSections,
                "MANAGER_ID", nManagerID, "AREA_METER", nAreaMeter, "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy);
        }

        /// <summary>
        /// Every column is overwritten, including CREATION_DATE and CREATED_BY, so callers must
        /// pass the stored values to keep them. An ID that matches no row changes nothing, and
        /// whatever nExecute returns is discarded.
        /// </summary>
        public void vWarehousesUpdate(int nID, string sCode, string sName, int nCityCode, string sAddress, int nNumberOfSections,
            int nManagerID, int nAreaMeter, DateTime dtCreationDate, string sCreatedBy)
        {
            oDB.nExecute("UPDATE WAM_WAREHOUSES SET CODE = :CODE, NAME = :NAME, CITY_CODE = :CITY_CODE, ADDRESS = :ADDRESS, " +
                "NO_OF_SECTIONS = :NO_OF_SECTIONS, MANAGER_ID = :MANAGER_ID, AREA_METER = :AREA_METER, CREATION_DATE = :CREATION_DATE, " +
                "CREATED_BY = :CREATED_BY WHERE ID = :ID",
                "ID", nID, "CODE", sCode, "NAME", sName, "CITY_CODE", nCityCode, "ADDRESS", sAddress, "NO_OF_SECTIONS", nNumberOfSections,
                "MANAGER_ID", nManagerID, "AREA_METER", nAreaMeter, "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy);
        }

        public void vWarehousesDelete(int nID)
        {
            oDB.nExecute("DELETE FROM WAM_WAREHOUSES WHERE ID = :ID", "ID", nID);
        }

        public DataTable dtWarehousesGet(int nID)
        {
            return oDB.dtFill("SELECT * FROM WAM_WAREHOUSES WHERE ID = :ID", "ID", nID);
        }

        public DataTable dtWarehousesGetAll()
        {
            return oDB.dtFill("SELECT * FROM WAM_WAREHOUSES ORDER BY ID");
        }

        // a null or empty filter matches all
        public DataTable dtWarehousesSearch(string sName, int? nCityCode, string sAddress, int? nNumberOfSections)
        {
            // Each text filter is skipped when COALESCE turns it into ''. Otherwise it is a
            // substring match: sName "North" matches "North Depot" and "Old North", and % or _
            // typed in the value keep their LIKE meaning. The CAST gives a null integer parameter
            // a type so it can be tested with IS NULL, which skips that filter. A value of 0 is
            // not null, so it still filters for CITY_CODE = 0. All active filters must hold
            // together.
            return oDB.dtFill("SELECT * FROM WAM_WAREHOUSES WHERE (COALESCE(:NAME, '') = '' OR NAME LIKE '%' || :NAME || '%') " +
                "AND (CAST(:CITY_CODE AS INTEGER) IS NULL OR CITY_CODE = :CITY_CODE) " +
                "AND (COALESCE(:ADDRESS, '') = '' OR ADDRESS LIKE '%' || :ADDRESS || '%') " +
                "AND (CAST(:NO_OF_SECTIONS AS INTEGER) IS NULL OR NO_OF_SECTIONS = :NO_OF_SECTIONS) ORDER BY ID",
                "NAME", sName, "CITY_CODE", nCityCode, "ADDRESS", sAddress, "NO_OF_SECTIONS", nNumberOfSections);
        }

        #endregion

        #region Cabinets

        public int nWHSCabinetsInsert(int nId, string sCode, int nWareHouseID, int nNOofRows, int nNOofColumns,
            int nWareHouseSection, DateTime dtCreationDate, string sCreatedBy)
        {
            // RETURNING ID makes the insert yield the new row's ID as a scalar, and
            // Convert.ToInt32 turns it into an int. The CAB_ID of this cabinet's shelves and
            // capacities can be taken from it.
            return Convert.ToInt32(oDB.oScalar("INSERT INTO WAM_WHS_CABINETS (CODE, WHS_ID, NO_OF_ROWS, NO_OF_COLUMNS, WHS_SECTION, CREATION_DATE, CREATED_BY) " +
                "VALUES (:CODE, :WHS_ID, :NO_OF_ROWS, :NO_OF_COLUMNS, :WHS_SECTION, :CREATION_DATE, :CREATED_BY) RETURNING ID",
                "CODE", sCode, "WHS_ID", nWareHouseID, "NO_OF_ROWS", nNOofRows, "NO_OF_COLUMNS", nNOofColumns,
                "WHS_SECTION", nWareHouseSection, "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy));
        }

        // the cabinet is found by its code
        public void vWHSCabinetsUpdate(string sCode, int nWareHouseID, int nNOofRows, int nNOofColumns, int nWareHouseSection)
        {
            // The WHERE clause is on CODE, so the code itself cannot be changed here, and every
            // row sharing that code is updated. CREATION_DATE and CREATED_BY are left as they are.
            oDB.nExecute("UPDATE WAM_WHS_CABINETS SET WHS_ID = :WHS_ID, NO_OF_ROWS = :NO_OF_ROWS, NO_OF_COLUMNS = :NO_OF_COLUMNS, " +
                "WHS_SECTION = :WHS_SECTION WHERE CODE = :CODE",
                "CODE", sCode, "WHS_ID", nWareHouseID, "NO_OF_ROWS", nNOofRows, "NO_OF_COLUMNS", nNOofColumns, "WHS_SECTION", nWareHouseSection);
        }

        public void vWHSCabinetsDelete(int nID)
        {
            oDB.nExecute("DELETE FROM WAM_WHS_CABINETS WHERE ID = :ID", "ID", nID);
        }

        public DataTable dtWHSCabinetsGet(int nID)
        {
            return oDB.dtFill("SELECT * FROM WAM_WHS_CABINETS WHERE ID = :ID", "ID", nID);
        }

        public DataTable dtWHSCabinetGetWHS_ID(int nWHS_ID)
        {
            return oDB.dtFill("SELECT * FROM WAM_WHS_CABINETS WHERE WHS_ID = :WHS_ID ORDER BY ID", "WHS_ID", nWHS_ID);
        }

        public DataTable dtWHSCabinetsGetALL()
        {
            // The LEFT JOIN keeps cabinets whose WHS_ID matches no warehouse, giving them a null
            // WAREHOUSE_NAME.
            return oDB.dtFill("SELECT C.*, W.NAME AS WAREHOUSE_NAME FROM WAM_WHS_CABINETS C LEFT JOIN WAM_WAREHOUSES W ON W.ID = C.WHS_ID ORDER BY C.ID");
        }

        #endregion

        #region Capacity

        public void vWAMShelfCapacityDeleteDetails(int nCabID)
        {
            // Removes every capacity of the cabinet: those tied to a shelf and those with a null
            // SHELF_ID.
            oDB.nExecute("DELETE FROM WAM_SHELF_CAPACITY WHERE CAB_ID = :CAB_ID", "CAB_ID", nCabID);
        }

        public void vWAMShelfCapacityUpdate(int nID, int nCabID, int nShelfID, int nBoxType, int nBoxesAllowed)
        {
            oDB.nExecute("UPDATE WAM_SHELF_CAPACITY SET CAB_ID = :CAB_ID, SHELF_ID = :SHELF_ID, BOX_TYPE = :BOX_TYPE, " +
                "BOXES_ALLOWED = :BOXES_ALLOWED WHERE ID = :ID",
                "ID", nID, "CAB_ID", nCabID, "SHELF_ID", nShelfID, "BOX_TYPE", nBoxType, "BOXES_ALLOWED", nBoxesAllowed);
        }

        // without a shelf the capacity holds for the whole cabinet
        public void vWAMShelfCapacityInsert(int nCabID, int? nShelfID, int nBoxType, int nBoxesAllowed,
            DateTime dtCreationDate, string sCreatedBy)
        {
            // A null nShelfID is stored as a NULL SHELF_ID, and the CAST gives that null parameter
            // an integer type.
            oDB.nExecute("INSERT INTO WAM_SHELF_CAPACITY (CAB_ID, SHELF_ID, BOX_TYPE, BOXES_ALLOWED, CREATION_DATE, CREATED_BY) " +
                "VALUES (:CAB_ID, CAST(:SHELF_ID AS INTEGER), :BOX_TYPE, :BOXES_ALLOWED, :CREATION_DATE, :CREATED_BY)",
                "CAB_ID", nCabID, "SHELF_ID", nShelfID, "BOX_TYPE", nBoxType, "BOXES_ALLOWED", nBoxesAllowed,
                "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy);
        }

        public void vWAMShelfCapacityDelete(int nID)
        {
            oDB.nExecute("DELETE FROM WAM_SHELF_CAPACITY WHERE ID = :ID", "ID", nID);
        }

        public DataTable dtWAMShelfCapacityGet(int nID)
        {
            return oDB.dtFill("SELECT * FROM WAM_SHELF_CAPACITY WHERE ID = :ID", "ID", nID);
        }

        #endregion

        #region Shelves

        public void vWAMCABShelvesInsert(int nCabID, string sCode, DateTime dtCreationDate, string sCreatedBy)
        {
            oDB.nExecute("INSERT INTO WAM_CAB_SHELVES (CAB_ID, CODE, CREATION_DATE, CREATED_BY) VALUES (:CAB_ID, :CODE, :CREATION_DATE, :CREATED_BY)",
                "CAB_ID", nCabID, "CODE", sCode, "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy);
        }

        public void vWAMCABShelvesUpdate(int nID, int nCabID, string sCode, DateTime dtCreationDate, string sCreatedBy)
        {
            // As in vWarehousesUpdate, CREATION_DATE and CREATED_BY are overwritten with whatever
            // the caller passes.
            oDB.nExecute("UPDATE WAM_CAB_SHELVES SET CAB_ID = :CAB_ID, CODE = :CODE, CREATION_DATE = :CREATION_DATE, " +
                "CREATED_BY = :CREATED_BY WHERE ID = :ID",
                "ID", nID, "CAB_ID", nCabID, "CODE", sCode, "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy);
        }

        public void vWAMCABShelvesDelete(int nID)
        {
            oDB.nExecute("DELETE FROM WAM_CAB_SHELVES WHERE ID = :ID", "ID", nID);
        }

        public void vWAMCABShelvesDeleteByCabenitID(int nCabID)
        {
            // Capacity rows whose SHELF_ID points at these shelves are not touched by this
            // statement. dtCABShelvesCapacity's LEFT JOIN would then list them with a null
            // SHELF_CODE, the same as whole-cabinet capacities.
            oDB.nExecute("DELETE FROM WAM_CAB_SHELVES WHERE CAB_ID = :CAB_ID", "CAB_ID", nCabID);
        }

        public DataTable dtWAMCABShelvesGet(int nID)
        {
            return oDB.dtFill("SELECT * FROM WAM_CAB_SHELVES WHERE ID = :ID", "ID", nID);
        }

        public DataTable dtWAMCABShelvesGetByCAbinetID(int nCabinetID)
        {
            return oDB.dtFill("SELECT * FROM WAM_CAB_SHELVES WHERE CAB_ID = :CAB_ID ORDER BY ID", "CAB_ID", nCabinetID);
        }

        // the capacities of a cabinet, with the code of their shelf (none for the whole cabinet)
        public DataTable dtCABShelvesCapacity(int nCabinetID)
        {
            // SHELF_CODE is also null when SHELF_ID names a shelf that no longer exists. Check
            // SHELF_ID itself to tell that case from a whole-cabinet capacity.
            return oDB.dtFill("SELECT C.*, S.CODE AS SHELF_CODE FROM WAM_SHELF_CAPACITY C LEFT JOIN WAM_CAB_SHELVES S ON S.ID = C.SHELF_ID " +
                "WHERE C.CAB_ID = :CAB_ID ORDER BY C.ID", "CAB_ID", nCabinetID);
        }

        public DataTable dtWAMCABShelvesGetALL()
        {
            return oDB.dtFill("SELECT * FROM WAM_CAB_SHELVES ORDER BY ID");
        }

        #endregion
    }
}
