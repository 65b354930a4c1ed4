// Stand-in of the "NotificationSamples" sample of Unity's Mobile Notifications package: the manager keeps
// the scheduled local notifications and prints each one (Debug.Log) as it is scheduled, cancelled, and
// when it falls due by the wall clock (DateTime.Now, checked each frame), then drops it. No device here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NotificationSamples
{
    public struct GameNotificationChannel
    {
        internal readonly string id, name, description;
        public GameNotificationChannel(string id, string name, string description)
        {
            this.id = id; this.name = name; this.description = description;
        }
    }

    public interface IGameNotification
    {
        int? Id { get; set; }
        string Title { get; set; }
        string Body { get; set; }
        string Subtitle { get; set; }
        string Data { get; set; }
        string Group { get; set; }
        DateTime? DeliveryTime { get; set; }
        bool ShouldAutoCancel { get; set; }
    }

    internal sealed class LocalNotification : IGameNotification
    {
        public int? Id { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string Subtitle { get; set; }
        public string Data { get; set; }
        public string Group { get; set; }
        public DateTime? DeliveryTime { get; set; }
        public bool ShouldAutoCancel { get; set; }
    }

    public class PendingNotification
    {
        internal readonly IGameNotification notification;
        /// <summary>Whether the app means to schedule it again when it comes back (kept, not acted on here).</summary>
        public bool Reschedule;
        internal PendingNotification(IGameNotification notification) { this.notification = notification; }
    }

    public class GameNotificationsManager : MonoBehaviour
    {
        readonly List<PendingNotification> pending = new List<PendingNotification>();
        [NonSerialized] GameNotificationChannel[] channels;
        [NonSerialized] int nextId = 1;

        public void Initialize(params GameNotificationChannel[] channels)
        {
            this.channels = channels ?? new GameNotificationChannel[0];
            Debug.Log("[Notification] initialized with channels " + string.Join(", ", this.channels.Select(c => c.id)));
        }

        /// <summary>A new blank notification, or null before Initialize.</summary>
        public IGameNotification CreateNotification() => channels == null ? null : new LocalNotification();

        public PendingNotification ScheduleNotification(IGameNotification notification)
        {
            if (channels == null) throw new InvalidOperationException("Must call Initialize() before scheduling notifications");
            if (notification == null) throw new ArgumentNullException(nameof(notification));
            if (notification.Id == null) notification.Id = nextId++;
            if (notification.Group != null && !channels.Any(c => c.id == notification.Group))
                Debug.LogWarning("[Notification] channel " + notification.Group + " is not registered");
            // A notification scheduled again under the same id replaces the earlier one, as on a device.
            pending.RemoveAll(p => p.notification.Id == notification.Id);
            var item = new PendingNotification(notification);
            pending.Add(item);
            Debug.Log("[Notification] scheduled #" + notification.Id + " \"" + notification.Title + "\" for "
                + (notification.DeliveryTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? "now"));
            return item;
        }

        public void CancelNotification(int notificationId)
        {
            int n = pending.RemoveAll(p => p.notification.Id == notificationId);
            Debug.Log("[Notification] cancel #" + notificationId + (n > 0 ? "" : " (none scheduled)"));
        }

        public void CancelAllNotifications()
        {
            Debug.Log("[Notification] cancel all (" + pending.Count + " scheduled)");
            pending.Clear();
        }

        void Update()
        {
            var now = DateTime.Now;
            foreach (var p in pending.Where(p => (p.notification.DeliveryTime ?? now) <= now).ToList())
            {
                pending.Remove(p);
                var n = p.notification;
                Debug.Log("[Notification] delivered #" + n.Id + " \"" + n.Title + "\"" + (string.IsNullOrEmpty(n.Body) ? "" : ": " + n.Body));
            }
        }
    }
}
