/*
 * Stores chart definitions in WFL_CHART_SETUP and runs the database function a chart names. Each
 * method passes SQL with named placeholders, plus alternating name/value pairs, to its own
 * DBHelper. getProcrdure builds a function call in three steps. It lists the function's input
 * parameters from information_schema in ordinal order. It binds the date range and the dictionary
 * entries to those parameters. It then selects every column the function returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;

namespace Mibera.WorkFlow.DAL.Charts
{
    // A chart runs a database function (QUERY); the charts of a system's dashboard share its CAM_SYS_CODE.
    public class CHART_SETUP_DAL
    {
        private readonly DBHelper oDB = new DBHelper();

        public int Insert(int nID, string sName, string sQuery, string sCamSysCode)
        {
            // RETURNING ID makes the scalar the generated ID of the new row.
            return Convert.ToInt32(oDB.oScalar("INSERT INTO WFL_CHART_SETUP (NAME, QUERY, CAM_SYS_CODE) VALUES (:NAME, :QUERY, :CAM_SYS_CODE) RETURNING ID",
                "NAME", sName, "QUERY", sQuery, "CAM_SYS_CODE", sCamSysCode));
        }

        public void Update(int nID, string sName, string sQuery, string sCamSysCode)
        {
            oDB.nExecute("UPDATE WFL_CHART_SETUP SET NAME = :NAME, QUERY = :QUERY, CAM_SYS_CODE = :CAM_SYS_CODE WHERE ID = :ID",
                "ID", nID, "NAME", sName, "QUERY", sQuery, "CAM_SYS_CODE", sCamSysCode);
        }

        public string Delete(int nID)
        {
            // An empty string means a row was deleted; "Not found" means no row had the ID.
            return oDB.nExecute("DELETE FROM WFL_CHART_SETUP WHERE ID = :ID", "ID", nID) > 0 ? "" : "Not found";
        }

        public void Load(ref int nID, ref string sName, ref string sQuery, ref string sCamSysCode)
        {
            // When no row matches, the ref arguments keep the values passed in.
            foreach (DataRow dr in oDB.dtFill("SELECT * FROM WFL_CHART_SETUP WHERE ID = :ID", "ID", nID).Rows)
            {
                // The as string cast turns a DBNull column into null instead of throwing.
                sName = dr["NAME"] as string;
                sQuery = dr["QUERY"] as string;
                sCamSysCode = dr["CAM_SYS_CODE"] as string;
            }
        }

        public OracleDataReader LoadAll()
        {
            return oDB.drRead("SELECT * FROM WFL_CHART_SETUP ORDER BY ID");
        }

        public DataTable getChartsList()
        {
            return oDB.dtFill("SELECT ID, NAME, QUERY, CAM_SYS_CODE FROM WFL_CHART_SETUP ORDER BY NAME");
        }

        public DataTable getDashboardProc(string sCode)
        {
            // QUERY is aliased as PROC_NAME, the function that a dashboard chart runs.
            return oDB.dtFill("SELECT ID, NAME, QUERY AS PROC_NAME FROM WFL_CHART_SETUP WHERE CAM_SYS_CODE = :CODE ORDER BY ID", "CODE", sCode);
        }

        // the input parameters of a function (all, or the one named, whatever its case), in their order
        private const string sParametersSQL = "SELECT P.PARAMETER_NAME, P.DATA_TYPE, P.ORDINAL_POSITION FROM information_schema.parameters P " +
            "JOIN information_schema.routines R ON R.SPECIFIC_SCHEMA = P.SPECIFIC_SCHEMA AND R.SPECIFIC_NAME = P.SPECIFIC_NAME " +
            "WHERE lower(R.ROUTINE_NAME) = lower(:PROC) AND R.ROUTINE_SCHEMA = ANY (current_schemas(false)) AND P.PARAMETER_MODE <> 'OUT' " +
            "AND (CAST(:PARAM AS VARCHAR) IS NULL OR lower(P.PARAMETER_NAME) = lower(:PARAM)) ORDER BY P.ORDINAL_POSITION";

        public DataTable getProcedureParameters(string sProcedureName)
        {
            // A null PARAM makes the CAST(:PARAM AS VARCHAR) IS NULL test true, so every input
            // parameter of the function comes back.
            return oDB.dtFill(sParametersSQL, "PROC", sProcedureName, "PARAM", null);
        }

        public DataTable getParameterName(string sProcName, string sParameter)
        {
            return oDB.dtFill(sParametersSQL, "PROC", sProcName, "PARAM", sParameter);
        }

        // the date range fills the function's first two parameters, the dictionary the others by name
        // (a parameter it leaves out takes its default); each value is cast to its parameter's type, a blank one as NULL (as on Oracle)
        public DataTable getProcrdure(string sProcName, Dictionary<string, string> dictParameters, DateTime dtiFrom, DateTime dtiTo)
        {
            // The copy uses a case-insensitive comparer, so a key such as "DEPT" matches a
            // parameter named dept.
            Dictionary<string, string> dict = new Dictionary<string, string>(dictParameters, StringComparer.OrdinalIgnoreCase);
            List<string> lArgs = new List<string>();
            List<object> lParams = new List<object>();
            foreach (DataRow dr in getProcedureParameters(sProcName).Rows)
            {
                // sBind numbers bind names by their position in the call: P0, P1, and so on.
                string sName = Convert.ToString(dr["PARAMETER_NAME"]), sBind = "P" + lArgs.Count;
                // lArgs.Count decides this, not the loop index. The first two catalog parameters
                // are always bound, and after that any name missing from dict is left out of the
                // call.
                if (lArgs.Count > 1 && !dict.ContainsKey(sName))
                    continue;
                // From the third argument on, named notation (name => value) is used, so skipped
                // parameters can fall back to their defaults. Example: for f(from, to, dept,
                // status) with {"DEPT":"7"}, the call is built as f(CAST(:P0 AS date), CAST(:P1 AS
                // date), dept => CAST(:P2 AS integer)).
                lArgs.Add((lArgs.Count > 1 ? sName + " => " : "") + "CAST(:" + sBind + " AS " + dr["DATA_TYPE"] + ")");
                lParams.Add(sBind);
                // lArgs.Count has just been incremented, so 1 selects dtiFrom and 2 selects dtiTo;
                // any later empty dictionary value is bound as null.
                lParams.Add(lArgs.Count == 1 ? dtiFrom : lArgs.Count == 2 ? (object)dtiTo : dict[sName] == "" ? null : dict[sName]);
            }
            // The function name goes into the SQL text as given. The arguments travel as the
            // alternating bind-name/value list.
            return oDB.dtFill("SELECT * FROM " + sProcName + "(" + string.Join(", ", lArgs) + ")", lParams.ToArray());
        }
    }
}
