/*
 * Maintains WFL_OBJECT_COLUMNS rows, each tying a column name and alias to an object and one of
 * its tables, with IS_PRIMARY and CREATED_BY kept as integers. The two Reset methods set one of
 * those fields to 0 on every column of an object at once.
 */
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.WFLObjects
{
    public class WFL_OBJECT_COLUMNS
    {
        private readonly DBHelper oDB = new DBHelper();

        public int Insert(int nWFL_TBL_ID, int nWFL_OBJ_ID, string sColumnAlias, string sColumnName, int nID, int nIsPrimary, int nCreatedBy)
        {
            // The ID comes from RETURNING, so the caller learns the new row's key from the return
            // value.
            return Convert.ToInt32(oDB.oScalar("INSERT INTO WFL_OBJECT_COLUMNS (WFL_TBL_ID, WFL_OBJ_ID, COLUMN_ALIAS, COLUMN_NAME, IS_PRIMARY, CREATED_BY) " +
                "VALUES (:WFL_TBL_ID, :WFL_OBJ_ID, :COLUMN_ALIAS, :COLUMN_NAME, :IS_PRIMARY, :CREATED_BY) RETURNING ID", "WFL_TBL_ID", nWFL_TBL_ID,
                "WFL_OBJ_ID", nWFL_OBJ_ID, "COLUMN_ALIAS", sColumnAlias, "COLUMN_NAME", sColumnName, "IS_PRIMARY", nIsPrimary, "CREATED_BY", nCreatedBy));
        }

        public void Update(int nWFL_TBL_ID, int nWFL_OBJ_ID, string sColumnAlias, string sColumnName, int nID, int nIsPrimary, int nCreatedBy)
        {
            // Overwrites every field of the row with that ID, CREATED_BY included.
            oDB.nExecute("UPDATE WFL_OBJECT_COLUMNS SET WFL_TBL_ID = :WFL_TBL_ID, WFL_OBJ_ID = :WFL_OBJ_ID, COLUMN_ALIAS = :COLUMN_ALIAS, " +
                "COLUMN_NAME = :COLUMN_NAME, IS_PRIMARY = :IS_PRIMARY, CREATED_BY = :CREATED_BY WHERE ID = :ID", "WFL_TBL_ID", nWFL_TBL_ID,
                "WFL_OBJ_ID", nWFL_OBJ_ID, "COLUMN_ALIAS", sColumnAlias, "COLUMN_NAME", sColumnName, "IS_PRIMARY", nIsPrimary,
                "CREATED_BY", nCreatedBy, "ID", nID);
        }

        public string Delete(int nID)
        {
            // Returns "Not found" when no row had that ID, and an empty string otherwise.
            return oDB.nExecute("DELETE FROM WFL_OBJECT_COLUMNS WHERE ID = :ID", "ID", nID) > 0 ? "" : "Not found";
        }

        public void Load(ref int nWFL_TBL_ID, ref int nWFL_OBJ_ID, ref string sColumnAlias, ref string sColumnName, ref int nID,
            ref int nIsPrimary, ref int nCreatedBy)
        {
            // nID is only read, and each other ref is overwritten from the matching row. A missing
            // row leaves them as passed in. A NULL integer column makes Convert.ToInt32 throw,
            // while a NULL text column becomes null.
            foreach (DataRow dr in oDB.dtFill("SELECT * FROM WFL_OBJECT_COLUMNS WHERE ID = :ID", "ID", nID).Rows)
            {
                nWFL_TBL_ID = Convert.ToInt32(dr["WFL_TBL_ID"]);
                nWFL_OBJ_ID = Convert.ToInt32(dr["WFL_OBJ_ID"]);
                sColumnAlias = dr["COLUMN_ALIAS"] as string;
                sColumnName = dr["COLUMN_NAME"] as string;
                nIsPrimary = Convert.ToInt32(dr["IS_PRIMARY"]);
                nCreatedBy = Convert.ToInt32(dr["CREATED_BY"]);
            }
        }

        // the columns of one table of the object; table 0: of all its tables
        public DataTable LoadAll(int nWFL_TBL_ID, int nWFL_OBJ_ID)
        {
            // For object 3 with table 0 it returns every column of object 3; with table 5 it
            // returns only those of table 5.
            return oDB.dtFill("SELECT * FROM WFL_OBJECT_COLUMNS WHERE WFL_OBJ_ID = :WFL_OBJ_ID AND (:WFL_TBL_ID = 0 OR WFL_TBL_ID = :WFL_TBL_ID) ORDER BY ID",
                "WFL_TBL_ID", nWFL_TBL_ID, "WFL_OBJ_ID", nWFL_OBJ_ID);
        }

        public void ResetIsPrimary(int nWFL_OBJ_ID)
        {
            oDB.nExecute("UPDATE WFL_OBJECT_COLUMNS SET IS_PRIMARY = 0 WHERE WFL_OBJ_ID = :WFL_OBJ_ID", "WFL_OBJ_ID", nWFL_OBJ_ID);
        }

        public void ResetCreatedByFLag(int nWFL_OBJ_ID)
        {
            oDB.nExecute("UPDATE WFL_OBJECT_COLUMNS SET CREATED_BY = 0 WHERE WFL_OBJ_ID = :WFL_OBJ_ID", "WFL_OBJ_ID", nWFL_OBJ_ID);
        }
    }
}
