/*
 * Holds one workflow-object relation record (object id, relation text, relation code, id) and maps
 * its operations onto a data-layer object created with each instance. Loading by id sets _ID first
 * and then lets the data layer fill all fields by reference. Insert stores the id returned by the
 * data layer, so later Update and Delete calls use it. LoadAll lists the relations of the current
 * object id and can append a placeholder row.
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
    public class WFL_OBJECT_RELATIONS
    {
       
        #region Declaration Part
        int _WFL_OBJ_ID;
        string _RELATION;
        string _RELATION_CODE;
        int _ID;
        /// <summary>
        /// Created by the field initializer before any constructor body runs, so the id constructor
        /// can call Load on it.
        /// </summary>
        DAL.WFLObjects.WFL_OBJECT_RELATIONS WFL_OBJECT_RELATIONS_DAL = new DAL.WFLObjects.WFL_OBJECT_RELATIONS();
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
        public string RELATION
        {
            get
            {
                return _RELATION;
            }
            set
            {
                this._RELATION = value;
            }
        }
        
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
                public string RELATION_CODE
        {
            get { return _RELATION_CODE;}
            set { _RELATION_CODE = value; }
        }
   #endregion
       
        #region Constructor Part
        public WFL_OBJECT_RELATIONS()
        {
        }
        #endregion
       
        #region Constructor By Primary Keys
        public WFL_OBJECT_RELATIONS(int ID)
        {
            _ID = ID;
            // Depends on _ID being assigned on the previous line, because it is the only field set
            // before the data layer fills the rest.
            this.Load();

        }
        #endregion
       
        #region Full Constructor
        /// <summary>
        /// _RELATION_CODE is not set by this constructor and stays null until the RELATION_CODE
        /// property is assigned, and Insert or Update send it as is.
        /// </summary>
        public WFL_OBJECT_RELATIONS(int WFL_OBJ_ID, string RELATION, int ID)
        {
            _WFL_OBJ_ID = WFL_OBJ_ID;
            _RELATION = RELATION;
            _ID = ID;
        }
        #endregion
        
        #region Method Insert
        public void Insert()
        {
            // The returned value replaces _ID, so this object then refers to the stored row.
            this._ID = WFL_OBJECT_RELATIONS_DAL.Insert(this._WFL_OBJ_ID, this._RELATION, this._RELATION_CODE, this._ID);
        }
        #endregion
       
        #region Method Update
        public void Update()
        {
            WFL_OBJECT_RELATIONS_DAL.Update(this._WFL_OBJ_ID, this._RELATION, this._RELATION_CODE, this._ID);
        }
        #endregion
        
        #region Method Delete

        public string Delete()
        {
            // Deletes by _ID alone and returns the data layer's string unchanged.
            return WFL_OBJECT_RELATIONS_DAL.Delete(this._ID);
        }
        #endregion
        
        #region Methed Load Object

        public void Load()
        {
            WFL_OBJECT_RELATIONS_DAL.Load(ref _WFL_OBJ_ID, ref _RELATION, ref _RELATION_CODE, ref _ID);
        }
        #endregion

        #region Method Load All
        public DataTable LoadAll(bool addrow)
        {
            // Filtered by _WFL_OBJ_ID, which must be set before this call.
            DataTable dtWFLObjectRel = WFL_OBJECT_RELATIONS_DAL.LoadAll(this._WFL_OBJ_ID);

            // When addrow is true, a placeholder row goes at the end with ID -1, single-space
            // relation text and code, and the current object id. Those columns must exist in the
            // returned table, or the assignments throw.
            if (addrow)
            {
                DataRow dr = dtWFLObjectRel.NewRow();
                dr["ID"] = -1;
                dr["RELATION"] = " ";
                dr["RELATION_CODE"] = " ";
                dr["WFL_OBJ_ID"] = this._WFL_OBJ_ID;
                dtWFLObjectRel.Rows.Add(dr);
            }
            return dtWFLObjectRel;
        }
        #endregion
    }
}
