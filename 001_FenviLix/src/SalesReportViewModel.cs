/*
 * Backs a sales report screen with SQLite rows for the current dealer. getSalesReport shows the
 * cached rows, replaces the cache with rows from ReportServices, then reloads it. GetLocalReport
 * sums each row's volume and value figures into fields, derives the growth percentages, then
 * assigns SalesReport, whose setter raises change notices for the list and every total. IsVol
 * chooses whether the total and growth properties read the volume or the value fields, and IsMTD
 * with IsVol picks the row template and column titles.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel;
using Xamarin.Forms;
using SQLite;
using Xamarin;

namespace FenviLix
{
	public class SalesReportViewModel: INotifyPropertyChanged
	{
		List<SalesReport> _salesReport = new List<SalesReport>();
		public List<SalesReport> SalesReport
		{ 
			get { return _salesReport; }
			set
			{
				// This is a reference comparison, so assigning the same list again raises nothing;
				// GetLocalReport builds a new list on each load so the notices fire.
				if (_salesReport == value)
					return; 
				_salesReport = value;
				OnPropertyChanged("SalesReport");	
				OnPropertyChanged("Total_MTD_LY");
				OnPropertyChanged("Total_MTD_TY");
				OnPropertyChanged("Total_YTD_LY");
				OnPropertyChanged("Total_YTD_TY");
				OnPropertyChanged("MTD_GROWTH");
				OnPropertyChanged("YTD_GROWTH");
			}
		}

		SQLiteConnection db;
		double totalMTDLY, totalMTDTY, totalYTDLY, totalYTDTY;
		double totalMTDLY_val, totalMTDTY_val, totalYTDLY_val, totalYTDTY_val;
		double avgMTDGrowth, avgYTDGrowth;
		double avgMTDGrowth_val, avgYTDGrowth_val;

		public SalesReportViewModel()
		{
			// DealerInfo.dealerCode is read once here, so a later change to it does not switch the
			// connection this instance uses.
			db = DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);
		}

		bool _isMTD = true;
		public bool IsMTD
		{
			get { return _isMTD; }
			set
			{
				if (value.Equals(_isMTD))
					return;

				_isMTD = value;
				OnPropertyChanged ("IsMTD");
				OnPropertyChanged ("LY_TITLE");
				OnPropertyChanged ("TY_TITLE");
				// SalesReport_Item returns a new DataTemplate on each read, so this notice makes
				// the list pick up the matching row layout.
				OnPropertyChanged ("SalesReport_Item");
			}
		}   

		bool _isVol = true;
		public bool IsVol
		{
			get { return _isVol; }
			set
			{
				if (value.Equals(_isVol))
					return;

				_isVol = value;
				OnPropertyChanged ("IsVol");
				OnPropertyChanged ("SalesReport_Item");
				OnPropertyChanged("Total_MTD_LY");
				OnPropertyChanged("Total_MTD_TY");
				OnPropertyChanged("Total_YTD_LY");
				OnPropertyChanged("Total_YTD_TY");
				OnPropertyChanged("MTD_GROWTH");
				OnPropertyChanged("YTD_GROWTH");
			}
		} 

		public string Total_MTD_LY { 
			get {
				if (!IsVol)
					return totalMTDLY_val.ToString ();
				else
					return totalMTDLY.ToString ();
			}
			set
			{ 
				SetParsed (value, ref totalMTDLY_val, ref totalMTDLY);
				OnPropertyChanged("Total_MTD_LY");
			}
		}
		public string Total_MTD_TY { 
			get {
				if (!IsVol)
					return totalMTDTY_val.ToString ();
				else
					return totalMTDTY.ToString ();
			}
			set
			{ 
				SetParsed (value, ref totalMTDTY_val, ref totalMTDTY);
				OnPropertyChanged("Total_MTD_TY");
			}
		}
		public string Total_YTD_LY { 
			get {
				if (!IsVol)
					return totalYTDLY_val.ToString ();
				else
					return totalYTDLY.ToString ();
			}
			set
			{ 
				SetParsed (value, ref totalYTDLY_val, ref totalYTDLY);
				OnPropertyChanged("Total_YTD_LY");
			}
		}
		public string Total_YTD_TY { 
			get {
				if (!IsVol)
					return totalYTDTY_val.ToString ();
				else
					return totalYTDTY.ToString ();
			}
			set
			{ 
				SetParsed (value, ref totalYTDTY_val, ref totalYTDTY);
				OnPropertyChanged("Total_YTD_TY");
			}
		}

		public string MTD_GROWTH { 
			get { 
				if (!IsVol)
					return avgMTDGrowth_val.ToString ("##.00");
				else
					return avgMTDGrowth.ToString ("##.00");
			}
			set{ 
				// The formatted text is compared, so typing "5" when "5.00" is shown still passes
				// through to SetParsed.
				if (MTD_GROWTH == value)
					return;
				
				SetParsed (value, ref avgMTDGrowth_val, ref avgMTDGrowth);
				OnPropertyChanged ("MTD_GROWTH");
			}
		}
		public string YTD_GROWTH { 
			get { 
				if (!IsVol)
					return avgYTDGrowth_val.ToString ("##.00");
				else
					return avgYTDGrowth.ToString ("##.00");
			}
			set{ 
				if (YTD_GROWTH == value)
					return;

				SetParsed (value, ref avgYTDGrowth_val, ref avgYTDGrowth);
				OnPropertyChanged ("YTD_GROWTH");
			}
		}

		/// <summary>
		/// Stores a total or growth typed as text into the value or volume field that IsVol selects;
		/// text that is not a number leaves both as they are.
		/// </summary>
		void SetParsed (string value, ref double byValue, ref double byVolume)
		{
			double parsed;
			if (double.TryParse (value, out parsed)) {
				if (!IsVol)
					byValue = parsed;
				else
					byVolume = parsed;
			}
		}

		public string PRODUCT_TITLE { get { return "PROD. NAME"; } }
		public string LY_TITLE { 
			get { 
				if (IsMTD)
					return "MTD\nLY"; 
				else
					return "YTD\nLY"; 
			} 
		}
		public string TY_TITLE { 
			get { 
				if (IsMTD)
					return "MTD\nTY"; 
				else
					return "YTD\nTY"; 
			} 
		}
		public string GROWTH_TITLE { get { return "GR%"; } }

		public DataTemplate SalesReport_Item { 
			get{ 
				if (IsMTD) {
					if (IsVol)
						return new DataTemplate (typeof(SalesReport_ItemM));
					else
						return new DataTemplate (typeof(SalesReport_ItemM_Val));
				} else {
					if (IsVol)
						return new DataTemplate (typeof(SalesReport_ItemY));
					else
						return new DataTemplate (typeof(SalesReport_ItemY_Val));
				}
			}
		}

		/// <summary>
		/// Any exception is reported to Insights and swallowed; if the remote step fails after the
		/// first local load, the cached report stays on screen.
		/// </summary>
		public async Task getSalesReport (string channel, int month, string dealer)
		{
			try {
				await GetLocalReport ();
				await GetRemoteReport (channel, month, dealer);
				await GetLocalReport ();
			} catch (Exception e) {
				Insights.Report (e);
			}
		}

		/// <summary>
		/// Nothing here awaits, so the whole load runs synchronously on the caller's thread.
		/// </summary>
		public async Task GetLocalReport ()
		{
			List<SalesReport> _list = new List<SalesReport> ();
			foreach (var i in db.Table<SalesReport> ()) {
				_list.Add (i);
			}

			// Totals are reset so that repeated loads do not add onto the previous sums.
			totalMTDLY = 0;
			totalMTDTY = 0;
			totalYTDLY = 0;
			totalYTDTY = 0;
			totalMTDLY_val = 0;
			totalMTDTY_val = 0;
			totalYTDLY_val = 0;
			totalYTDTY_val = 0;

			foreach (var s in _list) {
				// double.Parse throws on text it cannot read; the exception reaches
				// getSalesReport's catch before SalesReport is assigned.
				totalMTDLY += double.Parse(s.MtdLy);
				totalMTDTY += double.Parse(s.MtdTy);
				totalYTDLY += double.Parse(s.YtdLy);
				totalYTDTY += double.Parse(s.YtdTy);

				totalMTDLY_val += double.Parse(s.MtdLyVal);
				totalMTDTY_val += double.Parse(s.MtdTyVal);
				totalYTDLY_val += double.Parse(s.YtdLyVal);
				totalYTDTY_val += double.Parse(s.YtdTyVal);
			}

			// Growth is the TY total as a percentage of LY minus 100: LY 200 and TY 250 give 250 /
			// 200 * 100 - 100 = 25.
			avgMTDGrowth = totalMTDTY / totalMTDLY * 100 - 100;
			avgYTDGrowth = totalYTDTY / totalYTDLY * 100 - 100;

			avgMTDGrowth_val = totalMTDTY_val / totalMTDLY_val * 100 - 100;
			avgYTDGrowth_val = totalYTDTY_val / totalYTDLY_val * 100 - 100;

			// Assigned last so the setter's notices fire only after every total and growth figure
			// is ready.
			SalesReport = _list;
		}
		public async Task GetRemoteReport (string channel, int month, string dealer)
		{

			List<SalesReport> _list = await ReportServices.getSalesReport (channel, month, dealer);

			// A null result keeps the existing cache, while an empty list clears it.
			if (_list == null)
				return;

			// The table is emptied first, so the remote rows replace the cache instead of merging
			// with it.
			db.DeleteAll<SalesReport> ();

			foreach (var s in _list) {
				db.Insert (s);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		void OnPropertyChanged (string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged.Invoke (this, new PropertyChangedEventArgs (propertyName));
		}
	}
}
