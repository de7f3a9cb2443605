using System.Configuration;

namespace MIBERA.Workflow.Configuration
{
    // The workflow database, from the connectionStrings section of the application's config file.
    public static class DatabaseConfig
    {
        public static string WorkflowDBConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["WorkflowDB"].ConnectionString; }
        }
    }
}
