using System.Configuration;

namespace MIBERA.Workflow.Configuration
{
    // DMS settings, from the appSettings section of the application's config file.
    public static class DmsConfig
    {
        public static string IntegrationCabinetPath
        {
            get { return ConfigurationManager.AppSettings["IntegrationCabinetPath"]; }
        }

        public static string Customer
        {
            get { return ConfigurationManager.AppSettings["Customer"]; }
        }
    }
}
