using System;
using NotificationSamples;
using UnityEngine;

/// <summary>
/// Local reminder that the week's lessons are open again, sent when a lesson is locked by the
/// weekly limit.
/// </summary>
public class DemoSendNotify : MonoBehaviour
{
    public static DemoSendNotify instance;

    public GameNotificationsManager manager;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Schedules the reminder for the Monday that ends the lock (PlayerPrefs "Monday", else
    /// tomorrow) and marks it DONE with that date, which Home later turns to OVER_DATE.
    /// </summary>
    public void SendStudyReminderAfterLock()
    {
        string monday = PlayerPrefs.GetString("Monday", "");
        DateTime unlockDate = monday != "" ? Convert.ToDateTime(monday) : DateTime.Today.AddDays(1);

        IGameNotification notification = manager.CreateNotification();
        if (notification == null)
        {
            Debug.Log("Study reminder not sent: notifications are not ready");
            return;
        }
        notification.Title = "Bài học đã mở khóa";
        notification.Body = "Các bài học mới đã mở, bé vào học tiếp nhé!";
        notification.DeliveryTime = unlockDate.AddHours(8);
        notification.ShouldAutoCancel = true;
        manager.ScheduleNotification(notification);

        PlayerPrefs.SetInt("SendNotiStudyUnlock", (int)NOTI_UNLOCK_LESSION_BABILALA.DONE);
        PlayerPrefs.SetString("DateUnlockStudy", unlockDate.ToString());
    }
}
