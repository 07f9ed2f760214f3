/*
 * Maps rows of the WebCusGroup SQLite table to customer-group objects: constructors fill an
 * instance from one row by id or from a cursor row, Save writes one row back, and GetAll returns
 * the active groups after a permission filter. Booleans are stored as their text form
 * ("True"/"False") and read back with bool.Parse, so Save and LoadData must keep the same column
 * order and format.
 */
using Android.Database;
using IXRIVAN.Info;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRIVAN.DAL
{
	class ClsCusGroup
	{
		public const string TableName = "WebCusGroup";
		public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebCusGroup (ID INTEGER PRIMARY KEY,name VARCHAR,description VARCHAR, statuse VARCHAR, IsSpecial VARCHAR);";

		#region Properties
		public string Name { get; set; } = "";
		public string Description { get; set; } = "";
		public bool Status { get; set; } = true;	
		#endregion

		#region Constructors
		/// <summary>
		/// Reads the current row of an already positioned cursor; GetAll moves the cursor and owns
		/// closing it.
		/// </summary>
		private ClsCusGroup(ICursor cr)
		{
			LoadData(cr);
		}
		public ClsCusGroup(int id)
		{
			LoadData(id);
		}
		public ClsCusGroup(int id, string name, string description, bool statuse)
		{
			Id = id;
			Name = name;
			Description = description;
			Status = statuse;
		}
		#endregion

		#region LoadData
		private void LoadData(int id)
		{
			// When no row has this id, nothing is loaded and the defaults remain: Id 0, Name "",
			// Status true.
			ICursor cr = Database.GetRecordCursor("Select ID,name,description,statuse,IsSpecial from WebCusGroup where ID=" + id + "");
			if (cr != null && cr.Count > 0)
			{
				cr.MoveToFirst();
				LoadData(cr);
			}
			cr?.Close();
			cr?.Dispose();
		}
		private void LoadData(ICursor cr)
		{
			if (cr == null)
				return;
			Id = cr.GetInt(0);
			Name = cr.GetString(1);
			Description = cr.GetString(2);
			// bool.Parse accepts only true/false text, which is what Save writes for Status and
			// IsSpecial.
			Status = bool.Parse(cr.GetString(3));
			IsSpecial = bool.Parse(cr.GetString(4));
		}
		#endregion

		#region Methods
		public static List<ClsCusGroup> GetAll()
		{
			List<ClsCusGroup> ret;
			// Concatenating true yields the text 'True', so only rows saved with Status true are
			// returned.
			ICursor cr = Database.GetRecordCursor("Select ID,name,description,statuse,IsSpecial from WebCusGroup where statuse='" + true + "'");
			if (cr != null && cr.Count > 0)
			{
				ret = new List<ClsCusGroup>(cr.Count);
				cr.MoveToFirst();
				do
				{
					ret.Add(new ClsCusGroup(cr));
				} while (cr.MoveToNext());
			}
			else
				ret = new List<ClsCusGroup>();
			cr?.Close();
			cr?.Dispose();
			return ApplyPermissions(ret);
		}
		public bool Save()
		{
			// INSERT OR REPLACE overwrites any existing row with the same ID; single quotes in
			// Name and Description are doubled so they stay inside the SQL string literals.
			Database.ExecuteQuery("INSERT OR REPLACE INTO WebCusGroup (ID,name,description,statuse, IsSpecial) values('" + Id + "','" + Name?.Replace("'", "''") + "','" + Description?.Replace("'", "''") + "','" + Status + "','" + IsSpecial + "')");
			return true;
		}

		public static bool BulkSave(IEnumerable<ClsCusGroup> groups)
		{
			return Database.SaveCustomerGroups(groups);
		}

		/// <summary>
		/// When Information.Dastrasi_AshkhasBekhosos is false, groups with IsSpecial set are
		/// removed; otherwise the list is returned unchanged.
		/// </summary>
		private static List<ClsCusGroup> ApplyPermissions(List<ClsCusGroup> cusGroup)
		{
			if (!Information.Dastrasi_AshkhasBekhosos)
			{
				cusGroup = cusGroup.Where(x => !x.IsSpecial).ToList();
			}

			return cusGroup;
		}
		#endregion

		#region Fields
		public int Id { get; private set; }
		public bool IsSpecial { get; set; }
		#endregion

		#region Overrides
		public override string ToString()
		{
			return Name;
		}
		#endregion
	}
}
