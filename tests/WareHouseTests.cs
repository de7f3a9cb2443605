/*
 * Tests the warehouse business object down its hierarchy: warehouses hold cabinets, cabinets hold
 * shelves, and capacity rows belong to a cabinet with or without a shelf. nWarehouse inserts a
 * warehouse and finds it again by unique name in the full list, and nCabinet adds a warehouse and
 * a cabinet in one call. ids projects any result table onto its ID column so lookups compare as
 * integer arrays.
 */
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

        /// <summary>
        /// Convert.ToInt32 accepts whichever numeric type the provider returns for ID.
        /// </summary>
        private static int[] ids(DataTable dt) => dt.AsEnumerable().Select(r => Convert.ToInt32(r["ID"])).ToArray();

        private int nWarehouse(string sName, int nCity, string sAddress, int nSections)
        {
            oWareHouse.vWarehousesInsert("WH-" + sName, sName, nCity, sAddress, nSections, 1, 500, DateTime.Now, "admin");
            return oWareHouse.dtWarehousesGetALL().AsEnumerable().Where(r => (string)r["NAME"] == sName).Select(r => Convert.ToInt32(r["ID"])).Single();
        }

        /// <summary>
        /// Each cabinet gets its own warehouse named after the cabinet code, so the name lookup
        /// stays unique as long as codes differ.
        /// </summary>
        private int nCabinet(string sCode) => oWareHouse.nCabinetsInsert(0, sCode, nWarehouse(sCode, 40, "Side Street", 1), 2, 2, 1, DateTime.Now, "admin");

        [Fact]
        public void Warehouses_are_inserted_updated_and_deleted()
        {
            int nID = nWarehouse("Central", 10, "King Road 1", 4);
            oWareHouse.vWarehousesUpdate(nID, "WH-C", "Central Store", 11, "King Road 2", 5, 2, 600, DateTime.Now, "admin");
            Assert.Equal(new object[] { "Central Store", 11 }, new[] { oWareHouse.dtWarehousesGet(nID).Rows[0]["NAME"], oWareHouse.dtWarehousesGet(nID).Rows[0]["CITY_CODE"] });
            oWareHouse.vWarehousesDelete(nID);
            Assert.Empty(ids(oWareHouse.dtWarehousesGet(nID)));
        }

        [Fact]
        public void Search_matches_each_filter_and_treats_null_or_empty_as_all()
        {
            int nNorth = nWarehouse("North Depot", 20, "Harbour Street", 3), nSouth = nWarehouse("South Depot", 21, "Airport Road", 3);
            // Text filters match fragments of name or address, a null or empty filter is ignored,
            // and given filters combine; 'Depot' with city 20 and sections 9 finds nothing
            // although each depot meets some of them.
            Assert.Equal(new[] { nNorth }, ids(oWareHouse.dtWarehousesSearch("North", null, null, null)));
            Assert.Equal(new[] { nSouth }, ids(oWareHouse.dtWarehousesSearch("", 21, "", null)));
            Assert.Equal(new[] { nNorth }, ids(oWareHouse.dtWarehousesSearch(null, null, "Harbour", 3)));
            // Subset, since warehouses from other tests in the shared database also match an empty
            // filter.
            Assert.Subset(ids(oWareHouse.dtWarehousesSearch("", null, null, null)).ToHashSet(), new[] { nNorth, nSouth }.ToHashSet());
            Assert.Empty(ids(oWareHouse.dtWarehousesSearch("Depot", 20, null, 9)));
        }

        [Fact]
        public void Cabinets_of_a_warehouse_are_inserted_updated_by_code_and_deleted()
        {
            int nWHS = nWarehouse("Cabinet House", 30, "Main Street", 2);
            int nCab = oWareHouse.nCabinetsInsert(0, "CAB-A", nWHS, 4, 6, 1, DateTime.Now, "admin");
            // The cabinet is located by code together with warehouse ID; the new row count 5 is
            // then read back by ID.
            oWareHouse.vCabinetsUpdate("CAB-A", nWHS, 5, 7, 2);
            Assert.Equal(5, oWareHouse.dtCabinetsGet(nCab).Rows[0]["NO_OF_ROWS"]);
            Assert.Equal(new[] { nCab }, ids(oWareHouse.dtCabinetsGetByWHS(nWHS)));
            Assert.Contains(nCab, ids(oWareHouse.dtWHSCabinetsGetALL()));
            oWareHouse.vCabinetsDelete(nCab);
            Assert.Empty(ids(oWareHouse.dtCabinetsGetByWHS(nWHS)));
        }

        [Fact]
        public void Shelves_and_their_capacity_with_or_without_a_shelf()
        {
            int nCab = nCabinet("CAB-S");
            oWareHouse.vCABShelvesInsert(nCab, "S1", DateTime.Now, "admin");
            oWareHouse.vCABShelvesInsert(nCab, "S2", DateTime.Now, "admin");
            int[] nShelves = ids(oWareHouse.dtWAMCABShelvesGetByCAbinetID(nCab));
            oWareHouse.vCABShelvesUpdate(nShelves[0], nCab, "S1-B", DateTime.Now, "admin");
            Assert.Equal("S1-B", oWareHouse.dtCABShelvesGet(nShelves[0]).Rows[0]["CODE"]);
            Assert.Subset(ids(oWareHouse.dtCABShelvesGetAll()).ToHashSet(), nShelves.ToHashSet());

            oWareHouse.vShelfCapacityInsert(nCab, nShelves[0], 1, 10, DateTime.Now, "admin");
            // A null shelf ID gives a capacity row for the whole cabinet; the listing below
            // expects the shelf row first, carrying the renamed code, and the shelf-less row
            // second with SHELF_ID null.
            oWareHouse.vShelfCapacityInsert(nCab, null, 2, 30, DateTime.Now, "admin");
            DataTable dt = oWareHouse.dtCABShelvesCapacity(nCab);
            Assert.Equal(new object[] { "S1-B", DBNull.Value }, new[] { dt.Rows[0]["SHELF_CODE"], dt.Rows[1]["SHELF_ID"] });
            int nCapacity = ids(dt)[0];
            oWareHouse.vShelfCapacityUpdate(nCapacity, nCab, nShelves[0], 3, 12, DateTime.Now, "admin");
            Assert.Equal(12, oWareHouse.dtShelfCapacityGet(nCapacity).Rows[0]["BOXES_ALLOWED"]);
            oWareHouse.vShelfCapacityDelete(nCapacity);
            Assert.Single(ids(oWareHouse.dtCABShelvesCapacity(nCab)));
            // Clears what remains for the cabinet, here the shelf-less capacity row.
            oWareHouse.vWAMShelfCapacityDeleteDetails(nCab);
            Assert.Empty(ids(oWareHouse.dtCABShelvesCapacity(nCab)));

            oWareHouse.vCABShelvesDelete(nShelves[0]);
            Assert.Single(ids(oWareHouse.dtWAMCABShelvesGetByCAbinetID(nCab)));
            // The second shelf is removed through the by-cabinet delete.
            oWareHouse.vWAMCABShelvesDeleteByCabenitID(nCab);
            Assert.Empty(ids(oWareHouse.dtWAMCABShelvesGetByCAbinetID(nCab)));
        }
    }
}
