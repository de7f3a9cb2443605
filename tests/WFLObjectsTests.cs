/*
 * Tests the workflow object metadata classes: objects and their tables, columns and relations are
 * created, changed, reloaded by ID and removed. oObject inserts an object and asserts a positive
 * return, giving each test a fresh parent row. The second test shows the required delete order:
 * with child rows present a plain Delete returns a message, and DeleteAllEntries removes the
 * object with its dependants. The last test runs raw SQL through the query-builder entry point and
 * reads a result back through WorkflowObjectHelper.
 */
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
            WFL_OBJECTS o = new WFL_OBJECTS(DateTime.Now, null, DateTime.Now, "objuser", sName, 0);
            Assert.True(o.Insert() > 0);
            return o;
        }

        [Fact]
        public void Objects_are_inserted_updated_validated_loaded_and_deleted()
        {
            WFL_OBJECTS o = oObject("OBJ_E");
            o.OBJECT_NAME = "OBJ_S";
            o.SCHEMA_USER = "public";
            o.Update();
            o.IS_VALID = 1;
            o.SQL_QUERY = "SELECT 1";
            o.UpdateValid();
            WFL_OBJECTS l = new WFL_OBJECTS(o.ID); // loaded by ID, it keeps on update what it was not given
            l.Update();
            Assert.Equal("OBJ_S", l.OBJECT_NAME);
            DataRow dr = o.LoadbyName("OBJ_S").Rows[0];
            // Values set by Update and by UpdateValid both survive, so each update leaves the
            // other's columns alone.
            Assert.Equal(new object[] { 1, "SELECT 1", "public" }, new[] { dr["IS_VALID"], dr["SQL_QUERY"], dr["SCHEMA_USER"] });
            Assert.Contains(o.LoadAll().AsEnumerable(), r => (int)r["ID"] == o.ID);
            Assert.Contains(o.GetAllDatabaseUsers().AsEnumerable(), r => (string)r["USERNAME"] == "public");
            Assert.Equal("", o.Delete());
            Assert.Equal(0, o.LoadbyName("OBJ_S").Rows.Count);
        }

        [Fact]
        public void Tables_columns_and_relations_are_kept_reset_and_deleted_with_their_object()
        {
            WFL_OBJECTS o = oObject("OBJ_O");
            WFL_OBJECT_TABLES t = new WFL_OBJECT_TABLES(o.ID, "O", "T", 0) { FILL_OBJECT = 1, IS_LOOK_UP = 1 };
            t.Insert();
            t.TABLE_NAME = "OBJ_T";
            t.Update();
            WFL_OBJECT_COLUMNS c = new WFL_OBJECT_COLUMNS(t.ID, o.ID, "NO", "N", 0, 1) { Created_By = 1 };
            c.Insert();
            c.COLUMN_ALIAS = "NUM";
            c.Update();
            WFL_OBJECT_RELATIONS rel = new WFL_OBJECT_RELATIONS(o.ID, "R1", 0) { RELATION_CODE = "C" };
            rel.Insert();
            rel.RELATION = "R2";
            rel.Update();
            new WFL_OBJECT_TABLES(t.ID).Update(); // loaded by ID, they keep on update what they were not given
            new WFL_OBJECT_RELATIONS(rel.ID).Update();
            Func<DataTable, object[]> ids = dt => dt.AsEnumerable().Select(r => r["ID"]).ToArray();
            // Each list carries one extra entry after the real row: a null ID after the table and
            // after the column, and -1 after the relation.
            Assert.Equal(new object[] { t.ID, DBNull.Value, c.ID, DBNull.Value, rel.ID, -1 },
                ids(t.LoadAll(o.ID, true)).Concat(ids(c.LoadAll())).Concat(ids(rel.LoadAll(true))));
            Assert.Contains(t.ID, ids(t.LoadAll()));
            // These resets bring FILL_OBJECT, IS_PRIMARY and Created_By to 0 while IS_LOOK_UP
            // keeps 1, as the next assertion expects.
            t.ResetFillObject();
            c.ResetIsPrimary();
            c.ResetCreatedByFLag();
            WFL_OBJECT_COLUMNS l = new WFL_OBJECT_COLUMNS(c.ID);
            DataRow drT = t.LoadAll(o.ID, false).Rows[0];
            Assert.Equal(new object[] { "OBJ_T", "R2", "NUM", 0, 0, 0, 1, "C" }, new object[] { new WFL_OBJECT_TABLES(t.ID).TABLE_NAME,
                new WFL_OBJECT_RELATIONS(rel.ID).RELATION, l.COLUMN_ALIAS, l.IS_PRIMARY, l.Created_By, drT["FILL_OBJECT"], drT["IS_LOOK_UP"], rel.LoadAll(false).Rows[0]["RELATION_CODE"] });
            Assert.Equal("", rel.Delete());
            // Tables and columns still reference the object, so Delete reports a message instead
            // of throwing.
            Assert.NotEqual("", o.Delete());
            Assert.Equal("", o.DeleteAllEntries());
            Assert.Equal(0, o.LoadbyName("OBJ_O").Rows.Count);
        }

        [Fact]
        public void A_query_builder_script_is_run_and_a_query_fills_the_table()
        {
            // A two-statement batch; only the value 5 passes N > 2, giving the single result 50.
            new WFL_OBJECTS().RunQueryBuilder("CREATE TABLE OBJ_QB (N INTEGER); INSERT INTO OBJ_QB VALUES (2), (5)");
            DataTable dt = new DataTable();
            WorkflowObjectHelper.GetQueryResults(dt, "SELECT N * 10 FROM OBJ_QB WHERE N > 2");
            Assert.Equal(50, dt.Rows.Cast<DataRow>().Single()[0]);
        }
    }
}
