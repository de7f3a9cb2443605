/*
 * Holds one workflow-object table record (object id, alias, name, fill flag, lookup flag, id) and
 * routes its operations through a data-layer object created with each instance. The id constructor
 * sets _ID and calls Load, which fills every field by reference. Insert returns the new id and
 * also stores it, so Update and Delete can use it afterwards. LoadAll either passes null to the
 * data layer or filters by an object id and optionally appends an empty row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Mibera.WorkFlow.DAL.WFLObjects;

namespace Mibera.WorkFlow.BLL.WFL_OBJECTS
{
    public class WFL_OBJECT_TABLES
    {
        #region Declaration Part
       
        int _WFL_OBJ_ID;
        string _TABLE_ALIAS;
        string _TABLE_NAME;
        int _ID;
        int _FILL_OBJECT;
        int _IS_LOOK_UP;
        /// <summary>
        /// Initialized before any constructor body, so the id constructor's Load call can use it.
        /// </summary>
        DAL.WFLObjects.WFL_OBJECT_TABLES WFL_OBJECT_TABLES_DAL = new DAL.WFLObjects.WFL_OBJECT_TABLES();
        public int WFL_OBJ_ID
        {
            get
            {
                return _WFL_OBJ_ID;
            }
            set
            {
                this._WFL_OBJ_ID = value;
            }
        }
        public string TABLE_ALIAS
        {
            get
            {
                return _TABLE_ALIAS;
            }
            set
            {
                this._TABLE_ALIAS = value;
            }
        }
        public string TABLE_NAME
        {
            get
            {
                return _TABLE_NAME;
            }
            set
            {
                this._TABLE_NAME = value;
            }
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public int FILL_OBJECT
        {
            get { return _FILL_OBJECT; }
            set { _FILL_OBJECT = value; }
        }
        public int IS_LOOK_UP
        {
            get { return _IS_LOOK_UP; }
            set { _IS_LOOK_UP = value; }
        }

        #endregion

        #region Constructor Part
        public WFL_OBJECT_TABLES()
        {
        }
        #endregion
       
        #region Constructor By Primary Keys
        public WFL_OBJECT_TABLES(int ID)
        {
            _ID = ID;
            // _ID is set on the line above because it is the only value in place when the data
            // layer fills the other fields by reference.
            this.Load();

        }
        #endregion
       
        #region Full Constructor
        /// <summary>
        /// _FILL_OBJECT and _IS_LOOK_UP are not parameters here, so they stay 0 until their
        /// properties are set, and Insert or Update send those values.
        /// </summary>
        public WFL_OBJECT_TABLES(int WFL_OBJ_ID, string TABLE_ALIAS, string TABLE_NAME, int ID)
        {
            _WFL_OBJ_ID = WFL_OBJ_ID;
            _TABLE_ALIAS = TABLE_ALIAS;
            _TABLE_NAME = TABLE_NAME;
            _ID = ID;
        }
        #endregion
       
        #region Method Insert
        public int Insert()
        {
            // The data layer's id replaces _ID and is also returned, so callers can use either
            // one.
            _ID=WFL_OBJECT_TABLES_DAL.Insert(this._WFL_OBJ_ID, this._TABLE_ALIAS, this._TABLE_NAME, this._FILL_OBJECT, this._IS_LOOK_UP, this._ID);
            return _ID;
        }
        #endregion
       
        #region Method Update
        public void Update()
        {
            WFL_OBJECT_TABLES_DAL.Update(this._WFL_OBJ_ID, this._TABLE_ALIAS, this._TABLE_NAME, this._FILL_OBJECT, this._IS_LOOK_UP, this._ID);
        }
        #endregion
       
        #region Method Delete

        /// <summary>
        /// Uses only _ID and returns the data layer's string unchanged.
        /// </summary>
        public string Delete()
        {
            return WFL_OBJECT_TABLES_DAL.Delete(this._ID);
        }
        #endregion
       
        #region Methed Load Object
        
        public void Load()
        {
            // Every field, including _ID, holds whatever the data layer writes back by reference.
            WFL_OBJECT_TABLES_DAL.Load(ref _WFL_OBJ_ID, ref _TABLE_ALIAS, ref _TABLE_NAME, ref _FILL_OBJECT, ref _IS_LOOK_UP, ref _ID);
        }
        #endregion

        #region Method Load All

        public DataTable LoadAll()
        {
            // Passes null instead of an object id; how null is treated is decided by the data
            // layer.
            return WFL_OBJECT_TABLES_DAL.LoadAll(null);
        }
        public DataTable LoadAll(int WFL_OBJ_ID,bool bAddEmptyRow)
        {
            DataTable dt=WFL_OBJECT_TABLES_DAL.LoadAll(WFL_OBJ_ID);
            // An appended empty row has DBNull in every column without a schema default and sits
            // after all loaded rows.
            if (bAddEmptyRow)
            {
                DataRow dr = dt.NewRow();
                dt.Rows.Add(dr);
            }
            return dt ;
        }
        #endregion   

        #region Method ResetFillObject
        public void ResetFillObject()
        {
            // Keyed only by _WFL_OBJ_ID, so that property must be set first and the other fields
            // are ignored.
            WFL_OBJECT_TABLES_DAL.ResetFillObject(this._WFL_OBJ_ID);
        }
        #endregion   

    }
}
