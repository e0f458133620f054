/*
 * Opens SQLite databases stored as "<name>.db3" in the app's documents folder and caches their
 * connections in static fields. The default "dealerapp" database gets one connection for the whole
 * process, created along with its product, shade, cart and reference tables. Any other name uses a
 * second slot that holds one connection at a time. That connection is replaced whenever a
 * different path is requested, and it gets its tables from CreateTables. Any failure shows an
 * error dialog and returns null.
 */
using System;
using System.IO;
using SQLite;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Models.OrderBooking;

namespace FenviLix.Droid
{
	public class SQLite_Android : ISQLite
	{
		private static SQLiteConnection defaultConn = null;
		private static SQLiteConnection dealerConn = null;

		public SQLiteConnection GetConnection(string dbName = "dealerapp")
		{
			try
			{
				var sqliteFilename = dbName + ".db3";
				string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments); // Documents folder
				string path = Path.Combine(documentsPath, sqliteFilename);

				// Equals is case-sensitive, so "DealerApp" would take the second slot.
				if (dbName.Equals("dealerapp"))
				{
					if (defaultConn == null)
					{
						defaultConn = new SQLiteConnection(path, true);
						defaultConn.CreateTable<Attribs>();
						defaultConn.CreateTable<DealerAttributes>();
						defaultConn.CreateTable<ParentSister>();
						defaultConn.CreateTable<ProductShadeMaster>();
						defaultConn.CreateTable<Product>();
						defaultConn.CreateTable<Shade>();
						defaultConn.CreateTable<SSProductShadeMaster>();
						defaultConn.CreateTable<SSProduct>();
						defaultConn.CreateTable<SSShade>();
						defaultConn.CreateTable<STRLOC_PRIORITY>();
						defaultConn.CreateTable<CartTemplate>();
						defaultConn.CreateTable<CartItem>();
						defaultConn.CreateTable<PaymentTerms>();
                        defaultConn.CreateTable<STPData>();
                        defaultConn.CreateTable<ContractorData>();
                        defaultConn.CreateTable<SpectraProd>();
                        defaultConn.CreateTable<SpectraShade>();
                    }
					return defaultConn;
				}
				else
				{
					// Switching back and forth between two other names reopens a connection on
					// every switch, because only the last path is cached.
					if (dealerConn == null || dealerConn.DatabasePath != path)
					{
						dealerConn = new SQLiteConnection(path, true);
						CreateTables(dealerConn);
					}
					return dealerConn;
				}
			}
			catch (Exception)
			{
				DialogService.ShowError("DB problem, Please re-launch application!", 2000);
				return null;
			}
		}

		/// <summary>
		/// CreateTable only adds tables or columns that are missing, so running it again on a
		/// reopened file keeps existing rows.
		/// </summary>
		public void CreateTables(SQLiteConnection conn)
		{
			conn.CreateTable<OverDue>();
			conn.CreateTable<Dashboard>();
			conn.CreateTable<Alert>();
			conn.CreateTable<OrderH>();
			conn.CreateTable<Order>();
			conn.CreateTable<AccountDetail>();
			conn.CreateTable<Account>();
			conn.CreateTable<Account1>();
			conn.CreateTable<Invoice>();
			conn.CreateTable<SalesReport>();
			conn.CreateTable<Schemes>();
			conn.CreateTable<CreditNote>();
			conn.CreateTable<DebitNote>();
			conn.CreateTable<MaterialReturn>();
			conn.CreateTable<BlankCheque>();
			conn.CreateTable<LastUpdated>();
            conn.CreateTable<BusinessLine>();
			conn.CreateTable<DealerAttributes>();
            conn.CreateTable<STPData>();
            conn.CreateTable<ContractorData>();
            conn.CreateTable<SpectraProd>();
            conn.CreateTable<SpectraShade>();
        }
	}
}
