/*
 * Models product groups stored in WebPrdGroup2, which form a tree through ParentID. Persistence
 * follows the other DAL classes: rows are loaded by ID or cursor position, GetAll returns active
 * rows, Save uses INSERT OR REPLACE on ID, and BulkSave hands a batch to Database. Tree navigation
 * (IsChildOf, HasChildren, Level, GetParent, GetParents and GetChilds) reads only
 * Cache.Product_Groups, never the database. Each walk up or down the tree is capped at a few
 * steps. SetProductGroupProperty and ToJson read and write JSON by hand, so their property names
 * must stay the same.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Database;
using Newtonsoft.Json;

namespace IXRIVAN.DAL
{
    public class CLSPrdGroup
    {
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebPrdGroup2"
                                                             + "(ID INTEGER PRIMARY KEY,name VARCHAR,description VARCHAR , "
                                                            + "statuse VARCHAR, parentID INTEGER,code VARCHAR,fullCode VARCHAR,pic VARCHAR);";

        #region members
        /// <summary>
        /// Caches the result of Level. A value of 0 means not yet computed, so a level that really
        /// is 0 is recomputed on every call.
        /// </summary>
        int _Level;
        #endregion

        #region constructors


        /// <summary>
        /// Starts as an inactive group with ParentID 0, which the tree code treats as top level.
        /// </summary>
        public CLSPrdGroup()
        {
            ID = 0;
            Name = "";
            Description = "";
            Status = false;
            Code = "";
            FullCode = "";
            Pic = "";
        }
        public CLSPrdGroup(ICursor cr, int index)
        {
            LoadData(cr, index);
        }
        public CLSPrdGroup(int ID)
        {
            LoadData(ID);
        }
        #endregion

        /// <summary>
        /// The setter is private, so only the constructors, LoadData and SetProductGroupProperty
        /// change ID.
        /// </summary>
        public int ID { get; private set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Status { get; set; }
        public string Code { get; set; }
        public string FullCode { get; set; }
        public int ParentID { get; set; }
        public string Pic { get; set; }

        public CLSPrdGroup(int ID, string name, string description, bool status, int parentID,string code, string fullCode, string pic)
        {
            this.ID = ID;
            this.Name = name;
            this.Description = description;
            this.Status = status;
            ParentID = parentID;
            Code = code;
            FullCode = fullCode;
            Pic = pic;

        }

        #region private methods
        /// <summary>
        /// If no row has this ID, the properties stay unset: null strings, ID 0 and Status false.
        /// </summary>
        void LoadData(int ID)
        {
            string query = "Select ID,name,description,statuse,parentID,code,fullCode,pic from WebPrdGroup2 where ID=" + ID.ToString();
            Database db = new Database();
            ICursor cr = db.GetRecordCursor(query);
            LoadData(cr, 0);
            cr.Close();
        }

        void LoadData(ICursor cr, int index)
        {
            if (cr == null)
                return;
            if (cr.Count == 0)
                return;
            if (cr.ColumnCount == 0)
                return;

            if (index >= cr.Count)
                return;
            // The index does not seek. Callers must step 0, 1, 2, … on the same cursor, as GetAll
            // does.
            if (index <= 0)
                cr.MoveToFirst();
            else
                cr.MoveToNext();
            ID = cr.GetInt(0);
            Name = cr.GetString(1);
            Description = cr.GetString(2);
            Status = bool.Parse(cr.GetString(3));
            // parentID is stored as INTEGER but is read as text and parsed, so a NULL value throws
            // here.
            ParentID = int.Parse(cr.GetString(4));
            Code = cr.GetString(5);
            FullCode = cr.GetString(6);
            Pic = cr.GetString(7);

        }
        #endregion

        #region public static methods
        public static List<CLSPrdGroup> GetAll()
        {

            List<CLSPrdGroup> list = new List<CLSPrdGroup>();
            // Only rows whose statuse text is "True" are returned, which is the text Save writes.
            string query = "Select ID,name,description,statuse,parentID,code,fullCode,pic from WebPrdGroup2 where statuse='" + true.ToString() + "'";
            Database db = new Database();
            ICursor cr = db.GetRecordCursor(query);
            if (cr == null)
                return list;

            for (int i = 0; i < cr.Count; i++)
                list.Add(new CLSPrdGroup(cr, i));
            cr.Close();
            return list;
        }

        public bool Save()
        {
            // ID is the primary key, so this overwrites an existing group with the same ID. All
            // text fields have their single quotes doubled.
            string query = "INSERT OR REPLACE INTO WebPrdGroup2 (ID,name,description,statuse,parentID,code,fullCode,pic) values('" + ID.ToString() + "','" + (Name ?? "").Replace("'", "''") + "','"
                + (Description ?? "").Replace("'", "''") + "','" + Status.ToString() + "','" + ParentID.ToString() + "','" + (Code ?? "").Replace("'", "''") + "','" + (FullCode ?? "").Replace("'", "''") + "','" + (Pic ?? "").Replace("'", "''") + "')";
            Database db = new Database();
            db.ExecuteQuery(query);
            return true;

        }

        public static bool BulkSave(IEnumerable<CLSPrdGroup> groups)
        {
            Database db = new Database();
            return db.SaveProductGroups(groups);
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion
        /// <summary>
        /// Tells whether parentID is an ancestor of this group, walking upward through the cached
        /// groups. A group is not its own child. For example, with 30→20→10→root, IsChildOf(10)
        /// compares 30's parent (20) and then 20's parent (10), and returns true. IsChildOf(30)
        /// climbs to 10, finds ParentID 0, breaks and returns false.
        /// </summary>
        public bool IsChildOf(int parentID)
        {
            List<CLSPrdGroup> cached_list = Cache.Product_Groups;//یک لیست موقت برای جلو گیری از درخواست های مکرر
            try
            {
                // 0 stands for the root, so every group counts as its child, including groups with
                // ID 0.
                if (parentID == 0)
                    return true;
                if (this.ID == 0)
                    return false;
                if (this.ParentID == 0)
                {
                    return false;
                }
                else
                {
                    CLSPrdGroup current = this;
                    IEnumerable<CLSPrdGroup> Filteredcollection = cached_list.Where(x => x.ID == current.ParentID);
                    CLSPrdGroup temp;
                    if (Filteredcollection.Count() > 0)
                    {
                        temp = Filteredcollection.First();
                    }
                    else
                    {
                        return false;
                    }

                    int i = 0;
                    while (temp.ID != 0)
                    {
                        if (current.ParentID == parentID)
                            return true;

                        current = temp;
                        if (current.ParentID > 0)
                            temp = cached_list.Where(x => x.ID == current.ParentID).First();
                        else
                            break;
                        // At most six ancestors are compared. This also ends the walk when
                        // ParentID values form a loop.
                        if (i > 4)
                            return false;
                        i++;
                    }

                    return false;
                }
            }
            catch (System.Exception ee) { Loger.StartLog(ee); }
            return false;

        }

        /// <summary>
        /// Expects the reader to be on a PropertyName token. It takes the name, steps onto the
        /// value and assigns it. The caller loops over the properties and owns the reader's
        /// position. Names it does not recognise leave the model unchanged.
        /// </summary>
        public static void SetProductGroupProperty(JsonReader reader, CLSPrdGroup model)
        {
            string propertyName = (string)reader.Value;
            reader.Read();
            switch (propertyName)
            {
                case "ID":
                    // Json.NET reads JSON integers as Int64, hence the conversion to int.
                    model.ID = Convert.ToInt32(reader.Value);
                    break;
                case "Code":
                    model.Code = (string)reader.Value;
                    break;
                case "Description":
                    model.Description = (string)reader.Value;
                    break;
                case "FullCode":
                    model.FullCode = (string)reader.Value;
                    break;
                case "Name":
                    model.Name = (string)reader.Value;
                    break;
                case "ParentID":
                    // ParentID goes through Convert.ToInt16, so a value outside -32768..32767
                    // throws an OverflowException.
                    model.ParentID = Convert.ToInt16(reader.Value);
                    break;
                case "Pic":
                    model.Pic = (string)reader.Value;
                    break;
                case "Status":
                    model.Status = Convert.ToBoolean(reader.Value);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes the same property names that SetProductGroupProperty reads. Description and Pic
        /// are left out when null or empty, so reading the JSON back leaves those two properties as
        /// the target object already had them.
        /// </summary>
        public void ToJson(ref JsonWriter writer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("ID"); writer.WriteValue(ID);
            writer.WritePropertyName("Code"); writer.WriteValue(Code);
            if (!string.IsNullOrEmpty(Description))
            {
                writer.WritePropertyName("Description"); writer.WriteValue(Description);
            }
            writer.WritePropertyName("FullCode"); writer.WriteValue(FullCode);
            writer.WritePropertyName("Name"); writer.WriteValue(Name);
            writer.WritePropertyName("ParentID"); writer.WriteValue(ParentID);
            if (!string.IsNullOrEmpty(Pic))
            {
                writer.WritePropertyName("Pic"); writer.WriteValue(Pic);
            }
            writer.WritePropertyName("Status"); writer.WriteValue(Status);
            writer.WriteEndObject();
        }

        [JsonIgnore]
        public bool HasChildren
        {
            get
            {
                // Scans the whole cached list on every call; the result is not stored.
                List<CLSPrdGroup> cached_list = Cache.Product_Groups;//یک لیست موقت برای جلو گیری از درخواست های مکرر
                if (cached_list.Where(x => x.ParentID == ID).Count() > 0)
                    return true;
                return false;
            }
        }

        public int Level
        {
            get
            {
                try
                {
                    // Returns the cached level when one was computed before.
                    if (_Level > 0)
                        return _Level;
                    int counter = 0;
                    CLSPrdGroup current = this;
                    CLSPrdGroup temp;
                    // Returns 0 for ID 0 and 1 for a top-level group. Otherwise it counts the
                    // chain: for 30→20→10→root, 30 gets 3 and 20 gets 2.
                    if (ID == 0)
                    {
                        counter = 0;
                    }
                    else if (ParentID == 0)
                    {
                        counter = 1;
                    }
                    else
                    {
                        List<CLSPrdGroup> cached_list = Cache.Product_Groups;//یک لیست موقت برای جلو گیری از درخواست های مکرر
                        // If the direct parent is missing from the cache, this returns 0 and
                        // caches nothing.
                        if (cached_list.Where(x => x.ID == current.ParentID).Count() > 0)
                            temp = cached_list.Where(x => x.ID == current.ParentID).First();
                        else
                            return 0;
                        counter = counter + 1;
                        while (current.ParentID != 0)
                        {
                            counter++;
                            current = temp;
                            // If a further ancestor is missing, FirstOrDefault gives null. The
                            // next loop test then throws, and the catch returns 0.
                            temp = cached_list.Where(x => x.ID == current.ParentID).FirstOrDefault();
                            // Once counter passes 3, meaning a fourth level or deeper, the getter
                            // returns 1 and caches nothing.
                            if (counter > 3)
                                return 1;
                        }
                    }
                    _Level = counter;
                    return counter;
                }
                catch (System.Exception ee)
                { 
                    Loger.StartLog(ee);
                    return 0;
                }
            }
        }

        [JsonIgnore]
        public string WebImage
        {
            get
            {
                // Returns RelativePath + "/productsgroup/" + Pic. It returns an empty string when
                // there is no Pic or no logged-in RelativePath.
                if (!string.IsNullOrEmpty(Pic))
                    if (LoginInfo.Info != null && LoginInfo.Info.RelativePath != null)
                    {
                        string address = LoginInfo.Info.RelativePath;
                        address += "/productsgroup/" + this.Pic;
                        return address;
                    }
                return "";
            }
        }

        public CLSPrdGroup GetParent()
        {
            // For a top-level group this returns the cached group with ID 0, if one exists.
            // Otherwise it returns null.
            if (ParentID > 0)
                return Cache.Product_Groups.Where(x => x.ID == ParentID).FirstOrDefault();
            else
                return Cache.Product_Groups.Where(x => x.ID == 0).FirstOrDefault();
        }

        /// <summary>
        /// Walks up at most 4 ancestors, nearest first. It stops early at a parent missing from the
        /// cache.
        /// </summary>
        public List<CLSPrdGroup> GetParents()
        {
            List<CLSPrdGroup> parents = new List<CLSPrdGroup>();
            int Limit = 0;
            CLSPrdGroup current = this;
            while (current.ParentID > 0 && Limit < 4)
            {
                Limit++;
                CLSPrdGroup parent = current.GetParent();
                if (parent == null)
                    break;
                parents.Add(parent);
                current = parent;
            }

            return parents;
        }

        /// <summary>
        /// The list runs from the nearest ancestor outward and ends with this group. For 30→20→10
        /// it is [20, 10, 30], not root-first.
        /// </summary>
        public List<CLSPrdGroup> GetParentsAndSelf()
        {
            List<CLSPrdGroup> parents = GetParents();
            parents.Add(this);
            return parents;
        }

        /// <summary>
        /// Adds this group, then recurses into every other group whose ParentID is this.ID.
        /// The level counter limits the recursion to 4 levels.
        /// </summary>
        private List<CLSPrdGroup> GetChilds(int level)
        {
            int LIMIT_OF_RECURSION = 4;
            List<CLSPrdGroup> childs = new List<CLSPrdGroup>();
            level++;

            // After the increment, level runs from 1 to 4. So this group and up to three levels of
            // descendants are included, each parent listed before its children.
            if (level < LIMIT_OF_RECURSION + 1)
            {
                childs.Add(this);


                // Excluding x.ID == this.ID stops a group whose ParentID is its own ID from
                // recursing into itself.
                List<CLSPrdGroup> childes = Cache.Product_Groups.Where(x => x.ParentID == this.ID && x.ID != this.ID).ToList();

                foreach (CLSPrdGroup prdgrp in childes)
                    childs.AddRange(prdgrp.GetChilds(level));
            }
            return childs;
        }
        /// <summary>
        /// For 10 with child 20, which has child 30, this returns [10, 20, 30].
        /// </summary>
        public List<CLSPrdGroup> GetChildsAndSelf()
        {
            return GetChilds(0);
        }
    }
}
