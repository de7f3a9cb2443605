// Stand-in for System.Data.OracleClient.OracleDataAdapter: fills a DataTable through Npgsql.
using Npgsql;

namespace System.Data.OracleClient
{
    public sealed class OracleDataAdapter
    {
        private readonly NpgsqlDataAdapter adapter;

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            adapter = new NpgsqlDataAdapter(selectCommand.Command);
        }

        public int Fill(DataTable dataTable)
        {
            return adapter.Fill(dataTable);
        }
    }
}
