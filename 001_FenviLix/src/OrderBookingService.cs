/*
 * Reads order-booking reference data (products, shades, packs, stock and payment terms) by sending
 * query strings through App.SapClient.WhereAsync. Every method copies the result into a List and
 * returns null on any exception. Callers must therefore treat null as a failure and an empty list
 * as no matching rows.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Forms;
using System.Threading;

namespace FenviLix
{
	public static class OrderBookingService
	{
		public static async Task<List<Product>> GetProductsAsync()
		{
			try
			{
				string query = "VALIDPRODUCTS";
				var prods = await App.SapClient.WhereAsync<Product>(query);
				return prods.ToList();

			}
			catch (Exception e)
			{
				return null;
			}
		}

		/// <summary>
		/// Generic form that works for any service path and row type. If cancellation through ct
		/// makes the call throw, the result is null, the same as for any other failure.
		/// </summary>
		public static async Task<List<T>> GetRemoteDataAsync<T>(string service, CancellationToken ct = default(CancellationToken))
		{
			try
			{
				var data = await App.SapClient.WhereAsync<T>(service, ct);
				return data.ToList();

			}
			catch (Exception e)
			{
				return null;
			}
		}

		public static async Task<List<Shade>> GetShadeAsync(string productCode)
		{
			try
			{
				string query = "VALIDSHADES?$filter=SHADECODE eq '" + productCode + "'";
				var shades = await App.SapClient.WhereAsync<Shade>(query);
				return shades.ToList();
			}
			catch (Exception e)
			{
				return null;
			}

		}

		public static async Task<List<Pack>> GetPackAsync(string prodCode, string shadeCode)
		{
			try
			{

				var query = "SKUCONVERSION?$filter=PRODUCTCODE eq '" + prodCode + "' and SHADECODE eq '" + shadeCode + "'";
				var packs = await App.SapClient.WhereAsync<Pack>(query);
				return packs.ToList();

			}
			catch (Exception e)
			{
				return null;
			}
		}

		public static async Task<List<StockQuery>> GetStockAvailibilityAsync(string productCode, string shadeCode,string packCode)
        {
			try
			{
				// The material code is the three codes joined with no separator, so "P1", "S2" and
				// "K3" give "P1S2K3". The plant comes from DealerInfo.plantCode, which must
				// already be set.
				var stockCode = "ET_DETAILSet?$filter=MaterialCode eq '" + productCode + shadeCode + packCode + "' and MaterialType eq 'FERT' and PlantCode eq '"+DealerInfo.plantCode+"'";
                var stocks = await App.SapClient.WhereAsync<StockQuery>(stockCode);
                return stocks.ToList();

			}
			catch (Exception e)
			{
				return null;
			}


		}
        /// <summary>
        /// Takes the dealer code as an argument instead of reading DealerInfo, so it can query any
        /// dealer.
        /// </summary>
        public static async Task<List<PaymentTerms>> GetPaymentTermsAsync(string dealerCode)
        {
			try
			{
                var credTerm = "PAYMENT_TERM?$filter=DEALERCODE eq '" + dealerCode + "'";
                var terms = await App.SapClient.WhereAsync<PaymentTerms>(credTerm);
                return terms.ToList();
			}
			catch (Exception e)
			{
				return null;
			}
        }
	}
}
