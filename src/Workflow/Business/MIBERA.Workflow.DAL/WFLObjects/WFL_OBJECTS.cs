/*
 * Keeps rows of WFL_OBJECTS, each with an object name, a validity flag and a schema user, and runs
 * SQL text given by callers. Insert returns the new ID, Update and UpdateValid change an existing
 * row, and Load copies one row into ref arguments. Delete removes the object row alone and reports
 * a failure as a returned message, while DeleteAllEntries first removes its columns, relations and
 * tables. Schemas are listed from information_schema as the choices for the schema user.
 */
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.WFLObjects
{
    public class WFL_OBJECTS
    {
        private readonly DBHelper oDB = new DBHelper();

        public int Insert(DateTime dtModificationDate, string sModifiedBy, DateTime dtCreationDate, string sCreatedBy, string sObjectName,
            int nIsValid, string sSchemaUser, int nID)
        {
            // Creation and modification values come from the caller; the new row's ID is read back
            // through RETURNING.
            return Convert.ToInt32(oDB.oScalar("INSERT INTO WFL_OBJECTS (MODIFICATION_DATE, MODIFIED_BY, CREATION_DATE, CREATED_BY, OBJECT_NAME, IS_VALID, SCHEMA_USER) " +
                "VALUES (:MODIFICATION_DATE, :MODIFIED_BY, :CREATION_DATE, :CREATED_BY, :OBJECT_NAME, :IS_VALID, :SCHEMA_USER) RETURNING ID",
                "MODIFICATION_DATE", dtModificationDate, "MODIFIED_BY", sModifiedBy, "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy,
                "OBJECT_NAME", sObjectName, "IS_VALID", nIsValid, "SCHEMA_USER", sSchemaUser));
        }

        public void Update(DateTime dtModificationDate, string sModifiedBy, string sObjectName, int nIsValid, string sSchemaUser, int nID)
        {
            // The creation date and creator stay as they were.
            oDB.nExecute("UPDATE WFL_OBJECTS SET MODIFICATION_DATE = :MODIFICATION_DATE, MODIFIED_BY = :MODIFIED_BY, OBJECT_NAME = :OBJECT_NAME, " +
                "IS_VALID = :IS_VALID, SCHEMA_USER = :SCHEMA_USER WHERE ID = :ID", "MODIFICATION_DATE", dtModificationDate, "MODIFIED_BY", sModifiedBy,
                "OBJECT_NAME", sObjectName, "IS_VALID", nIsValid, "SCHEMA_USER", sSchemaUser, "ID", nID);
        }

        public void UpdateValid(DateTime dtModificationDate, string sModifiedBy, int nIsValid, string sSqlQuery, int nID)
        {
            // Also stores the SQL text along with the validity flag.
            oDB.nExecute("UPDATE WFL_OBJECTS SET MODIFICATION_DATE = :MODIFICATION_DATE, MODIFIED_BY = :MODIFIED_BY, IS_VALID = :IS_VALID, " +
                "SQL_QUERY = :SQL_QUERY WHERE ID = :ID", "MODIFICATION_DATE", dtModificationDate, "MODIFIED_BY", sModifiedBy,
                "IS_VALID", nIsValid, "SQL_QUERY", sSqlQuery, "ID", nID);
        }

        // an empty string when deleted, else why not (an object that still has tables, columns or relations)
        public string Delete(int nID)
        {
            // Any exception, whatever its cause, becomes its message instead of being thrown; an
            // ID with no row still returns an empty string.
            try
            {
                oDB.nExecute("DELETE FROM WFL_OBJECTS WHERE ID = :ID", "ID", nID);
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        // the object with its columns, relations and tables
        public string DeleteAllEntries(int nID)
        {
            // Child rows go first so the object row is deleted last; the result is empty when the
            // command reports any affected row and "Not found" otherwise.
            return oDB.nExecute("DELETE FROM WFL_OBJECT_COLUMNS WHERE WFL_OBJ_ID = :ID; DELETE FROM WFL_OBJECT_RELATIONS WHERE WFL_OBJ_ID = :ID; " +
                "DELETE FROM WFL_OBJECT_TABLES WHERE WFL_OBJ_ID = :ID; DELETE FROM WFL_OBJECTS WHERE ID = :ID", "ID", nID) > 0 ? "" : "Not found";
        }

        public void Load(ref DateTime dtModificationDate, ref string sModifiedBy, ref DateTime dtCreationDate, ref string sCreatedBy,
            ref string sObjectName, ref int nIsValid, ref string sSchemaUser, ref int nID)
        {
            // With no row the ref arguments keep the values they came with.
            foreach (DataRow dr in oDB.dtFill("SELECT * FROM WFL_OBJECTS WHERE ID = :ID", "ID", nID).Rows)
            {
                // A NULL date keeps the caller's value, while NULL strings become null.
                dtModificationDate = dr["MODIFICATION_DATE"] as DateTime? ?? dtModificationDate;
                sModifiedBy = dr["MODIFIED_BY"] as string;
                dtCreationDate = dr["CREATION_DATE"] as DateTime? ?? dtCreationDate;
                sCreatedBy = dr["CREATED_BY"] as string;
                sObjectName = dr["OBJECT_NAME"] as string;
                // Convert.ToInt32 throws on a NULL IS_VALID.
                nIsValid = Convert.ToInt32(dr["IS_VALID"]);
                sSchemaUser = dr["SCHEMA_USER"] as string;
            }
        }

        public DataTable LoadAll()
        {
            return oDB.dtFill("SELECT * FROM WFL_OBJECTS ORDER BY OBJECT_NAME");
        }

        public DataTable LoadbyName(string sObjectName)
        {
            return oDB.dtFill("SELECT * FROM WFL_OBJECTS WHERE OBJECT_NAME = :OBJECT_NAME", "OBJECT_NAME", sObjectName);
        }

        // the database's schemas, in the place of Oracle's users
        public DataTable GetAllDatabaseUsers()
        {
            // The escaped underscore makes pg\_% match names that start with pg_ literally, so
            // those schemas are left out along with information_schema.
            return oDB.dtFill("SELECT SCHEMA_NAME AS USERNAME FROM information_schema.schemata " +
                "WHERE SCHEMA_NAME NOT LIKE 'pg\\_%' AND SCHEMA_NAME <> 'information_schema' ORDER BY 1");
        }

        public void RunQueryBuilder(string sSqlScript)
        {
            // Runs the text exactly as given, with no parameters, on a connection of its own.
            oDB.nExecute(sSqlScript);
        }
    }
}
