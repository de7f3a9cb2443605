using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class WareHouseTests
    {
        private readonly BLL.WMS.WareHouse oWareHouse = new BLL.WMS.WareHouse();

        private int nWarehouse(string sName, int nCity, string sAddress, int nSections)
        {
            oWareHouse.vWarehousesInsert("WH-" + sName, sName, nCity, sAddress, nSections, 1, 500, DateTime.Now, "admin");
            return oWareHouse.dtWarehousesGetALL().AsEnumerable().Where(r => (string)r["NAME"] == sName)
                .Select(r => Convert.ToInt32(r["ID"])).Single();
        }

        [Fact]
        public void Warehouses_are_inserted_updated_and_deleted()
        {
            int nID = nWarehouse("Central", 10, "King Road 1", 4);
            oWareHouse.vWarehousesUpdate(nID, "WH-C", "Central Store", 11, "King Road 2", 5, 2, 600, DateTime.Now, "admin");
            DataRow dr = oWareHouse.dtWarehousesGet(nID).Rows[0];
            Assert.Equal("Central Store", dr["NAME"]);
            Assert.Equal(11, dr["CITY_CODE"]);
            oWareHouse.vWarehousesDelete(nID);
            Assert.Empty(oWareHouse.dtWarehousesGet(nID).Rows.Cast<DataRow>());
        }

        [Fact]
        public void Search_matches_each_filter_and_treats_null_or_empty_as_all()
        {
            int nNorth = nWarehouse("North Depot", 20, "Harbour Street", 3);
            int nSouth = nWarehouse("South Depot", 21, "Airport Road", 3);
            Func<DataTable, int[]> ids = dt => dt.AsEnumerable().Select(r => Convert.ToInt32(r["ID"])).ToArray();

            Assert.Equal(new[] { nNorth }, ids(oWareHouse.dtWarehousesSearch("North", null, null, null)));
            Assert.Equal(new[] { nSouth }, ids(oWareHouse.dtWarehousesSearch("", 21, "", null)));
            Assert.Equal(new[] { nNorth }, ids(oWareHouse.dtWarehousesSearch(null, null, "Harbour", 3)));
            Assert.Contains(nNorth, ids(oWareHouse.dtWarehousesSearch(null, null, null, null)));
            Assert.Contains(nSouth, ids(oWareHouse.dtWarehousesSearch("", null, "", null)));
            Assert.Empty(ids(oWareHouse.dtWarehousesSearch("Depot", 20, null, 9)));
        }

        [Fact]
        public void Cabinets_of_a_warehouse_are_inserted_updated_by_code_and_deleted()
        {
            int nWHS = nWarehouse("Cabinet House", 30, "Main Street", 2);
            int nCab = oWareHouse.nCabinetsInsert(0, "CAB-A", nWHS, 4, 6, 1, DateTime.Now, "admin");
            Assert.True(nCab > 0);
            oWareHouse.vCabinetsUpdate("CAB-A", nWHS, 5, 7, 2);
            DataRow dr = oWareHouse.dtCabinetsGet(nCab).Rows[0];
            Assert.Equal(5, dr["NO_OF_ROWS"]);
            Assert.Equal(2, dr["WHS_SECTION"]);
            Assert.Equal(nCab, Convert.ToInt32(oWareHouse.dtCabinetsGetByWHS(nWHS).Rows[0]["ID"]));
            Assert.Contains(oWareHouse.dtWHSCabinetsGetALL().AsEnumerable(), r => Convert.ToInt32(r["ID"]) == nCab);
            oWareHouse.vCabinetsDelete(nCab);
            Assert.Equal(0, oWareHouse.dtCabinetsGetByWHS(nWHS).Rows.Count);
        }

        [Fact]
        public void Shelves_of_a_cabinet_are_kept_and_deleted_by_cabinet()
        {
            int nCab = oWareHouse.nCabinetsInsert(0, "CAB-S", nWarehouse("Shelf House", 40, "Side Street", 1), 2, 2, 1, DateTime.Now, "admin");
            oWareHouse.vCABShelvesInsert(nCab, "S1", DateTime.Now, "admin");
            oWareHouse.vCABShelvesInsert(nCab, "S2", DateTime.Now, "admin");
            DataTable dt = oWareHouse.dtWAMCABShelvesGetByCAbinetID(nCab);
            int nS1 = Convert.ToInt32(dt.Rows[0]["ID"]);
            oWareHouse.vCABShelvesUpdate(nS1, nCab, "S1-B", DateTime.Now, "admin");
            Assert.Equal("S1-B", oWareHouse.dtCABShelvesGet(nS1).Rows[0]["CODE"]);
            Assert.True(oWareHouse.dtCABShelvesGetAll().Rows.Count >= 2);
            oWareHouse.vCABShelvesDelete(nS1);
            Assert.Equal(1, oWareHouse.dtWAMCABShelvesGetByCAbinetID(nCab).Rows.Count);
            oWareHouse.vWAMCABShelvesDeleteByCabenitID(nCab);
            Assert.Equal(0, oWareHouse.dtWAMCABShelvesGetByCAbinetID(nCab).Rows.Count);
        }

        [Fact]
        public void Shelf_capacity_holds_with_or_without_a_shelf()
        {
            int nCab = oWareHouse.nCabinetsInsert(0, "CAB-C", nWarehouse("Capacity House", 50, "Back Street", 1), 2, 2, 1, DateTime.Now, "admin");
            oWareHouse.vCABShelvesInsert(nCab, "C1", DateTime.Now, "admin");
            int nShelf = Convert.ToInt32(oWareHouse.dtWAMCABShelvesGetByCAbinetID(nCab).Rows[0]["ID"]);
            oWareHouse.vShelfCapacityInsert(nCab, nShelf, 1, 10, DateTime.Now, "admin");
            oWareHouse.vShelfCapacityInsert(nCab, null, 2, 30, DateTime.Now, "admin");

            DataTable dt = oWareHouse.dtCABShelvesCapacity(nCab);
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("C1", dt.Rows[0]["SHELF_CODE"]);
            Assert.Equal(DBNull.Value, dt.Rows[1]["SHELF_ID"]);

            int nCapacity = Convert.ToInt32(dt.Rows[0]["ID"]);
            oWareHouse.vShelfCapacityUpdate(nCapacity, nCab, nShelf, 3, 12, DateTime.Now, "admin");
            Assert.Equal(12, oWareHouse.dtShelfCapacityGet(nCapacity).Rows[0]["BOXES_ALLOWED"]);
            oWareHouse.vShelfCapacityDelete(nCapacity);
            Assert.Equal(1, oWareHouse.dtCABShelvesCapacity(nCab).Rows.Count);
            oWareHouse.vWAMShelfCapacityDeleteDetails(nCab);
            Assert.Equal(0, oWareHouse.dtCABShelvesCapacity(nCab).Rows.Count);
        }
    }
}
