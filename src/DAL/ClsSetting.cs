/*
 * Stores named text settings in the Setting table, with names normalised (FixString, trim, lower
 * case) so lookups and writes hit the same row. Loading a setting by name also counts the read in
 * RptSettings, a static list of per-name read counts shared across threads and guarded by lck.
 * Once any name's count passes 200, the most-read entry is logged through Loger and dropped from
 * the list. Load errors are logged and reported to Firebase instead of being thrown, so a failed
 * load leaves Value empty.
 */
using Android.Database;
using IXRIVAN.Info;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IXRIVAN.DAL
{
	class ClsSetting
	{
		public const string TableName = "Setting";
		public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS Setting (Name VARCHAR PRIMARY KEY,Value VARCHAR);";
		public const string SettingsNameIndex = "CREATE INDEX IF NOT EXISTS settings_name_idx ON Setting([Name])";
		public const string AndroidPrefix = "Android_";

		private string _name = "";
		public string Value { get; set; } = "";

		#region constructoors
		private ClsSetting(ICursor cr)
		{
			LoadData(cr);
		}

		static readonly object lck = new object();
		public class RptSettings
		{
			public RptSettings(string name)
			{
				Name = name;
				Count = 1;
			}

			public int Count { get; set; }

			public string Name { get; set; }

			public static List<RptSettings> Lst = new List<RptSettings>();

			/// <summary>
			/// Returns 0 the first time a name is seen and the new count for each repeat, e.g. a
			/// second read returns 2; temp records how far the code got and is written into the log
			/// message if an exception occurs.
			/// </summary>
			public static int Add(String name)
			{
				int temp = 0;
				if (String.IsNullOrEmpty(name))
					temp = 0;
				try
				{
					temp = 1;
					lock (lck)
					{
						for (int i = 0; i < Lst.Count; i++)
						{
							temp = 2;
							if (Lst[i].Name == name)
							{
								temp = 3;
								Lst[i].Count += 1;
								temp = 5;
								// Runs while lck is still held; C# lock is re-entrant, so the
								// nested lock in ReportToNpWebServices does not block.
								ReportToNpWebServices();
								temp = 6;
								return Lst[i].Count;
							}
						}
						temp = 7;
						Lst.Add(new RptSettings(name));
					}
					temp = 8;
					return 0;
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex, "ReportToNPWebServices line:" + temp);
					Firebase.Crash.FirebaseCrash.Report(ex);
					return 0;
				}
			}

			/// <summary>
			/// Does nothing until some entry exceeds 200 reads; then the entry with the highest
			/// count is removed, so its counting starts over at 1 on the next read, and a log entry
			/// with its name and count is written.
			/// </summary>
			private static void ReportToNpWebServices()
			{
				try
				{
					lock (lck)
					{
						if (Lst.Count <= 0)
							return;
						if (Lst.Where(e => e.Count > 200).ToList().Count <= 0)
							return;
						var temp = Lst.OrderByDescending(e => e.Count).ToList()[0];
						Lst = Lst.Where(e => e.Name != temp.Name).ToList();
						Loger.StartLog(new Exception("استفاده بیش از اندازه از تنظیمات" + temp.Name + "/Count:" + temp.Count), temp.Name + " / Count:" + temp.Count);
					}
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex, "ReportToNPWebServices");
					Firebase.Crash.FirebaseCrash.Report(ex);
				}
			}
		}

		public ClsSetting(string name)
		{
			try
			{
				// Normalised here so the read count and the lookup use the same key.
				name = Text.FixString(name.Trim().ToLower());
				RptSettings.Add(name);
				LoadData(name);
			}
			catch (Exception ex)
			{
				Loger.StartLog(ex);
				Firebase.Crash.FirebaseCrash.Report(ex);
			}
		}
		public ClsSetting(string name, string value)
		{
			Name = Text.FixString(name.Trim().ToLower());
			Value = value;
		}
		#endregion

		#region loaddata
		/// <summary>
		/// If no row matches, Name is still set and Value stays empty.
		/// </summary>
		private void LoadData(string name)
		{
			Name = name;
			ICursor cr = Database.GetRecordCursor("SELECT [Name],[Value] FROM [Setting] WHERE [Name]='" + Name.Replace("'", "''") + "'");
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
			try
			{
				if (cr == null)
					return;
				// Assigns the backing field directly, taking the stored name as-is without the
				// setter's normalisation.
				_name = cr.GetString(0);
				Value = cr.GetString(1);
			}
			catch (Exception ex)
			{
				Loger.StartLog(ex);
				Firebase.Crash.FirebaseCrash.Report(ex);
			}
		}
		/// <summary>
		/// Any failure while reading returns an empty list rather than a partial one.
		/// </summary>
		public static List<ClsSetting> GetAll()
		{
			try
			{
				ICursor cr = Database.GetRecordCursor("SELECT [Name],[Value] FROM [Setting] ");
				List<ClsSetting> ret;
				if (cr != null && cr.Count > 0)
				{
					ret = new List<ClsSetting>(cr.Count);
					cr.MoveToFirst();
					do
					{
						ret.Add(new ClsSetting(cr));
					} while (cr.MoveToNext());
				}
				else
					ret = new List<ClsSetting>();
				cr?.Close();
				cr?.Dispose();

				return ret;
			}
			catch (Exception ex)
			{
				Loger.StartLog(ex);
				Firebase.Crash.FirebaseCrash.Report(ex);
				return new List<ClsSetting>();
			}
		}
		#endregion

		#region Save
		public bool Save()
		{
			// Name is the primary key, so INSERT OR REPLACE updates an existing setting instead of
			// adding a duplicate.
			Database.ExecuteQuery("INSERT OR REPLACE INTO Setting ([Name],[Value]) values('" + Name.Replace("'", "''") + "','" + Value?.Replace("'", "''") + "')");
			return true;
		}

		public async Task<bool> SaveAsync()
		{
			// Same statement as Save, awaited through the asynchronous database call.
			await Database.ExecuteQueryAsync("INSERT OR REPLACE INTO Setting ([Name],[Value]) values('" + Name.Replace("'", "''") + "','" + Value?.Replace("'", "''") + "')");
			return true;
		}

		public static bool BulkSave(IEnumerable<ClsSetting> settings)
		{
			return Database.SaveAppSettings(settings);
		}

		#endregion

		#region Delete
		public static void DeleteUserAccId()
		{
			// Matches the lower-case form that every name takes after normalisation.
			Database.ExecuteQuery("DELETE FROM Setting WHERE Name='useraccid'");
		}

		#endregion

		#region Propertyies
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Normalises every assigned name, so names differing only in letter case or
				// surrounding spaces map to the same row.
				_name = Text.FixString(value).Trim().ToLower();
			}
		}
		#endregion

	}
}
