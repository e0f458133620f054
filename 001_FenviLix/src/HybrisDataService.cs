/*
 * Stores and reads single-row login and change-password records in the "dealerapp" SQLite database
 * through static helpers. Each insert creates its table if needed, clears it and adds one row, so
 * these helpers keep at most one row per table. The get methods also create the table, so a fresh
 * database returns null instead of failing. The remove methods turn a failed delete into a false
 * result. The token classes are plain holders for token fields.
 */
using System;
using System.Linq;
using SQLite;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using FenviLix.Models.HybrisDataModels;

namespace FenviLix
{
	class SQLHelper
	{
		/// <summary>
		/// Clearing before inserting leaves exactly one row holding these credentials.
		/// </summary>
		public static void InsertDetail(string username, string password, string appcid)
		{
			SQLiteConnection conn=DependencyService.Get<ISQLite>().GetConnection("dealerapp");

			conn.CreateTable<RegistraionInfo>();
			//Delete all items
			conn.DeleteAll<RegistraionInfo>();
			//INSERT
			var info = new RegistraionInfo
			{
				USERNAME = username,
				PASSWORD = password,
				APPCID = appcid,
			};
			
			conn.Insert(info);

		}
		/// <summary>
		/// Same clear-then-insert pattern, storing only the appcid.
		/// </summary>
		public static void CPInsertDetail( string appcid)
		{
			SQLiteConnection conn=DependencyService.Get<ISQLite>().GetConnection("dealerapp");

			conn.CreateTable<ChangePwdReg>();
			//Delete all items
			conn.DeleteAll<ChangePwdReg>();
			//INSERT
			var info = new ChangePwdReg
			{
			APPCID = appcid,
			};

			conn.Insert(info);

		}
		/// <summary>
		/// Returns the single stored row from InsertDetail, or null if the table is empty or
		/// opening it fails.
		/// </summary>
		public static RegistraionInfo GetDetail()
		{
			SQLiteConnection defaultConn = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
			TableQuery<RegistraionInfo> user;
			try
			{
				 SQLiteConnection conn=DependencyService.Get<ISQLite>().GetConnection("dealerapp");

				conn.CreateTable<RegistraionInfo>();
				 user = conn.Table<RegistraionInfo>();
			}
			catch(Exception e)
			{
				return null;
			}
			return user.FirstOrDefault();
			
		}
		public static ChangePwdReg CPGetDetail()
		{
			SQLiteConnection defaultConn1 = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
			TableQuery<ChangePwdReg> user1;
			try
			{
				SQLiteConnection conn=DependencyService.Get<ISQLite>().GetConnection("dealerapp");

				conn.CreateTable<ChangePwdReg>();
				user1 = conn.Table<ChangePwdReg>();
			}
			catch(Exception e)
			{
				return null;
			}
			return user1.FirstOrDefault();

		}

		/// <summary>
		/// Returns false instead of throwing when the delete fails; the table itself is kept.
		/// </summary>
		public static bool RemoveDetail()
		{
			SQLiteConnection conn=DependencyService.Get<ISQLite>().GetConnection("dealerapp");
			bool Removed=true;
			try {
				
				conn.DeleteAll<RegistraionInfo>();
			}
			catch(Exception e) {

				Removed=false;
			}
			return Removed;
			
		}

		public static bool CPRemoveDetail()
		{
			SQLiteConnection conn=DependencyService.Get<ISQLite>().GetConnection("dealerapp");
			bool Removed=true;
			try {

				conn.DeleteAll<ChangePwdReg>();
			}
			catch(Exception e) {

				Removed=false;
			}
			return Removed;

		}
	}
	
	/// <summary>
	/// Public properties map to the SQLite columns of the stored login row.
	/// </summary>
	class RegistraionInfo
	{
		public string USERNAME { get; set; }
		public string PASSWORD { get; set; }
		public string APPCID { get; set; }
	}
	class ChangePwdReg
	{
		public string APPCID { get; set; }
	}
	public class HybrisBearerToken
	{
		public string access_token { get; set;}
		public string token_type { get; set;}
		public  int expires_in { get; set;}
		public string scope { get; set;}
		
	}
	/// <summary>
	/// Same fields as HybrisBearerToken plus refresh_token.
	/// </summary>
	public class HybrisAccessToken
	{
		public string access_token { get; set;}
		public string refresh_token { get; set;}
		public string token_type { get; set;}
		public  int expires_in { get; set;}
		public string scope { get; set;}

	}
}
