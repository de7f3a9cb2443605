/*
 * Holds one chart setup record (ID, NAME, QUERY, CAM_SYS_CODE) and stores it through
 * CHART_SETUP_DAL, with a fresh DAL object for every operation. The ID constructor sets _ID and
 * then calls Load, which passes this instance's own fields by reference so the DAL fills them in.
 * The four-argument constructor only stores its values. Insert, Update and Delete all send the
 * current field values, so the properties must be set before they are called.
 */
using System.Data.OracleClient;
namespace Mibera.WorkFlow.BLL.Charts
{
    public class CHART_SETUP
    {
        private int _ID;
        private string _NAME;
        private string _QUERY;
        private string _CAM_SYS_CODE;

        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        public string NAME
        {
            get
            {
                return _NAME;
            }
            set
            {
                _NAME = value;
            }
        }
        public string CAM_SYS_CODE
        {
            get
            {
                return _CAM_SYS_CODE;
            }
            set
            {
                _CAM_SYS_CODE = value;
            }
        }
        public string QUERY
        {
            get
            {
                return _QUERY;
            }
            set
            {
                _QUERY = value;
            }
        }
        public CHART_SETUP() { }
        public CHART_SETUP(int ID)
        {
            _ID = ID;
            Load(ref _NAME, ref _QUERY,ref _CAM_SYS_CODE);
        }
        public CHART_SETUP(int ID, string NAME, string QUERY, string CAM_SYS_CODE)
        {
            _ID = ID;
            _NAME = NAME;
            _QUERY = QUERY;
            _CAM_SYS_CODE = CAM_SYS_CODE;
        }
        public void Insert()
        {
            DAL.Charts.CHART_SETUP_DAL CHART_SETUP = new DAL.Charts.CHART_SETUP_DAL();
            // The DAL's return value replaces _ID, so whatever ID was set before the insert is
            // overwritten.
            _ID = CHART_SETUP.Insert(_ID, _NAME, _QUERY, _CAM_SYS_CODE);
        }
        public void Update()
        {

            DAL.Charts.CHART_SETUP_DAL CHART_SETUP = new DAL.Charts.CHART_SETUP_DAL();
            CHART_SETUP.Update(_ID, _NAME, _QUERY, _CAM_SYS_CODE);
        }
        public string Delete()
        {
            DAL.Charts.CHART_SETUP_DAL CHART_SETUP = new DAL.Charts.CHART_SETUP_DAL();
            return CHART_SETUP.Delete(_ID);
        }
        /// <summary>
        /// The caller's name, query and code variables are filled by reference. The ID is always
        /// this instance's _ID, also passed by reference, so the DAL can write it back.
        /// </summary>
        public void Load(ref string name, ref string query, ref string CAM_SYS_CODE)
        {
            DAL.Charts.CHART_SETUP_DAL CHART_SETUP = new DAL.Charts.CHART_SETUP_DAL();
            CHART_SETUP.Load(ref _ID, ref name, ref query, ref CAM_SYS_CODE);
        }
        /// <summary>
        /// The reader goes straight from the DAL to the caller, which must read and close it; this
        /// object keeps no hold on it.
        /// </summary>
        public OracleDataReader LoadAll()
        {
            DAL.Charts.CHART_SETUP_DAL CHART_SETUP = new DAL.Charts.CHART_SETUP_DAL();
            return CHART_SETUP.LoadAll();
        }

    }
}
