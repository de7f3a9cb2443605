// Stand-in for System.Data.OracleClient.OracleParameterCollection: adds Npgsql parameters.
using Npgsql;

namespace System.Data.OracleClient
{
    public sealed class OracleParameterCollection
    {
        private readonly NpgsqlParameterCollection parameters;

        internal OracleParameterCollection(NpgsqlParameterCollection parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>
        /// Returns void; OracleClient's returns the added OracleParameter.
        /// </summary>
        public void AddWithValue(string parameterName, object value)
        {
            parameters.AddWithValue(parameterName.TrimStart(':'), value);
        }
    }
}
