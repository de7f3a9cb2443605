using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.BLL.WFL_OBJECTS;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class WFLObjectsTests
    {
        private static WFL_OBJECTS oObject(string sName)
        {
            WFL_OBJECTS o = new WFL_OBJECTS(DateTime.Now, null, DateTime.Now, "i9user", sName, 0) { SCHEMA_USER = "public" };
            Assert.True(o.Insert() > 0);
            return o;
        }

        [Fact]
        public void Objects_are_inserted_updated_validated_loaded_and_deleted()
        {
            WFL_OBJECTS o = oObject("I9_EMPLOYEES");
            o.OBJECT_NAME = "I9_STAFF";
            o.MODIFIED_BY = "i9admin";
            o.Update();
            o.IS_VALID = 1;
            o.SQL_QUERY = "SELECT 1";
            o.UpdateValid();
            WFL_OBJECTS l = new WFL_OBJECTS(o.ID);
            Assert.Equal(new[] { "I9_STAFF", "i9admin", "i9user" }, new[] { l.OBJECT_NAME, l.MODIFIED_BY, l.CREATED_BY });
            DataRow dr = l.LoadbyName("I9_STAFF").Rows[0];
            Assert.Equal(new object[] { 1, "SELECT 1" }, new[] { dr["IS_VALID"], dr["SQL_QUERY"] });
            Assert.Contains(l.LoadAll().AsEnumerable(), r => (int)r["ID"] == o.ID);
            Assert.Contains(l.GetAllDatabaseUsers().AsEnumerable(), r => (string)r["USERNAME"] == "public");
            Assert.Equal("", o.Delete());
            Assert.Empty(l.LoadbyName("I9_STAFF").Rows.Cast<DataRow>());
        }

        [Fact]
        public void Tables_columns_and_relations_are_kept_reset_and_deleted_with_their_object()
        {
            WFL_OBJECTS o = oObject("I9_ORDERS");
            WFL_OBJECT_TABLES t = new WFL_OBJECT_TABLES(o.ID, "O", "ORDERS", 0) { FILL_OBJECT = 1 };
            Assert.True(t.Insert() > 0);
            t.TABLE_NAME = "I9_ORDERS_T";
            t.Update();
            WFL_OBJECT_COLUMNS c = new WFL_OBJECT_COLUMNS(t.ID, o.ID, "NO", "ORDER_NO", 0, 1) { Created_By = 1 };
            c.Insert();
            c.COLUMN_ALIAS = "NUM";
            c.Update();
            WFL_OBJECT_RELATIONS rel = new WFL_OBJECT_RELATIONS(o.ID, "O.ID = L.ID", 0) { RELATION_CODE = "R1" };
            rel.Insert();
            rel.RELATION = "O.ID = L.ORDER_ID";
            rel.Update();
            Assert.Equal(new[] { "I9_ORDERS_T", "O.ID = L.ORDER_ID" }, new[] { new WFL_OBJECT_TABLES(t.ID).TABLE_NAME, new WFL_OBJECT_RELATIONS(rel.ID).RELATION });
            Func<DataTable, object[]> ids = dt => dt.AsEnumerable().Select(r => r["ID"]).ToArray();
            Assert.Equal(new object[] { t.ID, DBNull.Value }, ids(t.LoadAll(o.ID, true)));
            Assert.Equal(new object[] { c.ID, DBNull.Value }, ids(new WFL_OBJECT_COLUMNS { WFL_OBJ_ID = o.ID }.LoadAll()));
            Assert.Equal(new object[] { rel.ID, -1 }, ids(rel.LoadAll(true)));
            Assert.Contains(t.ID, ids(t.LoadAll()));

            t.ResetFillObject();
            c.ResetIsPrimary();
            c.ResetCreatedByFLag();
            WFL_OBJECT_COLUMNS l = new WFL_OBJECT_COLUMNS(c.ID);
            Assert.Equal(new object[] { "NUM", 0, 0, 0 }, new object[] { l.COLUMN_ALIAS, l.IS_PRIMARY, l.Created_By, t.LoadAll(o.ID, false).Rows[0]["FILL_OBJECT"] });

            Assert.Equal("", rel.Delete());
            Assert.NotEqual("", o.Delete());
            Assert.Equal("", o.DeleteAllEntries());
            Assert.Empty(ids(t.LoadAll(o.ID, false)).Concat(ids(o.LoadbyName("I9_ORDERS"))));
            Assert.Equal(new object[] { DBNull.Value }, ids(c.LoadAll()));
        }

        [Fact]
        public void A_query_builder_script_is_run_and_a_query_fills_the_table()
        {
            new WFL_OBJECTS().RunQueryBuilder("CREATE TABLE I9_QB (CODE VARCHAR(10), QTY INTEGER); INSERT INTO I9_QB VALUES ('A', 2), ('B', 5); " +
                "CREATE VIEW I9_QB_VIEW AS SELECT CODE, QTY * 10 AS TOTAL FROM I9_QB WHERE QTY > 2");
            DataTable dt = new DataTable();
            WorkflowObjectHelper.GetQueryResults(dt, "SELECT * FROM I9_QB_VIEW");
            Assert.Equal(new object[] { "B", 50 }, dt.Rows.Cast<DataRow>().Single().ItemArray);
        }
    }
}
