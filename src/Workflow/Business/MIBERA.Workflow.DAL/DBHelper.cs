using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL
{
    // The DAL's one way to the workflow database. Parameters come as name, value pairs
    // for the :NAME bind variables of the SQL; a null value is sent as DBNull.
    public class DBHelper
    {
        private OracleConnection oConnection;
        private readonly OracleTransaction oTransaction;
        private readonly bool bKeepOpen;

        public DBHelper() : this(false)
        {
        }

        // keepConnectionOpen: one connection serves every call until CloseConnection()
        public DBHelper(bool keepConnectionOpen)
        {
            bKeepOpen = keepConnectionOpen;
        }

        // every call runs inside the caller's transaction, on its connection
        public DBHelper(OracleTransaction transaction)
        {
            // The connection belongs to the caller's transaction. bKeepOpen keeps vDone from
            // closing it, and CloseConnection never closes it either.
            oTransaction = transaction;
            oConnection = transaction.Connection;
            bKeepOpen = true;
        }

        /// <summary>
        /// The connection is opened lazily and reused. oParams must hold name, value pairs: an odd
        /// count throws IndexOutOfRangeException, and a name that is not a string throws
        /// InvalidCastException.
        /// </summary>
        private OracleCommand oCommand(string sSQL, object[] oParams)
        {
            if (oConnection == null)
                oConnection = new OracleConnection(DatabaseConfig.WorkflowDBConnectionString);
            if (oConnection.State != ConnectionState.Open)
                oConnection.Open();
            OracleCommand oCmd = new OracleCommand(sSQL, oConnection, oTransaction);
            for (int i = 0; i < oParams.Length; i += 2)
                oCmd.Parameters.AddWithValue((string)oParams[i], oParams[i + 1] ?? DBNull.Value);
            return oCmd;
        }

        /// <summary>
        /// Without keep-open, each call closes the connection it used, so the next call opens a
        /// fresh one.
        /// </summary>
        private void vDone()
        {
            if (!bKeepOpen)
                CloseConnection();
        }

        public DataTable dtFill(string sSQL, params object[] oParams)
        {
            DataTable dt = new DataTable();
            try
            {
                new OracleDataAdapter(oCommand(sSQL, oParams)).Fill(dt);
            }
            finally
            {
                vDone();
            }
            return dt;
        }

        public int nExecute(string sSQL, params object[] oParams)
        {
            try
            {
                return oCommand(sSQL, oParams).ExecuteNonQuery();
            }
            finally
            {
                vDone();
            }
        }

        // the first column of the first row; null when there is no row or it is NULL
        public object oScalar(string sSQL, params object[] oParams)
        {
            try
            {
                object o = oCommand(sSQL, oParams).ExecuteScalar();
                return o == DBNull.Value ? null : o;
            }
            finally
            {
                vDone();
            }
        }

        // a reader that closes its own connection when the caller closes it; in a transaction, the connection stays
        public OracleDataReader drRead(string sSQL, params object[] oParams)
        {
            OracleCommand oCmd = oCommand(sSQL, oParams);
            try
            {
                // Outside a transaction the reader owns the connection and closes it when the
                // reader is closed.
                OracleDataReader dr = oCmd.ExecuteReader(oTransaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);
                // Clearing the field hands the connection over to the reader. The next call then
                // opens a new one, and CloseConnection cannot close it under an open reader.
                if (oTransaction == null)
                    oConnection = null;
                return dr;
            }
            catch
            {
                // If the reader could not be opened, the connection is closed here unless it is
                // being kept open.
                vDone();
                throw;
            }
        }

        public void CloseConnection()
        {
            if (oConnection != null && oTransaction == null)
            {
                oConnection.Close();
                oConnection = null;
            }
        }
    }
}
