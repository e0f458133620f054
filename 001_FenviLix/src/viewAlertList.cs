/*
 * Shows unread alerts for the current dealer from a per-dealer SQLite database, and refreshes them
 * from a remote service when a connection is available. The constructor first binds any cached
 * unread rows, then calls fetchAlertData. That method merges fetched alerts into the local table
 * by seqNo, deletes alerts older than two days and rebinds the list. The progress bar's presence
 * in MainStack doubles as a busy flag for pull-to-refresh. Tapping an alert marks it read; for
 * "ZSD" alerts it finds the invoice locally or through the user's linked dealer codes, then opens
 * a modal invoice page.
 */
using Acr.UserDialogs;
using FenviLix.Services;
using Newtonsoft.Json;
using Plugin.Connectivity;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FenviLix
{
    public class viewAlertList:ContentView
    {
        /// <summary>
        /// Holds lstAlerts; the progress bar, the NoInternet view or the "no alerts" label are
        /// inserted around it at run time.
        /// </summary>
        StackLayout MainStack;
        ListView lstAlerts;
        /// <summary>
        /// defaultConn opens the shared "dealerapp" database, used only for the ParentSister
        /// lookup; conn is per dealer code and holds the Alert and Invoice tables.
        /// </summary>
        SQLiteConnection defaultConn;
        SQLiteConnection conn;
        /// <summary>
        /// A single instance is reused; while it is in MainStack.Children a fetch is treated as
        /// running.
        /// </summary>
        CustomProgressBar pb = new CustomProgressBar();
        
        public viewAlertList()
        {
            // The UI must exist first, because the handlers attach to lstAlerts and the code below
            // inserts into MainStack.
            SetupUserInterface();
            SetupEventHandlers();

            defaultConn = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
            conn = DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);

            var table = conn.Table<FenviLix.Alert>();

            // With an empty cache nothing is shown until a fetch finishes; offline, the NoInternet
            // view goes at index 1, below the list.
            if (table.Count() == 0)
            {
                if (ConnectivityService.IsConnected)
                {
                    fetchAlertData();

                }
                else
                {
                    MainStack.Children.Insert(1, new NoInternet());
                }

            }
            else
            {
                // Cached unread alerts (isRead 0) are copied into a list so they appear at once,
                // before any fetch replaces them.
                Device.BeginInvokeOnMainThread(
                () =>
                {

                    var select = from alert in table where alert.isRead.Equals(0) select alert;

                    List<FenviLix.Alert> alerts = new List<FenviLix.Alert>();

                    foreach (var a in select)
                    {
                        alerts.Add(a);
                    }

                    lstAlerts.ItemsSource = alerts;
                });

                if (ConnectivityService.IsConnected)
                {
                    fetchAlertData();

                }
                else
                {
                    MainStack.Children.Insert(1, new NoInternet());
                }
            }
        }

        private async Task fetchAlertData()
        {
            // Index 1 puts the progress bar just below the list.
            MainStack.Children.Insert(1,pb);

            var alerts = await Alert_Services.getAlerts();
            // A null result is treated as a failed fetch: only the progress bar is removed and the
            // current list stays as it was.
            if (alerts==null)
            {
                MainStack.Children.Remove(pb);
            }
            else
            {
                if (alerts.Count == 0)
                {
                    MainStack.Children.Remove(pb);
                    // The label goes at index 0, above the list, and the list is emptied.
                    MainStack.Children.Insert(0, new Label() { Text = "No Alerts for now!", HorizontalOptions = LayoutOptions.Center });
                    lstAlerts.ItemsSource = null;
                }
                else
                {


                    // When nothing is cached, every fetched row is inserted without a duplicate
                    // check.
                    if (conn.Table<Alert>().Count() == 0)
                    {
                        foreach (var row in alerts)
                        {
                            conn.Insert(row);
                        }
                    }
                    else
                    {
                        foreach (var row in alerts)
                        {

                            var table = conn.Table<FenviLix.Alert>();

                            // A fetched row counts as stored if any stored seqNo contains it as a
                            // substring; for example, a stored "1045" makes a fetched "104" be
                            // skipped.
                            var selectAlertList = from alert in table where alert.seqNo.Contains(row.seqNo) select alert;

                            if (selectAlertList.Count() == 0)
                            {
                                conn.Insert(row);
                            }
                        }
                    }
                    // Runs after the merge, so fetched alerts dated more than two days ago are
                    // removed as well.
                    conn.Query<Alert>("delete from Alert where date < ?", DateTime.Now.AddDays(-2));
                    MainStack.Children.Remove(pb);
                    // The query over conn is handed to the list as is and is enumerated when the
                    // list binds.
                    var selectNotReadAlter = from alert in conn.Table<Alert>() where alert.isRead.Equals(0) select alert;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lstAlerts.ItemsSource = selectNotReadAlter;
                    });
                }
            }
        }

        void SetupUserInterface()
        {
            lstAlerts = new ListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(typeof(Alert_Item)),
                ItemsSource = null,
                IsPullToRefreshEnabled = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            MainStack = new StackLayout{
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { lstAlerts }
            };

            Content = MainStack;
        }

        void SetupEventHandlers()
        {
            // The alert is marked read in the database, but the list is not rebound, so the row
            // stays visible until the next fetch.
            lstAlerts.ItemTapped += async (object sender, ItemTappedEventArgs e) =>
            {
                var row = e.Item as Alert;

                conn.Query<Alert>("update Alert set isRead=1 where seqNo = ?",row.seqNo);

                if (row.msgType.Equals("ZSD"))
                {
                    // The invoice number is taken as the four characters after the nine-character
                    // marker "Inv. No.`"; for example, "... Inv. No.`4821 ..." gives "4821".
                    int i = row.message.IndexOf("Inv. No.`") + 9;

                    string invno = row.message.Substring(i, 4);

                    var table = this.conn.Table<Invoice>();

                    // Today's date is used both as the query date for the service and as the date
                    // passed to the detail page.
                    DateTime invoicedate = DateTime.Now;

                    var select = from invData in table where invData.billingDoc.Contains(invno) select invData;
                    List<Invoice> invoices = new List<Invoice>();
                    try
                    {
                        // With no local match, each dealer code linked to the logged-in username
                        // is tried in turn.
                        if (select.Count() == 0)
                        {
                            var dealerTable = this.defaultConn.Table<ParentSister>();

                            var select1 = from parentSisters in dealerTable where parentSisters.Username.Equals(Preferences.username) select parentSisters;

                            List<Invoice> responseList = new List<Invoice>();

                            foreach (var db in select1)
                            {
                                DialogService.ShowLoading("Fetching invoice from : "+db.DEALER_CODE);
                                string customDate = invoicedate.ToString(Values.DateFormat);

                                var response = await OCCServices.getInvoice(invno, customDate, db.DEALER_CODE);

                                // A null response from any dealer code ends the whole tap with a
                                // toast, and the remaining codes are not tried.
                                if (response == null)
                                {
                                    DialogService.HideLoading();

                                    DialogService.Toast(Strings.INVOICE_ERROR_MSG, 3000);
                                    return;
                                }
                                else
                                {
                                    foreach (var inv in response)
                                    {
                                        responseList.Add(inv);
                                    }

                                    // The loop stops at the first dealer whose accumulated
                                    // responses include a matching billingDoc; otherwise it moves
                                    // to the next code.
                                    if (responseList.Where(invData => invData.billingDoc.Contains(invno)).Any())
                                    {

                                        DialogService.HideLoading();
                                        break;
                                    }
                                    else
                                        DialogService.HideLoading();
                                }
                            }

                            // Only matching invoices are kept and cached in conn, so the next tap
                            // on the same alert finds them locally.
                            foreach (var inv in responseList)
                            {
                                if (inv.billingDoc.Contains(invno))
                                {
                                    invoices.Add(inv);
                                    conn.Insert(inv);
                                }
                            }
                        }
                        else
                        {
                            foreach (var inv in select)
                            {
                                invoices.Add(inv);
                            }
                        }
                    }
                    catch
                    {
                        // Any exception during the lookup hides the loading dialog and ends the
                        // tap with a toast.
                        DialogService.HideLoading();
                        DialogService.Toast(Strings.ALERT_EXCEPTION, 2000);
                        return;
                    }

                    // The page still opens with an empty list if no dealer code returned a match.
                    var page = new InvoiceDetailPage(invoices,invoicedate);

                    var navigationPage = new NavigationPage(page)
                    {
                        Title = invno,//pagename
                        BarTextColor = Colors.orange
                    };

                    await Navigation.PushModalAsync(navigationPage);
                }

            };

            lstAlerts.Refreshing += (sender, e) => {

                // A fetch is already running, so this refresh is rejected.
                if (MainStack.Children.Contains(pb))
                {
                    DialogService.WarnToast("Warning", "Please wait or Refresh page", 2000);
                    lstAlerts.IsRefreshing = false;
                    return;
                }
                lstAlerts.IsRefreshing = true;
                if (ConnectivityService.IsConnected)
                {
                    // fetchAlertData is not awaited, so the refresh spinner clears at once and the
                    // inserted progress bar shows the ongoing fetch.
                    fetchAlertData();
                    lstAlerts.IsRefreshing = false;
                }
                else
                {
                    lstAlerts.IsRefreshing = false;
                    DialogService.ShowError("No Internet Connectivity", 2000);
                }
            };
        }
    }
}
