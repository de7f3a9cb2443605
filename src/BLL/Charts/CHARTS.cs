/*
 * Passes chart queries straight to CHART_SETUP_DAL and returns its DataTable unchanged. Each
 * method builds a new DAL object for its one call, so the class holds no state and the calls can
 * come in any order. getProcrdure forwards a procedure name, a dictionary of string parameters and
 * a from/to date range together. getProcedureParameters and getParameterName look up parameter
 * data by procedure name.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Mibera.WorkFlow.BLL.Charts
{
    public class CHARTS
    {
        public DataTable getProcrdure(String procName, Dictionary<String, String> dictParameters, DateTime dtiFrom, DateTime dtiTo)
        {
            DAL.Charts.CHART_SETUP_DAL objDAL = new DAL.Charts.CHART_SETUP_DAL();
            DataTable ITEMS = objDAL.getProcrdure(procName, dictParameters, dtiFrom, dtiTo);
            return ITEMS;
        }
        public DataTable getChartsList()
        {
            DAL.Charts.CHART_SETUP_DAL objDAL = new DAL.Charts.CHART_SETUP_DAL();
            DataTable charts = objDAL.getChartsList();
            return charts;
        }
        public DataTable getDashboardProc(String sCode)
        {
            DAL.Charts.CHART_SETUP_DAL objDAL = new DAL.Charts.CHART_SETUP_DAL();
            DataTable proc = objDAL.getDashboardProc(sCode);
            return proc;
        }
        public DataTable getProcedureParameters(String procedurename)
        {
            DAL.Charts.CHART_SETUP_DAL objDAL = new DAL.Charts.CHART_SETUP_DAL();
            DataTable Params = objDAL.getProcedureParameters(procedurename);
            return Params;
        }
        public DataTable getParameterName(String procName, String parameter)
        {
            DAL.Charts.CHART_SETUP_DAL objDAL = new DAL.Charts.CHART_SETUP_DAL();
            DataTable Params = objDAL.getParameterName(procName, parameter);
            return Params;
        }
    }
}
