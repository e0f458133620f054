/*
 * Loads reference lists from CSV files bundled as Android assets: product-shade pairs, products
 * and shades, plus a parallel SS set of each. Every method opens one asset, reads it line by line,
 * splits each line on commas, maps fixed column positions onto a new model object, and returns the
 * list. The methods share no state, and each call reads its asset again. The first line is treated
 * as data like any other, so the files are expected to have no header row.
 */
using Android.App;
using FenviLix.Models.OrderBooking;
using System;
using System.Collections.Generic;
using System.IO;

namespace FenviLix.Droid
{
    public class FetchData_Android : IFetchData
    {
        public List<ProductShadeMaster> getMasters()
        {
            List<ProductShadeMaster> masters = new List<ProductShadeMaster>();
            // Assets.Open throws if no asset has this name. The using block closes the reader and
            // the asset stream when reading ends or fails.
            using (var reader = new StreamReader(global::Android.App.Application.Context.Assets.Open("master.csv")))
            {
                string line = reader.ReadLine();
                while (line != null)
                {
                    // The split has no quote handling, so a comma inside a field shifts every
                    // later column. Every line, including a blank trailing one, needs at least two
                    // fields, or values[1] throws and no list is returned.
                    var values = line.Split(',');
                    ProductShadeMaster master = new ProductShadeMaster();

                    master.ProductCode = values[0];
                    master.ShadeCode = values[1];
                    masters.Add(master);
                    line = reader.ReadLine();
                }
            }
            return masters;
        }
        public List<Product> getProducts()
        {
            // The list is named masters, but it collects Product rows taken from the first two
            // columns.
            List<Product> masters = new List<Product>();
            using (var reader = new StreamReader(global::Android.App.Application.Context.Assets.Open("validproducts.csv")))
            {
                string line = reader.ReadLine();

                while (line != null)
                {
                    var values = line.Split(',');
                    Product master = new Product();

                    master.PRODUCTCODE = values[0];
                    master.PRODUCTALIAS = values[1];
                    masters.Add(master);
                    line = reader.ReadLine();
                }
            }
            return masters;
        }

        public List<Shade> getShades()
        {
            List<Shade> masters = new List<Shade>();
            using (var reader = new StreamReader(global::Android.App.Application.Context.Assets.Open("validshades.csv")))
            {
                string line = reader.ReadLine();

                while (line != null)
                {
                    // Shade rows need at least five fields. The fourth column is read past but
                    // ignored, so "a,b,c,d,e" yields code a, name b, alias c and active flag e.
                    var values = line.Split(',');
                    Shade master = new Shade();

                    master.SHADECODE = values[0];
                    master.SHADENAME = values[1];
                    master.SHADEALIAS = values[2];
                    master.SHADE_ACTIVE = values[4];
                    masters.Add(master);
                    line = reader.ReadLine();
                }
            }
            return masters;
        }



        /// <summary>
        /// This uses the same two-column layout as getMasters but reads ssmaster.csv into the SS
        /// types.
        /// </summary>
        public List<SSProductShadeMaster> getSSMasters()
        {
            List<SSProductShadeMaster> masters = new List<SSProductShadeMaster>();
            using (var reader = new StreamReader(global::Android.App.Application.Context.Assets.Open("ssmaster.csv")))
            {
                string line = reader.ReadLine();
                while (line != null)
                {
                    var values = line.Split(',');
                    SSProductShadeMaster master = new SSProductShadeMaster();

                    master.ProductCode = values[0];
                    master.ShadeCode = values[1];
                    masters.Add(master);
                    line = reader.ReadLine();
                }
            }
            return masters;
        }
        public List<SSProduct> getSSProducts()
        {
            // This uses the same layout as getProducts, taken from ssvalidproducts.csv.
            List<SSProduct> masters = new List<SSProduct>();
            using (var reader = new StreamReader(global::Android.App.Application.Context.Assets.Open("ssvalidproducts.csv")))
            {
                string line = reader.ReadLine();

                while (line != null)
                {
                    var values = line.Split(',');
                    SSProduct master = new SSProduct();

                    master.PRODUCTCODE = values[0];
                    master.PRODUCTALIAS = values[1];
                    masters.Add(master);
                    line = reader.ReadLine();
                }
            }
            return masters;
        }

        public List<SSShade> getSSShades()
        {
            List<SSShade> masters = new List<SSShade>();
            using (var reader = new StreamReader(global::Android.App.Application.Context.Assets.Open("ssvalidshades.csv")))
            {
                string line = reader.ReadLine();

                while (line != null)
                {
                    // This follows the five-field shade layout, where the fifth column is the
                    // active flag and the fourth column is skipped.
                    var values = line.Split(',');
                    SSShade master = new SSShade();

                    master.SHADECODE = values[0];
                    master.SHADENAME = values[1];
                    master.SHADEALIAS = values[2];
                    master.SHADE_ACTIVE = values[4];
                    masters.Add(master);
                    line = reader.ReadLine();
                }
            }
            return masters;
        }
    }
}
