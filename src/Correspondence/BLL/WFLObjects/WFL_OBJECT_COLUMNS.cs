/*
 * Holds one workflow-object column record (table id, object id, alias, name, primary flag,
 * creator) and saves or loads it through a data-layer object created with each instance. The id
 * constructor sets _ID and then calls Load, which lets the data layer fill all fields by
 * reference. Insert replaces _ID with the id the data layer returns, so later Update or Delete
 * calls use that stored id. LoadAll and the two Reset methods use only the table and object ids,
 * which must be set beforehand.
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
    public class WFL_OBJECT_COLUMNS
    {
        #region Declaration Part
        
        int _WFL_TBL_ID;
        int _WFL_OBJ_ID;
        string _COLUMN_ALIAS;
        string _COLUMN_NAME;
        int _IS_PRIMARY;
        int _Created_By;
        /// <summary>
        /// Field initializers run before any constructor body, so this object already exists when
        /// the id constructor calls Load.
        /// </summary>
        DAL.WFLObjects.WFL_OBJECT_COLUMNS WFL_OBJECT_COLUMNS_DAL = new DAL.WFLObjects.WFL_OBJECT_COLUMNS();        
        public int WFL_TBL_ID
        {
            get
            {
                return _WFL_TBL_ID;
            }
            set
            {
                this._WFL_TBL_ID = value;
            }
        }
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
        public string COLUMN_ALIAS
        {
            get
            {
                return _COLUMN_ALIAS;
            }
            set
            {
                this._COLUMN_ALIAS = value;
            }
        }
        public string COLUMN_NAME
        {
            get
            {
                return _COLUMN_NAME;
            }
            set
            {
                this._COLUMN_NAME = value;
            }
        }
        int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public int IS_PRIMARY
        {
            get { return _IS_PRIMARY; }
            set { _IS_PRIMARY = value; }
        }
        public int Created_By
        {
            get { return _Created_By; }
            set { _Created_By = value; }
        }
        #endregion
       
         #region Constructor Part
        public WFL_OBJECT_COLUMNS()
        {
        }
        #endregion
       
        #region Constructor By Primary Keys
        public WFL_OBJECT_COLUMNS(int ID)
        {
            _ID = ID;
            // _ID must be assigned before this call, because Load sends the fields by reference
            // and the id is the only one set at this point.
            this.Load();

        }
        #endregion
       
        #region Full Constructor
        public WFL_OBJECT_COLUMNS(int WFL_TBL_ID, int WFL_OBJ_ID, string COLUMN_ALIAS, string COLUMN_NAME, int ID,int IS_PRIMARY)
        {
            _WFL_TBL_ID = WFL_TBL_ID;
            _WFL_OBJ_ID = WFL_OBJ_ID;
            _COLUMN_ALIAS = COLUMN_ALIAS;
            _COLUMN_NAME = COLUMN_NAME;
            _ID = ID;
            _IS_PRIMARY=IS_PRIMARY;
            _Created_By=Created_By;
        }
        #endregion
       
        #region Method Insert
        public void Insert()
        {
           // Sends the current _ID along and then overwrites it with the data layer's return
           // value, so a later Delete or Update targets the stored row.
           _ID= WFL_OBJECT_COLUMNS_DAL.Insert(this._WFL_TBL_ID,this._WFL_OBJ_ID,this._COLUMN_ALIAS,this._COLUMN_NAME,this._ID,this._IS_PRIMARY,this._Created_By);
        }
        #endregion
       
        #region Method Update
        public void Update()
        {
            WFL_OBJECT_COLUMNS_DAL.Update(this._WFL_TBL_ID,this._WFL_OBJ_ID,this._COLUMN_ALIAS,this._COLUMN_NAME,this._ID,this._IS_PRIMARY ,this._Created_By);
        }
        #endregion
        
        #region Method Delete

        /// <summary>
        /// Deletes by _ID only and returns the data layer's string unchanged; the other fields play
        /// no part.
        /// </summary>
        public string  Delete()
        {
         return WFL_OBJECT_COLUMNS_DAL.Delete(this._ID);   
        }
        #endregion
       
        #region Methed Load Object
        
        public void Load()
        {
            // All seven fields go by ref, so after the call each holds whatever the data layer
            // wrote, including _ID.
            WFL_OBJECT_COLUMNS_DAL.Load(ref _WFL_TBL_ID, ref _WFL_OBJ_ID, ref _COLUMN_ALIAS, ref _COLUMN_NAME, ref _ID, ref _IS_PRIMARY, ref _Created_By);
        }
        #endregion

        #region Method Load All
        public DataTable LoadAll()
        {
            DataTable dtWFLObjectCol = WFL_OBJECT_COLUMNS_DAL.LoadAll(this._WFL_TBL_ID, this._WFL_OBJ_ID);
            // A blank row is always appended after the loaded rows; columns without schema
            // defaults hold DBNull, so callers see one extra empty last row.
            DataRow drWFLObjectCol = dtWFLObjectCol.NewRow();           
            dtWFLObjectCol.Rows.Add(drWFLObjectCol);
            return dtWFLObjectCol;
        }
        #endregion
       
        #region Method ResetIsPrimary
        public void ResetIsPrimary()
        {
            // Uses only _WFL_OBJ_ID, so it must be set first and the other fields are ignored.
            WFL_OBJECT_COLUMNS_DAL.ResetIsPrimary(this._WFL_OBJ_ID);
        }
        #endregion

        #region Method ResetCreatedByFLag
        public void ResetCreatedByFLag()
        {
            // Like ResetIsPrimary, this is keyed only by _WFL_OBJ_ID.
            WFL_OBJECT_COLUMNS_DAL.ResetCreatedByFLag(this._WFL_OBJ_ID);
        }
#endregion
    }


}
