/*
 * Builds a summary of debit notes in the same way as the credit note view model, but over the
 * DebitNote table and getDebitNotes from the report service. A local read fills DebitNotes and
 * HeaderVisibility, a remote call replaces the cached rows for the chosen dates, and a second
 * local read publishes the refreshed groups.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Xamarin.Forms;

namespace FenviLix
{
	public class DebitNoteViewModel: INotifyPropertyChanged
	{
		SQLite.SQLiteConnection db;
		bool headerVisibility;

		public DebitNoteViewModel ()
		{
			db = DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);
			this.headerVisibility = true;
		}
		List<DebitNoteMaster> debitNotes = new List<DebitNoteMaster> ();

		public bool HeaderVisibility {
			get { 
				return this.headerVisibility;
			}
			set { 
				// Raises PropertyChanged only when the value actually changes, so repeated
				// refreshes with the same visibility do not notify bindings.
				if (headerVisibility == value) {
					return;
				} else {
					headerVisibility = value;
					OnPropertyChanged ("HeaderVisibility");
				}
			}
		}

		public List<DebitNoteMaster> DebitNotes {
			get {
				return this.debitNotes;
			}
			set {
				this.debitNotes = value;
				// Unlike HeaderVisibility, this raises PropertyChanged on every assignment, even
				// when the same list is assigned again.
				OnPropertyChanged ("DebitNotes");
			}
		}

		public async System.Threading.Tasks.Task getDebitNotes (DateTime fromDate, DateTime toDate)
		{
			try {
				await GetLocalReport ();
				await GetRemoteReport (fromDate, toDate);
				await GetLocalReport ();
			} catch (Exception ex) {
				Xamarin.Insights.Report (ex);
			}
		}

		public async System.Threading.Tasks.Task GetLocalReport ()
		{
			List<DebitNoteMaster> adjustments = new List<DebitNoteMaster> ();
			// Each distinct ADJ_REASON becomes one DebitNoteMaster. Its DocCount is the number of
			// rows in that group, and its Amount is their NETVALUE converted to double and summed.
			var creditNotesCategory = db.Table<DebitNote> ()
				.GroupBy(distinct=>distinct.ADJ_REASON)
				.Select (d => d);
			foreach (var category in creditNotesCategory) {
				var localPurchaseMaster = new DebitNoteMaster ();
				var docCount = 0;
				foreach (var row in category) {
					docCount += 1;
					localPurchaseMaster.ReasonCode = row.ADJ_REASON;
					localPurchaseMaster.DocCount = docCount;
					localPurchaseMaster.Amount = localPurchaseMaster.Amount + Convert.ToDouble(row.NETVALUE);
					localPurchaseMaster.DebitNotes.Add (row);
				}
				adjustments.Add (localPurchaseMaster);
			}

			// Two groups of 4 and 1 notes worth 100 and 20 produce a third "All" row with 5 docs
			// and 120. That row holds every row from both groups.
			if (adjustments.Count > 1) {
				int total_DocCount = 0;
				double total_Amount = 0;
				var localPurchaseMaster = new DebitNoteMaster ();
				foreach (var adjustment in adjustments) {
					total_DocCount = total_DocCount + adjustment.DocCount;
					total_Amount = total_Amount + adjustment.Amount;
					foreach (var row in adjustment.DebitNotes) {
						localPurchaseMaster.DebitNotes.Add (row);
					}
				}
				localPurchaseMaster.ReasonCode = "All";
				localPurchaseMaster.DocCount = total_DocCount;
				localPurchaseMaster.Amount = total_Amount;
				adjustments.Add (localPurchaseMaster);
				DebitNotes = adjustments;
				HeaderVisibility = adjustments.Count > 0 ? true : false;
			} else {
				DebitNotes = adjustments;
				HeaderVisibility = adjustments.Count > 0 ? true : false;
			}
		}

		public async System.Threading.Tasks.Task GetRemoteReport (DateTime fromDate, DateTime toDate)
		{
			var debitNotes = await ReportServices.getDebitNotes(fromDate, toDate);

			// A null result keeps the old cache; a non-null list clears the table before
			// inserting.
			if (debitNotes == null) {
				return;
			}
			db.DeleteAll<DebitNote> ();
			foreach (var debitNote in debitNotes) {
				db.Insert (debitNote);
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
