/*
 * Rebuilds the database once per run for every class in the Database collection, with parallel
 * runs turned off so those classes use it one at a time.
 */
using System;
using System.IO;
using Mibera.WorkFlow.DAL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mibera.Workflow.Tests
{
    // Recreates the schema from db/schema.sql in the test database once a run.
    public class DatabaseFixture
    {
        public DatabaseFixture()
        {
            string sSchema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
            // Dropping public with CASCADE clears every table left by earlier runs before
            // schema.sql recreates them.
            new DBHelper().nExecute("DROP SCHEMA IF EXISTS public CASCADE; CREATE SCHEMA public; " + sSchema);
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
