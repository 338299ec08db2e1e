/*
 * Keeps a list of notifications keyed by lower-cased keyword and raises Notify with the visible
 * ones sorted by priority. Add replaces the item with the same keyword or appends a new one, and
 * it notifies only when the added item is visible. Remove drops items by keyword without
 * notifying, and ShowIfAny re-raises the event for the current list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Platform.Application.Services.Domain;

namespace Eclipse.Logbook.Platform.Application.Services
{
    public class NotificationEventArgs : EventArgs
    {
        public NotificationEventArgs(List<NotificationItem> notifications)
        {
            Notifications = notifications;
        }

        public List<NotificationItem> Notifications { get; private set; }
    }

    public class NotificationService
    {
        private List<NotificationItem> Items;

        public NotificationService()
        {
            Items = new List<NotificationItem>();
        }

        public event EventHandler<NotificationEventArgs> Notify;

        public void Add(NotificationItem item)
        {
            // Changes the caller's item in place; a null Keyword throws here.
            item.Keyword = item.Keyword.ToLower();
            var notificationItem = Items.Any(notification => notification.Keyword == item.Keyword);
            if (notificationItem)
            {
                // Replaces the existing entry in place, so its position in the list, and therefore
                // its order among equal priorities, is kept.
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Equals(item))
                        Items[i] = item;
                }
            }
            else
            {
                Items.Add(item);
            }
            if (item.Visible)
            {
                OnNotify();
            }
        }

        public void Remove(string keyword)
        {
            // Compares against the lower-cased keyword, matching how Add stores keywords.
            Items.RemoveAll(item => item.Keyword == keyword.ToLower());
        }

        public void ShowIfAny()
        {
            OnNotify();
        }

        internal void OnNotify()
        {
            if (Notify != null)
            {
                // OrderBy is stable, so items of equal Priority keep list order. Nothing is raised
                // when no item is visible, and exceptions thrown by handlers are swallowed.
                var notifyItem = Items.Where(item => item.Visible).OrderBy(item => item.Priority).ToList();
                if (notifyItem.Count > 0)
                {
                    try
                    {
                        Notify(this, new NotificationEventArgs(notifyItem));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
