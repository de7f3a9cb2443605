/*
 * Business-layer pass-through for organizational charts. The constructor creates one PopupAddChart
 * DAL object; AddNewChart forwards the id, both names, chart type and effective date to it, and
 * GetCharts returns the table the DAL supplies.
 */
#region

using System;
using System.Data;
using Mibera.WorkFlow.DAL.OrganizationalCharts;
using PopupAddChart_DAL = Mibera.WorkFlow.DAL.OrganizationalCharts.PopupAddChart;
#endregion

namespace Mibera.WorkFlow.BLL.OrganizationalCharts
{
    public class PopupAddChart
    {
        private PopupAddChart_DAL pop;

        public PopupAddChart()
        {
            pop = new PopupAddChart_DAL();
        }

        public void AddNewChart(int ID, string Name, string Name2, int Chart_Type, DateTime Effective_Date)
        {
            pop.AddNewChart(ID, Name, Name2, Chart_Type, Effective_Date);
        }

        public DataTable GetCharts()
        {
            DataTable dt = new DataTable();
            dt = pop.GetCharts();
            return dt;
        }


    }
}
