// Stand-in for System.Data.OracleClient.OracleTransaction: hands each call on to an Npgsql transaction.
using Npgsql;

namespace System.Data.OracleClient
{
    public sealed class OracleTransaction
    {
        internal readonly NpgsqlTransaction Transaction;

        internal OracleTransaction(OracleConnection connection, NpgsqlTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;
        }

        public OracleConnection Connection { get; private set; }

        public void Commit()
        {
            Transaction.Commit();
        }

        public void Rollback()
        {
            Transaction.Rollback();
        }
    }
}
