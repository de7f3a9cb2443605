/*
 * Drives the BLL warehouse API end to end in one run. It inserts two warehouses and takes the
 * first row of the warehouse listing as the parent of a new cabinet. It then adds two shelves to
 * that cabinet and gives the first listed shelf a capacity. Finally it prints each level back.
 * Each step depends on an ID read by the step before it.
 */
using System;
using System.Data;

// Calls the BLL as a web page would: registers two warehouses, a cabinet with shelves
// and a shelf capacity, then prints them back.
class Program
{
    static void Main()
    {
        BLL.WMS.WareHouse oWareHouse = new BLL.WMS.WareHouse();
        oWareHouse.vWarehousesInsert("WH-1", "Riyadh Archive", 1, "King Fahd Road", 3, 1, 1200, DateTime.Now, "admin");
        oWareHouse.vWarehousesInsert("WH-2", "Jeddah Archive", 2, "Corniche Road", 2, 1, 800, DateTime.Now, "admin");
        DataTable dtWarehouses = oWareHouse.dtWarehousesGetALL();
        // Row 0 is whichever warehouse the listing returns first, and the cabinet below is
        // attached to that warehouse.
        int nWHS = Convert.ToInt32(dtWarehouses.Rows[0]["ID"]);

        // The returned value serves as the cabinet's ID for the shelves and the capacity that
        // follow.
        int nCab = oWareHouse.nCabinetsInsert(0, "CAB-1", nWHS, 5, 4, 1, DateTime.Now, "admin");
        oWareHouse.vCABShelvesInsert(nCab, "SH-1", DateTime.Now, "admin");
        oWareHouse.vCABShelvesInsert(nCab, "SH-2", DateTime.Now, "admin");
        // The shelf's ID comes from re-reading the cabinet's shelves, and the first row is taken.
        int nShelf = Convert.ToInt32(oWareHouse.dtWAMCABShelvesGetByCAbinetID(nCab).Rows[0]["ID"]);
        oWareHouse.vShelfCapacityInsert(nCab, nShelf, 1, 20, DateTime.Now, "admin");

        foreach (DataRow dr in dtWarehouses.Rows)
            Console.WriteLine("Warehouse {0}: {1}, {2}", dr["CODE"], dr["NAME"], dr["ADDRESS"]);
        foreach (DataRow dr in oWareHouse.dtCabinetsGetByWHS(nWHS).Rows)
            Console.WriteLine("Cabinet {0}: {1} rows x {2} columns", dr["CODE"], dr["NO_OF_ROWS"], dr["NO_OF_COLUMNS"]);
        foreach (DataRow dr in oWareHouse.dtWAMCABShelvesGetByCAbinetID(nCab).Rows)
            Console.WriteLine("Shelf {0}", dr["CODE"]);
        // Capacity rows are read by cabinet and carry the shelf's code as well as its box count
        // and type.
        foreach (DataRow dr in oWareHouse.dtCABShelvesCapacity(nCab).Rows)
            Console.WriteLine("Capacity of shelf {0}: {1} boxes of type {2}", dr["SHELF_CODE"], dr["BOXES_ALLOWED"], dr["BOX_TYPE"]);
    }
}
