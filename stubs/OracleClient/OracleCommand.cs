// Stand-in for System.Data.OracleClient.OracleCommand: hands each call on to an Npgsql command,
// which reads the :NAME bind variables of the SQL.
using Npgsql;

namespace System.Data.OracleClient
{
    public sealed class OracleCommand
    {
        internal readonly NpgsqlCommand Command;

        public OracleCommand(string commandText, OracleConnection connection, OracleTransaction transaction)
        {
            Command = new NpgsqlCommand(commandText, connection.Connection,
                transaction == null ? null : transaction.Transaction);
            Parameters = new OracleParameterCollection(Command.Parameters);
        }

        public OracleParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            return Command.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            return Command.ExecuteScalar();
        }

        public OracleDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OracleDataReader(Command.ExecuteReader(behavior));
        }
    }
}
