/*
 * Maps rows of the WebDepot table to ClsDepot objects and writes them back. An object is built
 * from a row id, from a cursor position while GetAll walks the rows whose statuse text is 'True',
 * or from explicit values. Save writes every column with INSERT OR REPLACE keyed on ID. Failures
 * in constructors, loaders and setters are logged and reported rather than thrown, so an object
 * whose load failed keeps its field initializers or whatever was set before the error.
 */
using System;
using System.Collections.Generic;
using Android.Database;
using Firebase.Crash;

namespace IXRIVAN.DAL
{
	class ClsDepot
	{
		/// <summary>
		/// Columns are declared VARCHAR, so the two flags are stored as the text of bool.ToString
		/// ("True" or "False"), which LoadData reads back with bool.Parse and GetAll matches
		/// literally.
		/// </summary>
		public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebDepot (ID INTEGER PRIMARY KEY,"
		                                       + "name VARCHAR,"
		                                       + "Description VARCHAR,"
		                                       + "statuse VARCHAR,"
		                                       + "Manfi VARCHAR );";

	    /// <summary>
	    /// These defaults remain when no row is loaded: Id 0, empty texts and both flags true.
	    /// </summary>
	    private short _id = 0;
	    private string _name = "";
	    private string _description = "";
	    private bool _statuse = true;
	    private bool _manfi = true;
		#region CTor

		/// <summary>
		/// Used by GetAll while it walks a cursor; the index must follow the order described on
		/// LoadData(ICursor, int).
		/// </summary>
		private ClsDepot(ICursor cr, int index)
	    {
	        try
	        {
	            LoadData(cr, index);
	        }
	        catch (Exception ex)
	        {
	            Loger.StartLog(ex, "");
	            FirebaseCrash.Report(ex);
	        }
	    }

	    public ClsDepot(short id)
	    {
	        try
	        {
	            LoadData(id);
	        }
	        catch (Exception ex)
	        {
	            Loger.StartLog(ex, "");
	            FirebaseCrash.Report(ex);
	        }
	    }

	    public ClsDepot(short id, string name, string description, bool statuse, bool manfi)
	    {
	        try
	        {
	            _id = id;
	            Name = name;
                Description = description;
                Statuse = statuse;
	            Manfi = manfi;
	        }
	        catch (Exception ex)
	        {
	            Loger.StartLog(ex, "");
	            FirebaseCrash.Report(ex);
	        }
	    }

	    #endregion

		#region Members

	    /// <summary>
	    /// The short id is appended to the query text, so it adds only digits and an optional minus
	    /// sign. alertFlag holds the last step reached, so the log shows where a failure occurred.
	    /// </summary>
	    private void LoadData(short id)
	    {
	        var alertFlag = 0;
	        const string query = "Select ID,name,Description,statuse,Manfi from WebDepot where ID=";
	        try
	        {
	            alertFlag = 1;
	            alertFlag = 2;
	            alertFlag = 3;
	            var cr = Database.GetRecordCursor(query + id);
	            alertFlag = 4;
	            LoadData(cr, 0);
	            alertFlag = 5;
	            cr.Close();
	            cr.Dispose();
	            alertFlag = 6;
	        }
	        catch (Exception ex)
	        {
	            Loger.StartLog(ex, "ID:" + id + " Line:" + alertFlag + "/short ID/" + query + id);
	            FirebaseCrash.Report(ex);
	        }
	    }

	    /// <summary>
	    /// Reads the row at index into this object. The cursor moves to the first row for index 0
	    /// or less and otherwise advances by one, so callers must visit indices in order from 0, as
	    /// GetAll does; going from 0 straight to 2 would read row 1. A null cursor, an empty or
	    /// column-less cursor and an out-of-range index leave the fields unchanged.
	    /// </summary>
	    private void LoadData(ICursor cr, int index)
	    {
	        int alertFlag = 0;
	        try
	        {
	            alertFlag = 1;
	            if (cr == null) return;
	            alertFlag = 2;
	            if (cr.Count == 0) return;
	            alertFlag = 3;
	            if (cr.ColumnCount == 0) return;
	            alertFlag = 4;
	            if (index >= cr.Count) return;
	            alertFlag = 5;
	            if (index <= 0) cr.MoveToFirst(); else cr.MoveToNext();
	            alertFlag = 6;
	            _id = cr.GetShort(0);
	            alertFlag = 7;
	            Name = cr.GetString(1);
	            alertFlag = 8;
	            Description = cr.GetString(2);
	            alertFlag = 9;
                // bool.Parse accepts only "True" or "False", ignoring case and surrounding
                // whitespace; other text throws, so the flag and any later columns keep their
                // previous values.
                Statuse = bool.Parse(cr.GetString(3));
	            alertFlag = 10;
                Manfi = bool.Parse(cr.GetString(4));
	            alertFlag = 11;
	        }
	        catch (Exception ex)
	        {
	            Loger.StartLog(ex, alertFlag + "/ID:" + Id + "/Index:" + index + "/Android.Database.ICursor cr, int index");
	            FirebaseCrash.Report(ex);
	        }
	    }

	    /// <summary>
	    /// Returns an empty list when the cursor is null or has no rows, and null if anything
	    /// throws, so callers must handle both.
	    /// </summary>
	    public static List<ClsDepot> GetAll()
	    {
	        try
	        {
	            List<ClsDepot> retList = new List<ClsDepot>();
	            // Concatenating true yields statuse='True', the same text Save writes for a true
	            // flag.
	            ICursor cr =
	                Database.GetRecordCursor(
	                    "Select ID,name,Description,statuse,Manfi from WebDepot where statuse='" + true +
	                    "'");
	            if (cr == null)
	                return retList;
	            if (cr.Count > 0 && cr.ColumnCount > 0)
	                for (int i = 0; i < cr.Count; i++)
	                    retList.Add(new ClsDepot(cr, i));
	            cr.Close();
	            cr.Dispose();
	            return retList;
	        }
	        catch (Exception ex)
	        {
	            Loger.StartLog(ex, "");
	            FirebaseCrash.Report(ex);
	            return null;
	        }
	    }

		/// <summary>
		/// Single quotes in Name and Description are doubled so the SQL literal stays closed, e.g.
		/// O'Neil becomes O''Neil; a null text adds an empty string. The returned value reflects
		/// only whether an exception was thrown.
		/// </summary>
		public bool Save()
		{
		    bool retValue;
		    try
		    {
		        Database
		            .ExecuteQuery("INSERT OR REPLACE INTO WebDepot (ID,name,Description,statuse,Manfi) values('" + Id + "','" +
		                          Name?.Replace("'", "''") + "','" + Description?.Replace("'", "''") + "','" + Statuse + "','" + Manfi + "')");
		        retValue = true;
		    }
		    catch (Exception ex)
		    {
		        Loger.StartLog(ex, "");
		        FirebaseCrash.Report(ex);
		        retValue = false;
		    }
		    return retValue;


		}
		#endregion

		#region Properties
		public short Id => _id;

	    public string Name
		{
			get
			{
			    return _name;
			}
		    set
		    {
		        try
		        {
		            // Stores the result of Text.FixString; if that throws, the previous name
		            // stays.
		            _name = Text.FixString(value);
		        }
		        catch (Exception ex)
		        {
		            Loger.StartLog(ex, "");
		            FirebaseCrash.Report(ex);
		        }
		    }
		}

	    public bool Statuse
		{
			get
			{
			    return _statuse;
			}
		    set
		    {
		        _statuse = value;
		    }
		}

	    public bool Manfi
		{
			get
			{
			    return _manfi;
			}
		    set
		    {
		        _manfi = value;
		    }
		}

		public String Description
	    {
	        get
	        {
	            return _description;
	        }
	        set
	        {
	            try
	            {
	                _description = Text.FixString(value);
	            }
	            catch (Exception ex)
	            {
	                Loger.StartLog(ex, "");
	                FirebaseCrash.Report(ex);
	            }
	        }
	    }
	    #endregion
	}
}
