/*
 * Shows material returns for a date range. Rows come from a local SQLite table without grouping,
 * and the table is refreshed from the report service. getMaterialReturns reads the cache, replaces
 * it remotely, then reads again; failures are reported and swallowed.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using SQLite;
using Xamarin.Forms;

namespace FenviLix {
	public class MaterialReturnViewModel: INotifyPropertyChanged {
		SQLite.SQLiteConnection db;
		bool headerVisibility;



		List<MaterialReturn> _materialReturns = new List<MaterialReturn> ();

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

		public List<MaterialReturn> MaterialReturns {
			get {
				return this._materialReturns;
			}
			set { 
				// Assigning the same list reference raises no notification. GetLocalReport always
				// builds a new list, so each of its calls notifies.
				if (this._materialReturns == value) {
					return;
				}
				this._materialReturns = value;
				OnPropertyChanged ("MaterialReturns");
			}
		}

		public MaterialReturnViewModel ()
		{
			this.db = DependencyService.Get<ISQLite> ().GetConnection (DealerInfo.dealerCode);
			this.headerVisibility = true;
		}

		public async System.Threading.Tasks.Task getMaterialReturns (DateTime fromDate, DateTime toDate)
		{
			try {
				await this.GetLocalReport ();
				await this.GetRemoteReport (fromDate, toDate);
				await this.GetLocalReport ();

			} catch (Exception ex) {
				Xamarin.Insights.Report (ex);
			}
		}

		public async System.Threading.Tasks.Task GetLocalReport ()
		{
			List<MaterialReturn> materialReturns = new List<MaterialReturn> ();
			// Copies every cached row into a fresh list.
			using (var locals = db.Table<MaterialReturn> ().GetEnumerator ()) {
				while (locals.MoveNext ()) {
					var local = locals.Current;
					materialReturns.Add (local);
				}
			}
			MaterialReturns = materialReturns;
			// The header is shown only when at least one return is cached.
			HeaderVisibility = materialReturns.Count > 0 ? true : false;
		}

		public async System.Threading.Tasks.Task GetRemoteReport (DateTime fromDate, DateTime toDate)
		{
			var materialReturns = await ReportServices.getMaterialReturn (fromDate, toDate);
			// A null response keeps the existing cache; otherwise the table is emptied and
			// refilled.
			if (materialReturns == null) {
				return;
			}
			db.DeleteAll<MaterialReturn> ();
			foreach (var materialReturn in materialReturns) {
				db.Insert (materialReturn);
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
