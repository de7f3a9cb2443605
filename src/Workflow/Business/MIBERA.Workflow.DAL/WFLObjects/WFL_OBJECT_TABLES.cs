/*
 * Keeps rows of WFL_OBJECT_TABLES, each tying a table name and alias to a workflow object with two
 * integer flags, FILL_OBJECT and IS_LOOK_UP, through a DBHelper that runs one SQL statement per
 * call. Single rows are keyed by ID, while listing and the flag reset work on all rows of one
 * WFL_OBJ_ID.
 */
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.WFLObjects
{
    public class WFL_OBJECT_TABLES
    {
        private readonly DBHelper oDB = new DBHelper();

        public int Insert(int nWFL_OBJ_ID, string sTableAlias, string sTableName, int nFillObject, int nIsLookUp, int nID)
        {
            // Returns the database-generated ID read back through RETURNING ID.
            return Convert.ToInt32(oDB.oScalar("INSERT INTO WFL_OBJECT_TABLES (WFL_OBJ_ID, TABLE_ALIAS, TABLE_NAME, FILL_OBJECT, IS_LOOK_UP) " +
                "VALUES (:WFL_OBJ_ID, :TABLE_ALIAS, :TABLE_NAME, :FILL_OBJECT, :IS_LOOK_UP) RETURNING ID", "WFL_OBJ_ID", nWFL_OBJ_ID,
                "TABLE_ALIAS", sTableAlias, "TABLE_NAME", sTableName, "FILL_OBJECT", nFillObject, "IS_LOOK_UP", nIsLookUp));
        }

        public void Update(int nWFL_OBJ_ID, string sTableAlias, string sTableName, int nFillObject, int nIsLookUp, int nID)
        {
            oDB.nExecute("UPDATE WFL_OBJECT_TABLES SET WFL_OBJ_ID = :WFL_OBJ_ID, TABLE_ALIAS = :TABLE_ALIAS, TABLE_NAME = :TABLE_NAME, " +
                "FILL_OBJECT = :FILL_OBJECT, IS_LOOK_UP = :IS_LOOK_UP WHERE ID = :ID", "WFL_OBJ_ID", nWFL_OBJ_ID, "TABLE_ALIAS", sTableAlias,
                "TABLE_NAME", sTableName, "FILL_OBJECT", nFillObject, "IS_LOOK_UP", nIsLookUp, "ID", nID);
        }

        public string Delete(int nID)
        {
            // An empty string means at least one row was deleted; zero rows affected gives "Not
            // found".
            return oDB.nExecute("DELETE FROM WFL_OBJECT_TABLES WHERE ID = :ID", "ID", nID) > 0 ? "" : "Not found";
        }

        public void Load(ref int nWFL_OBJ_ID, ref string sTableAlias, ref string sTableName, ref int nFillObject, ref int nIsLookUp, ref int nID)
        {
            // With no row the ref arguments are left as passed; FILL_OBJECT and IS_LOOK_UP go
            // through Convert.ToInt32, so a DBNull in either throws instead of reading as 0.
            foreach (DataRow dr in oDB.dtFill("SELECT * FROM WFL_OBJECT_TABLES WHERE ID = :ID", "ID", nID).Rows)
            {
                nWFL_OBJ_ID = Convert.ToInt32(dr["WFL_OBJ_ID"]);
                sTableAlias = dr["TABLE_ALIAS"] as string;
                sTableName = dr["TABLE_NAME"] as string;
                nFillObject = Convert.ToInt32(dr["FILL_OBJECT"]);
                nIsLookUp = Convert.ToInt32(dr["IS_LOOK_UP"]);
            }
        }

        // every object's tables without an object
        public DataTable LoadAll(int? nWFL_OBJ_ID)
        {
            // With null the first test is true for every row; with a value that test is false and
            // only WFL_OBJ_ID equality decides. The one named bind variable serves both places.
            return oDB.dtFill("SELECT * FROM WFL_OBJECT_TABLES WHERE CAST(:WFL_OBJ_ID AS INTEGER) IS NULL OR WFL_OBJ_ID = :WFL_OBJ_ID ORDER BY ID",
                "WFL_OBJ_ID", nWFL_OBJ_ID);
        }

        public void ResetFillObject(int nWFL_OBJ_ID)
        {
            // Clears FILL_OBJECT on every table row of the object, leaving IS_LOOK_UP and the
            // other columns as they are.
            oDB.nExecute("UPDATE WFL_OBJECT_TABLES SET FILL_OBJECT = 0 WHERE WFL_OBJ_ID = :WFL_OBJ_ID", "WFL_OBJ_ID", nWFL_OBJ_ID);
        }
    }
}
