/*
 * Keeps Templates, a bindable list of cached CartTemplate rows, in step with the local database
 * and the server. The constructor fills it from the cache. SyncTemplates replaces the cache with
 * the server's wish lists and refills the list. DeleteTemplate removes a template on the server
 * first; if the server refuses, it shows a toast and keeps the template.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using FenviLix.Services;

namespace FenviLix
{
    /// <summary>
    /// Order templates of the side menu: the cached CartTemplate rows, refreshed from the server.
    /// </summary>
    public class OrderBookingViewModel
    {
        DatabaseService dbService = new DatabaseService();

        public ObservableCollection<CartTemplate> Templates { get; } = new ObservableCollection<CartTemplate>();

        public OrderBookingViewModel()
        {
            Show();
        }

        void Show()
        {
            Templates.Clear();
            foreach (var t in dbService.GetTemplates())
                Templates.Add(t);
        }

        public async Task SyncTemplates()
        {
            var list = await OCCServices.getTemplates();
            if (list == null)
                return;
            // A null reply leaves cache and list untouched; otherwise the whole table is replaced,
            // so templates removed on the server vanish here too.
            DatabaseService.db.DeleteAll<CartTemplate>();
            foreach (var w in list)
                DatabaseService.db.Insert(new CartTemplate { TemplateID = w.wishListID, TemplateName = w.wishListName, DateCreated = DateTime.Now });
            Show();
        }

        public async Task DeleteTemplate(CartTemplate template)
        {
            if (!await OCCServices.deleteTemplate(template.TemplateID))
            {
                DialogService.Toast(Strings.SERVICE_ERROR_MSG, 2000);
                return;
            }
            dbService.RemoveEntry(template);
            Templates.Remove(template);
        }
    }
}
