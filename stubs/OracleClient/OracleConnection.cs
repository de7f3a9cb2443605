// Stand-in for System.Data.OracleClient.OracleConnection (no Oracle client can be had here):
// hands each call on to an Npgsql connection to PostgreSQL.
using System.Data;
using Npgsql;

namespace System.Data.OracleClient
{
    public sealed class OracleConnection
    {
        internal readonly NpgsqlConnection Connection;

        public OracleConnection(string connectionString)
        {
            Connection = new NpgsqlConnection(connectionString);
        }

        public ConnectionState State
        {
            get { return Connection.State; }
        }

        public void Open()
        {
            Connection.Open();
        }

        public void Close()
        {
            Connection.Close();
        }

        public OracleTransaction BeginTransaction()
        {
            return new OracleTransaction(this, Connection.BeginTransaction());
        }
    }
}
