/*
 * Stores product groups in WebPrdGroup2 and arranges them as a tree through ParentId. Rows are
 * read from a cursor by column position, booleans are kept as the text bool.ToString produces,
 * Save writes one group with insert-or-replace, and GetAll returns active groups filtered by the
 * user's access settings. JSON reading and writing are done by hand, one property at a time. All
 * tree navigation (IsChildOf, Level, HasChildren, GetParent(s) and GetChilds) works on the
 * in-memory Cache.ProductGroups list rather than the database, and most walks are capped at a few
 * levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Database;
using Android.Runtime;
using Firebase.Crash;
using Newtonsoft.Json;
using IXRIVAN.Info;

namespace IXRIVAN.DAL
{
    public class ClsPrdGroup
    {
        public const string TableName = "WebPrdGroup2";

        /// <summary>
        /// statuse and IsSpecial hold "True" or "False" as text; ID has no AUTOINCREMENT, so ids
        /// always come from the caller.
        /// </summary>
        public const string CreateTableQuery =
            "CREATE TABLE IF NOT EXISTS WebPrdGroup2(" +
            "ID INTEGER PRIMARY KEY" +
            ",name VARCHAR" +
            ",description VARCHAR" +
            " , statuse VARCHAR" +
            ", parentID INTEGER" +
            ",code VARCHAR" +
            ",fullCode VARCHAR" +
            ",pic VARCHAR" +
            ",IsSpecial VARCHAR" +
            ");";

        /// <summary>
        /// Set only by the constructors, LoadData and SetProductGroupProperty.
        /// </summary>
        public int Id { get; private set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool Status { get; set; }

        public string Code { get; set; }

        public string FullCode { get; set; }

        public int ParentId { get; set; }
        public string Pic { get; set; }
        public bool IsSpecial { get; set; }

        /// <summary>
        /// ParentId stays 0, which the tree methods treat as a top-level group, and IsSpecial stays
        /// false.
        /// </summary>
        public ClsPrdGroup()
        {
            Id = 0;
            Name = "";
            Description = "";
            Status = false;
            Code = "";
            FullCode = "";
            Pic = "";
        }


        /// <summary>
        /// Expects the cursor to be positioned on a row already; GetAll and GetAllWithPics move it
        /// before each call.
        /// </summary>
        private ClsPrdGroup(ICursor cr)
        {
            LoadData(cr);
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so if no row matches, the string
        /// properties stay null rather than empty.
        /// </summary>
        public ClsPrdGroup(int id)
        {
            LoadData(id);
        }

        /// <summary>
        /// IsSpecial is not a parameter and stays false.
        /// </summary>
        public ClsPrdGroup(int id, string name, string description, bool status, int parentId, string code,
            string fullCode, string pic)
        {
            Id = id;
            Name = name;
            Description = description;
            Status = status;
            ParentId = parentId;
            Code = code;
            FullCode = fullCode;
            Pic = pic;
        }

        private void LoadData(int id)
        {
            using (var cr = Database.GetRecordCursor(
                    "Select ID,name,description,statuse,parentID,code,fullCode,pic,IsSpecial from WebPrdGroup2 where ID=" +
                    id))
            {
                if (cr != null && cr.Count > 0)
                {
                    cr.MoveToFirst();
                    LoadData(cr);
                }
                cr?.Close();
            }
        }

        /// <summary>
        /// Reads the current row only. bool.Parse throws on any text other than true or false,
        /// ignoring case, and nothing here catches it; GetAll and GetAllWithPics catch it, but the
        /// id constructor does not.
        /// </summary>
        private void LoadData(ICursor cr)
        {
            if (cr == null)
                return;
            Id = cr.GetInt(0);
            Name = cr.GetString(1);
            Description = cr.GetString(2);
            Status = bool.Parse(cr.GetString(3));
            ParentId = int.Parse(cr.GetString(4));
            Code = cr.GetString(5);
            FullCode = cr.GetString(6);
            Pic = cr.GetString(7);
            IsSpecial = bool.Parse(cr.GetString(8));
        }


        public static List<ClsPrdGroup> GetAll()
        {
            // Concatenating true gives 'True', the same text Save writes through bool.ToString, so
            // only active groups match.
            var sql = "Select ID,name,description,statuse,parentID,code,fullCode,pic,IsSpecial from WebPrdGroup2 where statuse='" + true + "'";
            List<ClsPrdGroup> res;
            try
            {
                using (var cr = Database.GetRecordCursor(sql))
                {
                    if (cr != null && cr.Count > 0)
                    {
                        res = new List<ClsPrdGroup>(cr.Count);
                        cr.MoveToFirst();
                        do
                        {
                            res.Add(new ClsPrdGroup(cr));
                        } while (cr.MoveToNext());
                    }
                    else
                        res = new List<ClsPrdGroup>();
                    cr?.Close();
                }

            }
            catch (Exception ex)
            {
                // On failure an empty list is still passed through ApplyPermissions, which returns
                // it empty.
                res = new List<ClsPrdGroup>();
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
            return ApplyPermissions(res);
        }
        /// <summary>
        /// INSERT OR REPLACE keyed on ID, so saving an existing id overwrites that row; it always
        /// returns true.
        /// </summary>
        public bool Save()
        {
            Database.ExecuteQuery(
                "INSERT OR REPLACE INTO WebPrdGroup2" +
                " (ID,name,description,statuse,parentID,code,fullCode,pic,IsSpecial)" +
                " values('" + Id + "','" + Name?.Replace("'", "''") + "','" + Description?.Replace("'", "''") + "','" + Status + "'," +
                "'" + ParentId + "'," +
                "'" + Code?.Replace("'", "''") + "'," +
                "'" + FullCode?.Replace("'", "''") + "'," +
                "'" + Pic?.Replace("'", "''") + "'," +
                "'" + IsSpecial + "'" +
                ")");
            return true;
        }

        public static bool BulkSave(IEnumerable<ClsPrdGroup> groups)
        {
            return Database.SaveProductGroups(groups);
        }

        /// <summary>
        /// Special groups are dropped unless Information.Dastrasi_KalaBekhosos is set. After that,
        /// a non-empty access list keeps only the groups whose Id appears in it. Because the join
        /// runs over the access list, the result follows that list's order, and an id listed twice
        /// yields its group twice. An empty access list means no restriction.
        /// </summary>
        private static List<ClsPrdGroup> ApplyPermissions(List<ClsPrdGroup> prdGroups)
        {
            if (!Information.Dastrasi_KalaBekhosos)
            {
                prdGroups = prdGroups.Where(x => !x.IsSpecial).ToList();
            }
            var prdAccess = Information.GetProductAccess();
            if (prdAccess.Count > 0)
            {
                prdGroups = prdAccess.Join(prdGroups, x => x, x => x.Id, (x, y) => y).ToList();
            }
            return prdGroups;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// A parentId of 0 returns true for every group. Otherwise the walk climbs through the
        /// cache, checking at each step whether the current group's ParentId equals parentId. For C
        /// under B under A, C.IsChildOf(A) fails the check on C, moves to B, and matches
        /// B.ParentId. The walk stops at a group with ParentId 0 or below, or at a parent whose Id
        /// is 0. A missing direct parent returns false, and a missing ancestor further up makes
        /// First throw, which is logged and also gives false.
        /// </summary>
        public bool IsChildOf(int parentId)
        {
            var prdGroups = Cache.ProductGroups;
            if (parentId == 0)
                return true;
            if (Id == 0)
                return false;
            if (ParentId == 0)
                return false;
            var current = this;
            try
            {
                ClsPrdGroup parent;
                var prn = prdGroups.Where(x => x.Id == current.ParentId);
                if (prn.Any())
                    parent = prn.First();
                else
                    return false;
                // Caps the climb at a handful of steps, so groups far enough above this one are
                // never matched.
                var cnt = 0;
                while (parent.Id != 0)
                {
                    if (current.ParentId == parentId)
                    {
                        return true;
                    }
                    current = parent;
                    if (current.ParentId <= 0) break;
                    parent = prdGroups.First(x => x.Id == current.ParentId);
                    if (cnt > 4)
                        return false;
                    cnt++;
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
            return false;

        }

        /// <summary>
        /// Expects the reader to be on a property name; reading once moves it to the value. Names
        /// not listed leave the model unchanged. Status accepts anything Convert.ToBoolean can turn
        /// into a boolean, while IsSpecial is cast and so must be a JSON boolean.
        /// </summary>
        public static void SetProductGroupProperty(JsonReader reader, ClsPrdGroup model)
        {
            var param = (string)reader.Value;
            reader.Read();
            switch (param)
            {
                case "ID":
                    model.Id = Convert.ToInt32(reader.Value);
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
                    // ParentID goes through Int32, matching the full range of group ids.
                    model.ParentId = Convert.ToInt32(reader.Value);
                    break;
                case "Pic":
                    model.Pic = (string)reader.Value;
                    break;
                case "Status":
                    model.Status = Convert.ToBoolean(reader.Value);
                    break;
                case "IsSpecial":
                    model.IsSpecial =
                        (bool)reader.Value;
                    break;
            }
        }

        /// <summary>
        /// Writes one object whose property names match the cases in SetProductGroupProperty.
        /// Description and Pic are left out when null or empty, so reading that JSON back leaves
        /// them at the model's existing values.
        /// </summary>
        public void ToJson(ref JsonWriter writer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("ID");
            writer.WriteValue(Id);
            writer.WritePropertyName("Code");
            writer.WriteValue(Code);
            if (!string.IsNullOrEmpty(Description))
            {
                writer.WritePropertyName("Description");
                writer.WriteValue(Description);
            }
            writer.WritePropertyName("FullCode");
            writer.WriteValue(FullCode);
            writer.WritePropertyName("Name");
            writer.WriteValue(Name);
            writer.WritePropertyName("ParentID");
            writer.WriteValue(ParentId);
            if (!string.IsNullOrEmpty(Pic))
            {
                writer.WritePropertyName("Pic");
                writer.WriteValue(Pic);
            }
            writer.WritePropertyName("Status");
            writer.WriteValue(Status);
            writer.WritePropertyName("IsSpecial");
            writer.WriteValue(IsSpecial);
            writer.WriteEndObject();
        }

        [JsonIgnore]
        public bool HasChildren
        {
            get
            {
                return Cache.ProductGroups.Any(x => x.ParentId == Id);
            }
        }

        /// <summary>
        /// A computed level is cached only when positive; 0 is recomputed on each read, and a
        /// cached value is not refreshed if ParentId later changes.
        /// </summary>
        private int _level = 0;
        public int Level
        {
            get
            {
                try
                {
                    if (_level > 0)
                        return _level;
                    var res = 0;
                    var current = this;
                    if (Id == -1)
                    {
                        res = 0;
                    }
                    if (Id == 0)
                    {
                        res = 0;
                    }
                    else
                    if (ParentId == 0)
                    {
                        res = 1;
                    }
                    else
                    {
                        // From a group with a parent, res becomes 1 when the parent is found and
                        // grows by one per step until it reaches a group with ParentId 0. For C
                        // under B under A this gives 3. A fourth-level group pushes res past 3 and
                        // returns 1 without caching it, and a direct parent missing from the cache
                        // returns 0.
                        var prdGroups = Cache.ProductGroups;
                        ClsPrdGroup parent;
                        if (prdGroups.Any(x => x.Id == current.ParentId))
                            parent = prdGroups.First(x => x.Id == current.ParentId);
                        else
                            return 0;
                        res++;
                        while (current.ParentId != 0)
                        {
                            res++;
                            current = parent;
                            parent = prdGroups.FirstOrDefault(x => x.Id == current.ParentId);
                            if (res > 3)
                                return 1;
                        }
                    }
                    _level = res;
                    return res;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return 0;
                }
            }
        }

        [JsonIgnore]
        public string WebImage
        {
            get
            {
                // Builds the address as RelativePath + "/productsgroup/" + Pic, or empty when
                // there is no picture or no login path.
                return !string.IsNullOrEmpty(Pic) && LoginInfo.Info != null && LoginInfo.Info.RelativePath != null
                    ? LoginInfo.Info.RelativePath + "/productsgroup/" + Pic
                    : "";
            }
        }

        /// <summary>
        /// Without a positive ParentId, this returns the cached group whose Id is 0 if one exists,
        /// otherwise null.
        /// </summary>
        public ClsPrdGroup GetParent()
        {
            return ParentId > 0 ?
                Cache.ProductGroups.FirstOrDefault(x => x.Id == ParentId) :
                Cache.ProductGroups.FirstOrDefault(x => x.Id == 0);
        }

        public List<ClsPrdGroup> GetParents()
        {
            var res = new List<ClsPrdGroup>();
            var iterrator = 0;
            // Collects at most four ancestors, nearest first; a parent missing from the cache ends the walk.
            for (var p = this; p.ParentId > 0 && iterrator < 4; p = p.GetParent())
            {
                iterrator++;
                var parent = p.GetParent();
                if (parent == null)
                    break;
                res.Add(parent);
            }
            return res;
        }
        /// <summary>
        /// The order is nearest ancestor first, then farther ancestors, then this group last: for C
        /// under B under A the result is B, A, C, not a root-first path.
        /// </summary>
        public List<ClsPrdGroup> GetParentsAndSelf()
        {
            var res = GetParents();
            res.Add(this);
            return res;
        }

        /// <summary>
        /// Depth-first list of this group and its descendants, at most four levels including
        /// itself, reached through each group's direct children.
        /// </summary>
        private List<ClsPrdGroup> GetChilds(int level)
        {
            const int maxLevel = 4;
            var res = new List<ClsPrdGroup>();
            // This group counts as level 1, its children as level 2, and so on down to level 4; a
            // call that reaches level 5 adds nothing, so great-great-grandchildren are never
            // listed.
            level++;
            if (level < maxLevel + 1)
            {
                res.Add(this);
                // Excluding x.Id == Id stops a group recorded as its own parent from recursing
                // into itself.
                var childs = Cache.ProductGroups.Where(x => x.ParentId == Id && x.Id != Id).ToList();
                foreach (var child in childs)
                {
                    res.AddRange(child.GetChilds(level));
                }
            }
            return res;
        }

        public List<ClsPrdGroup> GetChildsAndSelf()
        {
            return GetChilds(0);
        }

        /// <summary>
        /// SELECT * returns columns in table order (ID, name, description, statuse, parentID, code,
        /// fullCode, pic, IsSpecial), which matches the positions LoadData reads.
        /// </summary>
        const string GetAllByPic = "SELECT * FROM WebPrdGroup2 WHERE pic NOT NULL AND pic<>''";
        /// <summary>
        /// Unlike GetAll, this includes inactive groups and applies no access filtering.
        /// </summary>
        internal static List<ClsPrdGroup> GetAllWithPics()
        {
            List<ClsPrdGroup> res;
            try
            {
                var cr = Database.GetRecordCursor(GetAllByPic);
                if (cr != null && cr.Count > 0)
                {
                    res = new List<ClsPrdGroup>(cr.Count);
                    cr.MoveToFirst();
                    do
                    {
                        res.Add(new ClsPrdGroup(cr));
                    } while (cr.MoveToNext());
                }
                else
                    res = new List<ClsPrdGroup>();
                cr?.Close();

            }
            catch (Exception ex)
            {
                res = new List<ClsPrdGroup>();
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
            return res;
        }
    }
}
