/*
 * Reads and writes rows of WFL_OBJECT_RELATIONS through a DBHelper, one SQL statement per call,
 * keyed by the row ID or by WFL_OBJ_ID, with no state kept between calls besides the helper.
 */
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.WFLObjects
{
    public class WFL_OBJECT_RELATIONS
    {
        private readonly DBHelper oDB = new DBHelper();

        public int Insert(int nWFL_OBJ_ID, string sRelation, string sRelationCode, int nID)
        {
            // The new row's ID is generated by the database and comes back as the scalar result of
            // RETURNING ID.
            return Convert.ToInt32(oDB.oScalar("INSERT INTO WFL_OBJECT_RELATIONS (WFL_OBJ_ID, RELATION, RELATION_CODE) " +
                "VALUES (:WFL_OBJ_ID, :RELATION, :RELATION_CODE) RETURNING ID",
                "WFL_OBJ_ID", nWFL_OBJ_ID, "RELATION", sRelation, "RELATION_CODE", sRelationCode));
        }

        public void Update(int nWFL_OBJ_ID, string sRelation, string sRelationCode, int nID)
        {
            oDB.nExecute("UPDATE WFL_OBJECT_RELATIONS SET WFL_OBJ_ID = :WFL_OBJ_ID, RELATION = :RELATION, RELATION_CODE = :RELATION_CODE WHERE ID = :ID",
                "WFL_OBJ_ID", nWFL_OBJ_ID, "RELATION", sRelation, "RELATION_CODE", sRelationCode, "ID", nID);
        }

        public string Delete(int nID)
        {
            // An empty string means at least one row was removed; zero rows affected gives "Not
            // found".
            return oDB.nExecute("DELETE FROM WFL_OBJECT_RELATIONS WHERE ID = :ID", "ID", nID) > 0 ? "" : "Not found";
        }

        public void Load(ref int nWFL_OBJ_ID, ref string sRelation, ref string sRelationCode, ref int nID)
        {
            // With no matching row the ref arguments keep the values passed in; a DBNull in
            // RELATION or RELATION_CODE becomes null through as string, while a DBNull WFL_OBJ_ID
            // makes Convert.ToInt32 throw.
            foreach (DataRow dr in oDB.dtFill("SELECT * FROM WFL_OBJECT_RELATIONS WHERE ID = :ID", "ID", nID).Rows)
            {
                nWFL_OBJ_ID = Convert.ToInt32(dr["WFL_OBJ_ID"]);
                sRelation = dr["RELATION"] as string;
                sRelationCode = dr["RELATION_CODE"] as string;
            }
        }

        public DataTable LoadAll(int nWFL_OBJ_ID)
        {
            return oDB.dtFill("SELECT * FROM WFL_OBJECT_RELATIONS WHERE WFL_OBJ_ID = :WFL_OBJ_ID ORDER BY ID", "WFL_OBJ_ID", nWFL_OBJ_ID);
        }
    }
}
