/*
 * Builds a summary of credit notes for a view. Rows cached in a local SQLite table are grouped by
 * adjustment reason into CreditNoteMaster totals, and a report service refreshes that cache for a
 * date range. getCreditNotes reads the cache, replaces it from the service, then reads it again,
 * so bound views get the cached list first and the refreshed one after. Changes to CreditNotes and
 * HeaderVisibility are announced through PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Xamarin.Forms;

namespace FenviLix
{
	public class CreditNoteViewModel: INotifyPropertyChanged
	{
		SQLite.SQLiteConnection db;
		bool headerVisibility;

		public CreditNoteViewModel ()
		{
			// The connection is chosen by the dealer code in effect when the view model is built,
			// and it is kept for the life of the view model.
			db = DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);
			this.headerVisibility = true;
		}
		List<CreditNoteMaster> creditNotes = new List<CreditNoteMaster> ();

		public bool HeaderVisibility {
			get { 
				return this.headerVisibility;
			}
			set { 
				if (headerVisibility == value) {
					return;
				} else {
					headerVisibility = value;
					OnPropertyChanged ("HeaderVisibility");
				}
			}
		}

		public List<CreditNoteMaster> CreditNotes {
			get {
				return this.creditNotes;
			}
			set {
				this.creditNotes = value;
				OnPropertyChanged ("CreditNotes");
			}
		}

		public async System.Threading.Tasks.Task getCreditNotes (DateTime fromDate, DateTime toDate)
		{
			try {
				// Exceptions from any of the three steps are reported and swallowed. If the remote
				// step fails, the list from the first local read stays bound.
				await GetLocalReport ();
				await GetRemoteReport (fromDate, toDate);
				await GetLocalReport ();
			} catch (Exception ex) {
				Xamarin.Insights.Report (ex);
			}
		}

		public async System.Threading.Tasks.Task GetLocalReport ()
		{
			List<CreditNoteMaster> adjustments = new List<CreditNoteMaster> ();
			var creditNotesCategory = db.Table<CreditNote> ()
				.GroupBy(distinct=>distinct.ADJ_REASON)
				.Select (d => d);
			foreach (var category in creditNotesCategory) {
				var localPurchaseMaster = new CreditNoteMaster ();
				var docCount = 0;
				foreach (var row in category) {
					docCount += 1;
					localPurchaseMaster.ReasonCode = row.ADJ_REASON;
					localPurchaseMaster.DocCount = docCount;
					localPurchaseMaster.Amount = localPurchaseMaster.Amount + Convert.ToDouble(row.NETVALUE);
					localPurchaseMaster.CreditNotes.Add (row);
				}
				adjustments.Add (localPurchaseMaster);
			}

			// A combined "All" row is appended only when there are at least two reasons. For
			// example, reason A with NETVALUE 10 and 5 and reason B with 3 give A (2 docs, 15), B
			// (1 doc, 3) and All (3 docs, 18). With a single reason, no total row is added.
			if (adjustments.Count > 1) {
				int total_DocCount = 0;
				double total_Amount = 0;
				var localPurchaseMaster = new CreditNoteMaster ();
				foreach (var adjustment in adjustments) {
					total_DocCount = total_DocCount + adjustment.DocCount;
					total_Amount = total_Amount + adjustment.Amount;
					foreach (var row in adjustment.CreditNotes) {
						localPurchaseMaster.CreditNotes.Add (row);
					}
				}
				localPurchaseMaster.ReasonCode = "All";
				localPurchaseMaster.DocCount = total_DocCount;
				localPurchaseMaster.Amount = total_Amount;
				adjustments.Add (localPurchaseMaster);
				CreditNotes = adjustments;
				HeaderVisibility = adjustments.Count > 0 ? true : false;
			} else {
				CreditNotes = adjustments;
				HeaderVisibility = adjustments.Count > 0 ? true : false;
			}
		}

		public async System.Threading.Tasks.Task GetRemoteReport (DateTime fromDate, DateTime toDate)
		{
			var creditNotes = await ReportServices.getCreditNotes(fromDate, toDate);

			// A null result leaves the cached rows untouched, while any non-null list, even an
			// empty one, replaces the whole table.
			if (creditNotes == null) {
				return;
			}
			db.DeleteAll<CreditNote> ();
			foreach (var creditNote in creditNotes) {
				db.Insert (creditNote);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;


		void OnPropertyChanged (string propertyName)
		{  
			if (PropertyChanged != null) {
				PropertyChanged.Invoke (this, new PropertyChangedEventArgs (propertyName));
			}
		}

	}
}
