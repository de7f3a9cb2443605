/*
 * Holds one workflow object's fields in memory and moves them to and from storage through a
 * data-layer object that each instance creates once and keeps. The constructor that takes an ID
 * sets _ID and calls Load straight away, so the properties come back filled; the other
 * constructors leave loading to the caller. Insert, Update, UpdateValid, Delete and
 * DeleteAllEntries act on the current field values, keyed by _ID, so set the fields or call Load
 * before using them. WorkflowObjectHelper is a static forwarder that fills a caller's DataTable
 * from a script.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using DAL;

namespace Mibera.WorkFlow.BLL.WFL_OBJECTS
{
    public class WFL_OBJECTS
    {
        /// <summary>
        /// Starts at 1 January 1900 rather than DateTime.MinValue, so an object that was never
        /// loaded or set still sends this date to Insert and Update.
        /// </summary>
        private DateTime _MODIFICATION_DATE = new DateTime(1900, 1, 1);
        private string _MODIFIED_BY = null;
        private DateTime _CREATION_DATE;
        private string _CREATED_BY;
        private string _OBJECT_NAME;
        private int _ID;
        private int _ISVAILD;
        private string _SQL_QUERY;
        private string _SCHEMA_USER;
        /// <summary>
        /// One data-layer instance per business object, reused by every method below; nothing in
        /// this class disposes it.
        /// </summary>
        private Mibera.WorkFlow.DAL.WFLObjects.WFL_OBJECTS WFLObjectsDAL = new Mibera.WorkFlow.DAL.WFLObjects.WFL_OBJECTS();

        #region Properties

        public DateTime MODIFICATION_DATE
        {
            get
            {
                return _MODIFICATION_DATE;
            }

            set
            {
                _MODIFICATION_DATE = value;
            }
        }

        public string MODIFIED_BY
        {
            get
            {
                return _MODIFIED_BY;
            }

            set
            {
                _MODIFIED_BY = value;
            }
        }

        public DateTime CREATION_DATE
        {
            get
            {
                return _CREATION_DATE;
            }

            set
            {
                _CREATION_DATE = value;
            }
        }

        public string CREATED_BY
        {
            get
            {
                return _CREATED_BY;
            }

            set
            {
                _CREATED_BY = value;
            }
        }

        public string OBJECT_NAME
        {
            get
            {
                return _OBJECT_NAME;
            }

            set
            {
                _OBJECT_NAME = value;
            }
        }

        public string SCHEMA_USER
        {
            get
            {
                return _SCHEMA_USER;
            }

            set
            {
                _SCHEMA_USER = value;
            }
        }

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

        public int IS_VALID
        {
            get
            {
                return _ISVAILD;
            }

            set
            {
                _ISVAILD = value;
            }
        }

        public string SQL_QUERY
        {
            get
            {
                return _SQL_QUERY;
            }
            set
            {
                _SQL_QUERY = value;
            }
        }

        #endregion

        #region Constructor
        public WFL_OBJECTS()
        {

        }

        /// <summary>
        /// Load fills the fields through ref parameters keyed by the ID just assigned, so _ID must
        /// be set before the call.
        /// </summary>
        public WFL_OBJECTS(int ID)
        {
            _ID = ID;
            Load();
        }


        /// <summary>
        /// IS_VALID, SCHEMA_USER and SQL_QUERY are not set here and keep their defaults of 0, null
        /// and null until assigned.
        /// </summary>
        public WFL_OBJECTS(DateTime MODIFICATION_DATE, string MODIFIED_BY, DateTime CREATION_DATE, string CREATED_BY, string OBJECT_NAME, int ID)
        {
            _MODIFICATION_DATE = MODIFICATION_DATE;
            _MODIFIED_BY = MODIFIED_BY;
            _CREATION_DATE = CREATION_DATE;
            _CREATED_BY = CREATED_BY;
            _OBJECT_NAME = OBJECT_NAME;
            _ID = ID;
        }
        #endregion

        #region Public Methods

        public int Insert()
        {
            // The current _ID is passed in and then replaced by whatever the data layer returns,
            // and that value is also this method's result.
            _ID = WFLObjectsDAL.Insert(_MODIFICATION_DATE, _MODIFIED_BY, _CREATION_DATE, _CREATED_BY, _OBJECT_NAME, IS_VALID, _SCHEMA_USER,_ID);
            return _ID;
        }

        public void Update()
        {
            // Creation date and creator are not passed, so only the modification fields, name,
            // validity and schema user go to the data layer.
            WFLObjectsDAL.Update(_MODIFICATION_DATE, _MODIFIED_BY, _OBJECT_NAME, IS_VALID, _SCHEMA_USER, _ID);
        }
        public void UpdateValid()
        {
            // Unlike Update, this sends SQL_QUERY, which Load never fills, so SQL_QUERY must be
            // set first or null is sent.
            WFLObjectsDAL.UpdateValid(_MODIFICATION_DATE, _MODIFIED_BY, _ISVAILD, _SQL_QUERY, _ID);
        }
        

        public string Delete()
        {
            return WFLObjectsDAL.Delete(_ID);
        }

        public string DeleteAllEntries()
        {
            return WFLObjectsDAL.DeleteAllEntries(_ID);
           
        }

        public void Load()
        {
            // Each field is passed by ref, so the data layer writes straight into this object's
            // backing fields, including _ID itself.
            WFLObjectsDAL.Load(ref _MODIFICATION_DATE, ref _MODIFIED_BY, ref _CREATION_DATE, ref _CREATED_BY, ref _OBJECT_NAME, ref _ISVAILD, ref _SCHEMA_USER, ref _ID);
        }


        public DataTable LoadAll()
        {
            DataTable dt = WFLObjectsDAL.LoadAll(); 
            return dt;
        }

        public DataTable LoadbyName(string objname)
        {
            DataTable dt = WFLObjectsDAL.LoadbyName(objname);
            return dt;
        }

        public DataTable GetAllDatabaseUsers()
        {
            return WFLObjectsDAL.GetAllDatabaseUsers();
        }

        #endregion

        #region public method
        /// <summary>
        /// The script goes to the data layer exactly as given; nothing in this class inspects or
        /// changes it.
        /// </summary>
        public void RunQueryBuilder(string sqlScript)
        {
            WFLObjectsDAL.RunQueryBuilder(sqlScript);
        }
       #endregion
    }

    public static class WorkflowObjectHelper
    {
        /// <summary>
        /// The caller's table is filled in place by the data layer; no new table is returned.
        /// </summary>
        public static void GetQueryResults(DataTable table, string sqlScript)
        {
            Mibera.WorkFlow.DAL.WFLObjects.WorkflowObjectHelper.GetQueryResults(table, sqlScript);
        }
    }
}
