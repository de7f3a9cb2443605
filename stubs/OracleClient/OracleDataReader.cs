// Stand-in for System.Data.OracleClient.OracleDataReader: reads the rows of an Npgsql data reader.
using Npgsql;

namespace System.Data.OracleClient
{
    public sealed class OracleDataReader : IDisposable
    {
        private readonly NpgsqlDataReader reader;

        internal OracleDataReader(NpgsqlDataReader reader)
        {
            this.reader = reader;
        }

        public object this[string name]
        {
            get { return reader[name]; }
        }

        public bool Read()
        {
            return reader.Read();
        }

        public void Close()
        {
            reader.Close();
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }
}
