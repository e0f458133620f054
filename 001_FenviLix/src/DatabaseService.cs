/*
 * Wraps one SQLite connection that all instances share, and stores cart lines and templates
 * through it. The first instance opens the connection through DependencyService; the methods then
 * read and write the CartItem and CartTemplate tables directly. Cart and template lines share the
 * CartItem table. Cart rows carry IsAddedToCart, while template rows carry the template tag in
 * Parent and the template's UID in PID.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Newtonsoft.Json;


namespace FenviLix
{
    public class DatabaseService
    {
        /// <summary>
        /// Static, so it is opened once and every later instance reuses the same connection.
        /// </summary>
        public static SQLite.SQLiteConnection db
          ;

        public DatabaseService()
        {
            if (db == null)
            {
                db = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
            }
        }

        public void RemoveEntry<T>(T item)
        {
            db.Delete(item);
        }

        public List<CartTemplate> GetTemplates()
        {
            return db.Table<CartTemplate>().ToList();
        }
        public List<CartItem> GetTemplateItems(CartTemplate template)
        {
            // Both conditions must match, so a cart row with a matching PID but another Parent is
            // left out.
            return db.Table<CartItem>().Where(items => items.PID.Equals(template.UID) && items.Parent.Equals(Strings.TEMPLATE_TAG)).ToList();
        }

        public void AddToCart(CartItem item)
        {
            if (!isPresentInCart(item))
            {
                item.IsAddedToCart = true;
                db.Insert(item);
            }
        }

        public void AddToCart(List<CartItem> items)
        {
            foreach (CartItem item in items)
            {
                // Parent is cleared before storing, so the lines written here do not match the
                // template filter in GetTemplateItems.
                item.Parent = "";

                if (!isPresentInCart(item))
                {
                    item.IsAddedToCart = true;
                    db.Insert(item);
                }
            }
        }
        public void RemoveFromCart(CartItem item)
        {
            db.Delete(item);
        }

        public List<CartItem> GetCartItems()
        {
            return db.Table<CartItem>().Where(cartItem => cartItem.IsAddedToCart).ToList();
        }

        public void ClearCart()
        {
            // Loads the flagged rows into a list first and then deletes them one by one.
            foreach (CartItem items in db.Table<CartItem>().Where(cartItem => cartItem.IsAddedToCart == true).ToList())
            {
                db.Delete(items);
            }
        }

        /// <summary>
        /// Looks up the stored row with the item's UID. When such a row exists, its IsAddedToCart
        /// flag is the result.
        /// </summary>
        private bool isPresentInCart(CartItem item)
        {
            CartItem result = db.Table<CartItem>().Where(cartItem => cartItem.UID.Equals(item.UID)).FirstOrDefault();
            if (result == null)
            {
                item.IsAddedToCart = true;
                db.Insert(item);
                return true;
            }
            else
                return result.IsAddedToCart;
        }

    }
}
