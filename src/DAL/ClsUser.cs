/*
 * Represents a user row of the SQLite table User_, loaded by code and password, by id, or as the
 * list of active users, and written back with INSERT OR REPLACE. Passwords are stored as
 * "salt:hash" strings made by HashPass, and login compares a fresh hash rather than the stored
 * text. Every row read through the cursor loader also replaces a static cached copy of the last
 * user, which the id constructor reuses when the id matches. The two access flags come from
 * settings keyed by "US" or "UK" plus the id, each cached in static strings for one id at a time.
 */
using Android.Database;
using System;
using System.Collections.Generic;

namespace IXRIVAN.DAL
{
	class ClsUser
	{
		public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS User_ (ID INTEGER PRIMARY KEY,Name VARCHAR,Pass VARCHAR , Description VARCHAR,Statuse VARCHAR ,DepotID INTEGER, Code VARCHAR,IDBank1 INTEGER ,IDBank2 INTEGER ,IDBank3 INTEGER ,IDBank4 INTEGER ,SandoghID Integer);";

		/// <summary>
		/// Last user read by the cursor loader, shared by all instances.
		/// </summary>
		private static ClsUser _cls = null;
		private static string _accessAllSandoghsName = "";
		private static string _accessAllSandoghsVal = "";

		private static string _accessAllBanksName = "";
		private static string _accessAllBanksVal = "";

		#region Properties
		public string Name { get; set; } = "";
		public string Pass { get; set; } = "";		
		public string Description { get; set; } = "";
		public bool Status { get; set; } = true;
		public string Code { get; set; } = "";
		#endregion

		#region Constructors
		public ClsUser(string code, string pass)
		{
			LoadData(code, pass);
		}
		public ClsUser(int id, string name, string pass, String description, bool statuse, int depotId, String code, int idBank1, int idBank2, int idBank3, int idBank4, int sandoghId)
		{
			Id = id;
			Name = name;
			Pass = pass;
			Description = description;
			Status = statuse;
			DepotId = depotId;
			Code = code;
			_idBank1 = idBank1;
			_idBank2 = idBank2;
			_idBank3 = idBank3;
			_idBank4 = idBank4;
			_sandoghId = sandoghId;
		}
		private ClsUser(ICursor cr, int index)
		{
			LoadData(cr, index);
		}
		public ClsUser(int id)
		{
			// On a cache hit the fields are copied and no query runs; otherwise the row is read,
			// which also refreshes the cache.
			if (_cls != null && _cls.Id == id)
			{
				Code = _cls.Code;
				DepotId = _cls.DepotId;
				Description = _cls.Description;
				Id = _cls.Id;
				IdBank1 = _cls.IdBank1;
				IdBank2 = _cls.IdBank2;
				IdBank3 = _cls.IdBank3;
				IdBank4 = _cls.IdBank4;
				Name = _cls.Name;
				Pass = _cls.Pass;
				SandoghId = _cls.SandoghId;
				Status = _cls.Status;
			}
			else
				LoadData(id);
		}
		#endregion

		#region LoadData
		private void LoadData(string code, string pass)
		{
			// The password is stored salted and hashed, so it is checked here, not in the query.
			ICursor cr = Database.GetRecordCursor("Select ID,Name,Pass,Description,Statuse,DepotID,Code,IDBank1,IDBank2,IDBank3,IDBank4,SandoghID  from User_ where Code=?", code ?? "");
			// Several rows may share a code, so each is tried in turn and the first whose hash
			// matches is kept.
			for (int i = 0; cr != null && i < cr.Count; i++)
			{
				LoadData(cr, i);
				// HashPass reuses the salt held in the stored value, so the same password yields
				// exactly the stored string.
				if (HashPass(pass, Pass) == Pass)
					break;
				// Resetting Id after a mismatch means a nonzero Id after the loop marks a
				// successful login.
				Id = 0;
			}
			cr?.Close();
			cr?.Dispose();
		}
		private void LoadData(int id)
		{
			ICursor cr = Database.GetRecordCursor("Select ID,Name,Pass,Description,Statuse,DepotID,Code,IDBank1,IDBank2,IDBank3,IDBank4,SandoghID  from User_ where ID=" + id + "");
			LoadData(cr, 0);
			cr.Close();
			cr?.Dispose();
		}
		private void LoadData(ICursor cr, int index)
		{
			if (cr == null)
				return;
			try
			{
				if (cr.Count == 0)
					return;
			}
			catch (Exception)
			{
				return;
			}

			if (cr.ColumnCount == 0)
				return;
			if (index >= cr.Count)
				return;
			// Index 0 moves to the first row and any other index moves one row on, so callers must
			// pass 0, 1, 2 and so on in order.
			if (index <= 0)
				cr.MoveToFirst();
			else
				cr.MoveToNext();
			Id = cr.GetInt(0);
			Name = cr.GetString(1);
			Pass = cr.GetString(2);
			Description = cr.GetString(3);
			// Save writes Status as "True" or "False", which bool.Parse reads back.
			Status = bool.Parse(cr.GetString(4));
			DepotId = cr.GetInt(5);
			Code = cr.GetString(6);
			int.TryParse(cr.GetString(7), out _idBank1);
			int.TryParse(cr.GetString(8), out _idBank2);
			int.TryParse(cr.GetString(9), out _idBank3);
			int.TryParse(cr.GetString(10), out _idBank4);
			int.TryParse(cr.GetString(11), out _sandoghId);
			// Built with the field-by-field constructor, which reads nothing, so refreshing the
			// cache does not recurse.
			_cls = new ClsUser(Id, Name, Pass, Description, Status, DepotId, Code, _idBank1, _idBank2, _idBank3, _idBank4, _sandoghId);
		}
		#endregion

		#region Methods
		public static List<ClsUser> GetAll()
		{
			var ret = new List<ClsUser>();
			// true is written into the query text as "True", the same form Save stores.
			ICursor cr = Database.GetRecordCursor("Select ID,Name,Pass,Description,Statuse,DepotID,Code,IDBank1,IDBank2,IDBank3,IDBank4,SandoghID  from User_ where Statuse='" + true + "'");
			if (cr == null)
				return ret;
			for (int i = 0; i < cr.Count; i++)
				ret.Add(new ClsUser(cr, i));
			cr.Close();
			cr?.Dispose();
			return ret;
		}
		public bool Save()
		{
			// Pass goes through HashPass with no stored value, so a new random salt is drawn and
			// the stored string differs on every save, even for an unchanged password.
			Database.ExecuteQuery("INSERT OR REPLACE INTO User_ (ID,Name,Pass,Description,Statuse,DepotID,code,IDBank1,IDBank2,IDBank3,IDBank4,SandoghID ) values('" + Id + "','" + Name?.Replace("'", "''") + "','" + HashPass(Pass, null) + "','" + Description?.Replace("'", "''") + "','" + Status + "','" + DepotId + "','" + Code?.Replace("'", "''") + "','" + IdBank1 + "','" + IdBank2 + "','" + IdBank3 + "','" + IdBank4 + "','" + SandoghId + "')");
			return true;
		}

		/// <summary>
		/// PBKDF2 of the password with the salt of <paramref name="stored"/> ("salt:hash" in
		/// base64), or with a new random salt when it holds none.
		/// </summary>
		internal static string HashPass(string pass, string stored)
		{
			byte[] salt = null;
			try
			{
				// A null stored value or one with no colon makes this throw (IndexOf gives -1),
				// which leaves salt null.
				salt = Convert.FromBase64String(stored.Substring(0, stored.IndexOf(':')));
			}
			catch (Exception)
			{
				// None stored, or a password stored before hashing: it matches nothing.
			}
			// A missing salt or one shorter than 8 bytes is replaced by 16 random bytes, so the
			// result cannot match an older stored value.
			if (salt == null || salt.Length < 8)
			{
				salt = new byte[16];
				using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
					rng.GetBytes(salt);
			}
			// 10000 iterations give a 32-byte key, returned after the salt's base64 and a colon.
			using (var kdf = new System.Security.Cryptography.Rfc2898DeriveBytes(pass ?? "", salt, 10000))
				return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(kdf.GetBytes(32));
		}
		#endregion

		#region Fields
		public int Id { get; private set; }
		public int DepotId { get; set; }
		private int _idBank1;
		private int _idBank2;
		private int _idBank3;
		private int _idBank4;
		private int _sandoghId;
		#endregion

		#region Fields override
		public int IdBank1
		{
			get => _idBank1;
			set => _idBank1 = value;
		}

		public int IdBank2
		{
			get => _idBank2;
			set => _idBank2 = value;
		}

		public int IdBank3
		{
			get => _idBank3;
			set => _idBank3 = value;
		}

		public int IdBank4
		{
			get => _idBank4;
			set => _idBank4 = value;
		}

		public int SandoghId
		{
			get => _sandoghId;
			set => _sandoghId = value;
		}

		public bool AccessAllSandoghs
		{
			get
			{
				bool ret = true;
				// The cache holds one id's value; if the setting was empty it is read again on
				// every call.
				if (_accessAllSandoghsName == "US" + Id && _accessAllSandoghsVal != "")
				{
					bool.TryParse(_accessAllSandoghsVal, out ret);
					return ret;
				}
				_accessAllSandoghsName = "US" + Id;
				_accessAllSandoghsVal = new ClsSetting(_accessAllSandoghsName).Value;
				// A missing or unparseable setting gives true, so access is granted by default.
				if (!bool.TryParse(_accessAllSandoghsVal, out ret))
					ret = true;

				return ret;
			}
		}

		public bool AccessAllBanks
		{
			get
			{
				bool ret = true;
				// Works like AccessAllSandoghs, with settings keyed "UK" plus the id and a cache
				// of its own.
				if (_accessAllBanksName == "UK" + Id && _accessAllBanksVal != "")
				{
					bool.TryParse(_accessAllBanksVal, out ret);
					return ret;
				}
				_accessAllBanksName = "UK" + Id;
				_accessAllBanksVal = new ClsSetting(_accessAllBanksName).Value;
				if (!bool.TryParse(_accessAllBanksVal, out ret))
					ret = true;

				return ret;
			}
		}
		#endregion

	}
}
