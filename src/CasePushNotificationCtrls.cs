/*
 * Schedules and cancels seven local-notification campaigns through a GameNotificationsManager,
 * with each campaign gated by YES/NO strings kept in PlayerPrefs. At startup a single persistent
 * instance registers the channels and then loads two JSON stores from PlayerPrefs: the
 * per-campaign configuration, which holds the isSendFirst flags, and one record for each
 * notification it has scheduled. Each Send method checks its gate and the flag, then schedules a
 * batch through SendNotification, which records every first-time schedule; after that both stores
 * are saved. The Cancel methods use those records to cancel the notifications of one type that are
 * still pending, by id, and drop their records. SendNotificationAgain rebuilds the still-pending
 * notifications of campaigns that have already started, without adding records. Configuration
 * entries 0 to 6 map to TYPE_NOTIFICATION US_1 to US_7 and to channels US1 to US7.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase;
using Firebase.Extensions;
using Firebase.Messaging;
using Firebase.RemoteConfig;
using NotificationSamples;
using UnityEngine;

public class CasePushNotificationCtrls : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance that ran Awake; later duplicates leave it unchanged.
    /// </summary>
    public static CasePushNotificationCtrls instance;

    /// <summary>
    /// Per-campaign settings read at indexes 0 to 6, one per campaign; each entry supplies the base
    /// id, the pool of texts and the isSendFirst flag. Once a stored copy exists,
    /// LoadInfoNotification replaces this object with the saved JSON on every start, so values set
    /// here or in the Inspector only matter until the first save.
    /// </summary>
    public UserNotifications userNotificationAll = new UserNotifications();
    /// <summary>
    /// One record per notification first scheduled by SendNotification; the cancel and resend
    /// methods find a campaign's notifications here by type and timeSent, and getCountNotifySend
    /// reports its size.
    /// </summary>
    public UserNotificationsSent userNotificationAllSent = new UserNotificationsSent();

    /// <summary>
    /// Init registers the channels US1 to US7, and each Send method passes its own constant as the
    /// notification group.
    /// </summary>
    public const string LocalChannel_US1 = "local_channel_us_1";
    public const string LocalChannel_US2 = "local_channel_us_2";
    public const string LocalChannel_US3 = "local_channel_us_3";
    public const string LocalChannel_US4 = "local_channel_us_4";
    public const string LocalChannel_US5 = "local_channel_us_5";
    public const string LocalChannel_US6 = "local_channel_us_6";
    public const string LocalChannel_US7 = "local_channel_us_7";
    public const string LocalChannel_US8 = "local_channel_us_8";

    /// <summary>
    /// Every create, schedule and cancel below goes through this manager, and Init calls Initialize
    /// on it with the channels before the stores are loaded.
    /// </summary>
    [SerializeField] protected GameNotificationsManager manager;

    /// <summary>
    /// Written by OnApplicationPause and OnApplicationFocus; it holds whichever of the two events
    /// arrived last.
    /// </summary>
    private bool isPaused;

    /// <summary>
    /// The first instance claims the singleton slot and survives scene loads. A later duplicate
    /// destroys only this component and not its GameObject, so other components on that object
    /// remain.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }

    private void Start()
    {
        // Setup runs as a coroutine so it can wait between its steps.
        StartCoroutine(Init());
    }


    /// <summary>
    /// Registers the channels, loads both stores, and one second later calls GetTrackingData. Send
    /// or cancel calls made before the loads run work on the Inspector defaults, and the loads can
    /// then replace the in-memory state those calls changed.
    /// </summary>
    private System.Collections.IEnumerator Init()
    {
        // A zero-second wait still moves the rest of the setup to a later frame, so none of it
        // runs inside Start itself.
        yield return new WaitForSeconds(0);

        var channelLocal1 = new GameNotificationChannel(LocalChannel_US1,
           "Local Notification 1", "Login Register notifications");
        var channelLocal2 = new GameNotificationChannel(LocalChannel_US2,
           "Local Notification 2", "Suggest Learn Part1 Lession1 notifications");
        var channelLocal3 = new GameNotificationChannel(LocalChannel_US3,
           "Local Notification 3", "Done Part1 Lession1 notifications");
        var channelLocal4 = new GameNotificationChannel(LocalChannel_US4,
           "Local Notification 4", "Suggest Learn Part2 Lession1 notifications");
        var channelLocal5 = new GameNotificationChannel(LocalChannel_US5,
            "Local Notification 5", "Suggest Learn Part3 Lession1 notifications");
        var channelLocal6 = new GameNotificationChannel(LocalChannel_US6,
           "Local Notification 6", "Suggest Register VIP notifications");
        var channelLocal7 = new GameNotificationChannel(LocalChannel_US7,
            "Local Notification 7", "Became Vip notifications");


        // Only the seven channels built above are registered, and they must exist before
        // notifications are scheduled on them.
        manager.Initialize(channelLocal1, channelLocal2, channelLocal3, channelLocal4, channelLocal5, channelLocal6, channelLocal7);


        // The configuration load comes first. When no stored copy exists it writes the current
        // defaults, while the sent-record load only starts from an empty list.
        LoadInfoNotification();
        LoadInfoNotificationSent();

        yield return new WaitForSeconds(1);

        // In this class GetTrackingData only writes a log line.
        GetTrackingData();
    }

    /// <summary>
    /// Picks one text at random from the campaign's pool and trims it. Random.Range with int bounds
    /// excludes the upper bound, so the index runs from 0 to Length - 1, and an empty pool makes
    /// indexing at 0 throw. Example: a 50-character title becomes its first 35 characters plus
    /// "...", 38 in all; a 100-character body is kept as it is, while a 101-character body becomes
    /// 103 characters.
    /// </summary>
    private NotificationDetails getNotificationDetails(UserNotification userNotification)
    {
        int randomIndex = UnityEngine.Random.Range(0, userNotification.notificationDetails.Length);
        NotificationDetails notificationDetails = userNotification.notificationDetails[randomIndex];
        //Cắt chuỗi: Title max 35, Content (Body) < 100
        if (notificationDetails.title.Length > 35)
        {
            notificationDetails.title = notificationDetails.title.Substring(0, 35) + "...";
        }
        if (notificationDetails.content.Length > 100)
        {
            notificationDetails.content = notificationDetails.content.Substring(0, 100) + "...";
        }
        return notificationDetails;
    }

    public void GetTrackingData()
    {
        Debug.Log("Get Tracking");
    }

    /// <summary>
    /// Marks a condition as reached by storing YES under the enum's name. Every reader in this
    /// class asks for these keys with NO as the default, so a key that was never written counts as
    /// not reached.
    /// </summary>
    public void SaveConditionPush(CONDITION_PUSH condition)
    {
        PlayerPrefs.SetString(condition.ToString(), DataInfo.YES);
    }

    /// <summary>
    /// Fills one notification, schedules it through the manager, and records it only when isFirst
    /// is true. The shown title, subtitle and body come from notificationDetails; the title
    /// parameter only labels the log line and the record. Example: base id 200 and day index 3 give
    /// id 203. With isFirst false, which is the resend path, the same id and time are scheduled
    /// again but no second record is added.
    /// </summary>
    public void SendNotification(IGameNotification notification, NotificationDetails notificationDetails, string title, string data, int baseId, string group, int dayIndex, TYPE_NOTIFICATION type, DateTime timeSent, bool isFirst)
    {
        notification.Group = group;
        // Each campaign's ids run from baseId to baseId + 6, so campaigns whose base ids are
        // closer together than seven would share ids.
        notification.Id = baseId + dayIndex;
        notification.Data = data;
        notification.Title = notificationDetails.title;
        notification.Subtitle = notificationDetails.subTitle;
        notification.Body = notificationDetails.content;

        notification.DeliveryTime = timeSent;
        notification.ShouldAutoCancel = true;

        // The log line only reports which path was taken; both paths schedule the notification.
        if (isFirst)
        {
            Debug.Log("Send time: " + title + " " + timeSent + "---id: " + dayIndex);
        }
        else Debug.Log("Cancel time: " + title + " " + timeSent + "---id: " + dayIndex);

        manager.ScheduleNotification(notification).Reschedule = true;


        //Save Info
        UserNotificationSent userNotificationSent = new UserNotificationSent();
        // The stored id is the scheduled one (baseId + dayIndex); the cancel methods pass it to
        // CancelNotification, so both formulas must stay the same.
        userNotificationSent.id = baseId + dayIndex;
        // Keeping the day index lets a resend rebuild the same id and the same day label from this
        // record.
        userNotificationSent.idInList = dayIndex;
        userNotificationSent.title = title;
        userNotificationSent.content = notificationDetails.content;
        // Stored as text by DateTime.ToString. The resend and cancel methods read it back with
        // DateTime.Parse, so the text written here must still be in a format Parse accepts when
        // they run.
        userNotificationSent.timeSent = timeSent.ToString();
        userNotificationSent.eventTracking = notification.Data;
        userNotificationSent.type = type;
        userNotificationSent.eventTracking = notification.Data;
        userNotificationSent.subTitle = notificationDetails.subTitle;
        // Only first-time schedules add a record. If the record list is null, the exception is
        // caught and logged, and the notification stays scheduled without any record.
        try
        {
            if (isFirst)
            {
                userNotificationAllSent.userNotificationSents.Add(userNotificationSent);
            }
        }
        catch (NullReferenceException e)
        {
            Debug.Log("Catch ex: " + e);
        }
    }

    /// <summary>
    /// Cancels only through the manager. The stored records and the isSendFirst flags are left as
    /// they are, so the Send methods still treat those campaigns as started and will not schedule
    /// them again.
    /// </summary>
    public void CancelAllNotification()
    {
        manager.CancelAllNotifications();
    }

    /// <summary>
    /// Goes through the seven campaigns in order. For each one whose gate still holds and whose
    /// isSendFirst is true, it reschedules every record of that campaign's type whose time is still
    /// in the future, reusing the record's id and time with isFirst false. Configuration entries 0
    /// to 5 are read whatever the gates say, so they must exist. A null from CreateNotification
    /// returns from the whole method and skips the remaining records and campaigns.
    /// </summary>
    public void SendNotificationAgain()
    {
        int baseId = userNotificationAll.userNotifications[0].id;
        // This is the same gate as SendNotification_RegisterLogin, plus isSendFirst, so only a
        // campaign that was already scheduled gets rebuilt.
        if (PlayerPrefs.GetString(CONDITION_PUSH.REGITERED_LOGIN.ToString(), DataInfo.NO).Equals(DataInfo.NO) && userNotificationAll.userNotifications[0].isSendFirst)
        {
            for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
            {
                if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_1)
                {
                    // Compare returning less than zero means now is earlier than the stored time,
                    // so the notification is still pending. Example: with a stored 10:05 and now
                    // 10:02 the result is -1 and it is rescheduled; with now 10:06 the result is 1
                    // and it is skipped.
                    if (DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                    {
                        Debug.Log("send again register: " + userNotificationAllSent.userNotificationSents[i].idInList + " " + userNotificationAllSent.userNotificationSents[i].timeSent + " now: " + DateTime.Now.ToLocalTime());

                        var notification = manager.CreateNotification();
                        if (notification == null)
                        {
                            return;
                        }
                        // The text is drawn at random again, so a resent notification can show a
                        // different text from its first schedule, while the record keeps the
                        // original content.
                        SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[0])
                        , "1 - Login/Register Day :" + (userNotificationAllSent.userNotificationSents[i].idInList + 1), "register_login_day_" + (userNotificationAllSent.userNotificationSents[i].idInList + 1), baseId, LocalChannel_US1,
                          userNotificationAllSent.userNotificationSents[i].idInList, TYPE_NOTIFICATION.US_1, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent), false);
                    }
                }
            }
        }

        // Campaign 2 uses the gate of SendNotification_LearnPart1Lession1: part 1 lesson 1 not yet
        // reached and login already registered.
        int baseId2 = userNotificationAll.userNotifications[1].id;
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.REGITERED_LOGIN.ToString(), DataInfo.NO).Equals(DataInfo.YES))
            {
                {
                    if (userNotificationAll.userNotifications[1].isSendFirst)
                    {
                        for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
                        {
                            if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_2)
                            {
                                if (DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                                {
                                    var notification = manager.CreateNotification();
                                    if (notification == null)
                                    {
                                        return;
                                    }
                                    SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[1])
                                    , "2 - Require learn p1 Day: " + (userNotificationAllSent.userNotificationSents[i].idInList + 1), "learn_part1_lession1_day_" + (userNotificationAllSent.userNotificationSents[i].idInList + 1), baseId2, LocalChannel_US2,
                                    userNotificationAllSent.userNotificationSents[i].idInList, TYPE_NOTIFICATION.US_2, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent), false);
                                }
                            }
                        }
                    }
                }
            }
        }


        // Campaigns 3 to 5 each need their learn flag at YES and their complete flag at NO, the
        // same gates their Send methods use.
        int baseId3 = userNotificationAll.userNotifications[2].id;
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.YES))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                {
                    if (userNotificationAll.userNotifications[2].isSendFirst)
                    {
                        for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
                        {
                            if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_3)
                            {
                                if (DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                                {
                                    var notification = manager.CreateNotification();
                                    if (notification == null)
                                    {
                                        return;
                                    }
                                    SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[2])
                                    , "3 - Require complete p1 Day: " + (userNotificationAllSent.userNotificationSents[i].idInList + 1), "require_complete_part1_day_" + (userNotificationAllSent.userNotificationSents[i].idInList + 1), baseId3, LocalChannel_US3,
                                    userNotificationAllSent.userNotificationSents[i].idInList, TYPE_NOTIFICATION.US_3, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent), false);
                                }
                            }
                        }
                    }
                }
            }
        }


        int baseId4 = userNotificationAll.userNotifications[3].id;
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_2_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.YES))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_2.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                {
                    if (userNotificationAll.userNotifications[3].isSendFirst)
                    {
                        for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
                        {
                            if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_4)
                            {
                                if (DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                                {
                                    var notification = manager.CreateNotification();
                                    if (notification == null)
                                    {
                                        return;
                                    }
                                    SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[3])
                                    , "4 - Require complete p2 Day: " + (userNotificationAllSent.userNotificationSents[i].idInList + 1), "require_complete_part2_day_" + (userNotificationAllSent.userNotificationSents[i].idInList + 1), baseId4, LocalChannel_US4,
                                   userNotificationAllSent.userNotificationSents[i].idInList, TYPE_NOTIFICATION.US_4, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent), false);
                                }
                            }
                        }
                    }

                }
            }
        }

        int baseId5 = userNotificationAll.userNotifications[4].id;
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_3_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.YES))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_3.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                {
                    if (userNotificationAll.userNotifications[4].isSendFirst)
                    {
                        for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
                        {
                            if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_5)
                            {
                                if (DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                                {
                                    var notification = manager.CreateNotification();
                                    if (notification == null)
                                    {
                                        return;
                                    }
                                    SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[4])
                                    , "5 - Require complete p3 Day: " + (userNotificationAllSent.userNotificationSents[i].idInList + 1), "require_complete_part3_day_" + (userNotificationAllSent.userNotificationSents[i].idInList + 1), baseId5, LocalChannel_US5,
                                    userNotificationAllSent.userNotificationSents[i].idInList, TYPE_NOTIFICATION.US_5, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent), false);
                                }
                            }
                        }
                    }

                }
            }
        }


        // Campaign 6 depends only on REGISTER_VIP_MHBL still being NO.
        int baseId6 = userNotificationAll.userNotifications[5].id;
        if (PlayerPrefs.GetString(CONDITION_PUSH.REGISTER_VIP_MHBL.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            {
                if (userNotificationAll.userNotifications[5].isSendFirst)
                {
                    for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
                    {
                        if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_6)
                        {
                            if (DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                            {
                                var notification = manager.CreateNotification();
                                if (notification == null)
                                {
                                    return;
                                }
                                SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[5])
                                , "6 - Require register Vip Day: " + (userNotificationAllSent.userNotificationSents[i].idInList + 1), "register_vip_day_" + (userNotificationAllSent.userNotificationSents[i].idInList + 1), baseId6, LocalChannel_US6,
                                userNotificationAllSent.userNotificationSents[i].idInList, TYPE_NOTIFICATION.US_6, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent), false);
                            }
                        }
                    }
                }
            }
        }

        // SendNotification_BecameVip writes YES to this key before it schedules anything, so once
        // that method has run this block is skipped for as long as the key stays YES.
        if (PlayerPrefs.GetString(CONDITION_PUSH.BECAME_VIP_MHBL.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            int baseId7 = userNotificationAll.userNotifications[6].id;
            {
                if (userNotificationAll.userNotifications[6].isSendFirst)
                {
                    for (int i = 0; i < userNotificationAllSent.userNotificationSents.Count; i++)
                    {
                        if (userNotificationAllSent.userNotificationSents[i].type == TYPE_NOTIFICATION.US_7)
                        {
                            if (DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent)) < 0)
                            {
                                var notification = manager.CreateNotification();
                                if (notification == null)
                                {
                                    return;
                                }
                                // Title and data carry no day number. The id is baseId7 plus the
                                // stored idInList, which SendNotification_BecameVip sets to 0.
                                SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[6])
                                , "7 - Became Vip !", "became_vip", baseId7, LocalChannel_US7, userNotificationAllSent.userNotificationSents[i].idInList,
                                 TYPE_NOTIFICATION.US_7, DateTime.Parse(userNotificationAllSent.userNotificationSents[i].timeSent), false);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts campaign 1 only once: while REGITERED_LOGIN is NO and isSendFirst is false, it sets
    /// the flag, schedules seven notifications and saves both stores. Example with base id 100,
    /// called at 10:00: ids 100 to 106 fall due at 10:01 through 10:07 and are labelled Day 1 to
    /// Day 7.
    /// </summary>
    public void SendNotification_RegisterLogin()
    {
        int baseId = userNotificationAll.userNotifications[0].id;
        if (PlayerPrefs.GetString(CONDITION_PUSH.REGITERED_LOGIN.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            if (!userNotificationAll.userNotifications[0].isSendFirst)
            {
                // The flag is set before scheduling, so a repeated call does nothing even if the
                // loop stops early. A null from CreateNotification returns before the saves, which
                // leaves the flag and any records added so far unsaved until another save runs.
                userNotificationAll.userNotifications[0].isSendFirst = true;
                for (int i = 0; i < 7; i++)
                {
                    var notification = manager.CreateNotification();

                    if (notification == null)
                    {
                        return;
                    }

                    SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[0])
                    , "1 - Login/Register Day :" + (i + 1), "register_login_day_" + (i + 1), baseId, LocalChannel_US1, i, TYPE_NOTIFICATION.US_1, DateTime.Now.ToLocalTime().AddMinutes(i + 1), true);
                }

                SaveInfoNotification();
                SaveInfoNotificationSent();
            }
        }
    }

    /// <summary>
    /// Cancels the campaign 1 notifications that are still pending, using the ids stored in their
    /// records, then removes those records and saves. Records whose time has passed stay in the
    /// list. isSendFirst stays true, so SendNotification_RegisterLogin will not start the campaign
    /// again.
    /// </summary>
    public void CancelNotification_RegisterLogin()
    {
        // With no records there is nothing to cancel, so the method returns without saving.
        if (userNotificationAllSent.userNotificationSents.Count == 0) return;
        // Distinct drops entries that the record type's equality treats as repeats, before their
        // ids are cancelled.
        List<UserNotificationSent> listResult = userNotificationAllSent.userNotificationSents.Distinct().Where(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_1).ToList();
        for (int i = 0; i < listResult.Count; i++)
        {
            Debug.Log("US ID Cancel: " + listResult[i].id);
            manager.CancelNotification(listResult[i].id);
        }
        // RemoveAll uses the same predicate as the query above and reads Now again, so what it
        // removes is the pending US_1 records, not the delivered ones.
        userNotificationAllSent.userNotificationSents.RemoveAll(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_1);
        SaveInfoNotificationSent();
    }


    /// <summary>
    /// Starts campaign 2 once the user has registered and as long as part 1 lesson 1 is not
    /// reached. It schedules seven notifications one minute apart, with the same flag and save
    /// handling as SendNotification_RegisterLogin.
    /// </summary>
    public void SendNotification_LearnPart1Lession1()
    {
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.REGITERED_LOGIN.ToString(), DataInfo.NO).Equals(DataInfo.YES))
            {
                int baseId = userNotificationAll.userNotifications[1].id;
                if (!userNotificationAll.userNotifications[1].isSendFirst)
                {

                    userNotificationAll.userNotifications[1].isSendFirst = true;
                    for (int i = 0; i < 7; i++)
                    {
                        var notification = manager.CreateNotification();
                        if (notification == null)
                        {
                            return;
                        }

                        SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[1])
                        , "2 - Require learn p1 Day: " + (i + 1), "learn_part1_lession1_day_" + (i + 1), baseId, LocalChannel_US2,
                         i, TYPE_NOTIFICATION.US_2, DateTime.Now.ToLocalTime().AddMinutes(i + 1), true);
                    }
                    SaveInfoNotification();
                    SaveInfoNotificationSent();
                }
            }
        }
    }

    /// <summary>
    /// Follows the same steps as CancelNotification_RegisterLogin for US_2 records, but has no
    /// empty-list early return, so it always saves.
    /// </summary>
    public void CancelNotification_LearnPart1Lession1()
    {
        Debug.Log("--------cancel part 1 lession 1 ----------------------");
        List<UserNotificationSent> listResult = userNotificationAllSent.userNotificationSents.Distinct().Where(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_2).ToList();
        for (int i = 0; i < listResult.Count; i++)
        {
            Debug.Log("US ID Cancel: " + listResult[i].id + " ---: " + listResult[i].timeSent + " " + DateTime.Now.ToLocalTime());
            manager.CancelNotification(listResult[i].id);
        }
        userNotificationAllSent.userNotificationSents.RemoveAll(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_2);
        SaveInfoNotificationSent();
    }

    /// <summary>
    /// Starts campaign 3 after part 1 lesson 1 is reached and before part 1 is complete. Spacing is
    /// (i + 1) * 5 minutes, so days 1 to 7 fall 5, 10, 15, 20, 25, 30 and 35 minutes after the
    /// call.
    /// </summary>
    public void SendNotification_RequireCompletePart1Lession1()
    {
        Debug.Log("Send require 11: " + PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString() + " ::: " + PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_1.ToString())));
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.YES))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                int baseId = userNotificationAll.userNotifications[2].id;
                if (!userNotificationAll.userNotifications[2].isSendFirst)
                {

                    userNotificationAll.userNotifications[2].isSendFirst = true;
                    for (int i = 0; i < 7; i++)
                    {
                        var notification = manager.CreateNotification();
                        if (notification == null)
                        {
                            return;
                        }

                        SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[2])
                        , "3 - Require complete p1 Day: " + (i + 1), "require_complete_part1_day_" + (i + 1), baseId, LocalChannel_US3, i,
                         TYPE_NOTIFICATION.US_3, DateTime.Now.ToLocalTime().AddMinutes((i + 1) * 5), true);
                    }
                    SaveInfoNotification();
                    SaveInfoNotificationSent();
                }
            }
        }
    }

    /// <summary>
    /// Cancels pending US_3 records by their stored ids and removes them; records already delivered
    /// are kept.
    /// </summary>
    public void CancelNotification_RequireCompletePart1Lession1()
    {
        List<UserNotificationSent> listResult = userNotificationAllSent.userNotificationSents.Distinct().Where(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_3).ToList();
        for (int i = 0; i < listResult.Count; i++)
        {
            Debug.Log("US ID Cancel: " + listResult[i].id);
            manager.CancelNotification(listResult[i].id);
        }
        userNotificationAllSent.userNotificationSents.RemoveAll(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_3);
        SaveInfoNotificationSent();
    }

    /// <summary>
    /// Campaign 4 needs LEARN_PART_2_LESSION_1 at YES and COMPLETE_PART_2 at NO, and uses the same
    /// five-minute spacing as campaign 3.
    /// </summary>
    public void SendNotification_RequireCompletePart2Lession1()
    {
        Debug.Log("Send require part 2 lession 1: " + PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_2_LESSION_1.ToString()));
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_2_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.YES))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_2.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                int baseId = userNotificationAll.userNotifications[3].id;
                if (!userNotificationAll.userNotifications[3].isSendFirst)
                {
                    userNotificationAll.userNotifications[3].isSendFirst = true;
                    for (int i = 0; i < 7; i++)
                    {
                        var notification = manager.CreateNotification();
                        if (notification == null)
                        {
                            return;
                        }

                        SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[3])
                        , "4 - Require complete p2 Day: " + (i + 1), "require_complete_part2_day_" + (i + 1), baseId, LocalChannel_US4, i,
                         TYPE_NOTIFICATION.US_4, DateTime.Now.ToLocalTime().AddMinutes((i + 1) * 5), true);
                    }
                    SaveInfoNotification();
                    SaveInfoNotificationSent();
                }
            }
        }
    }

    /// <summary>
    /// Cancels pending US_4 records by their stored ids, removes them and saves.
    /// </summary>
    public void CancelNotification_RequireCompletePart2Lession1()
    {
        List<UserNotificationSent> listResult = userNotificationAllSent.userNotificationSents.Distinct().Where(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_4).ToList();
        for (int i = 0; i < listResult.Count; i++)
        {
            Debug.Log("US ID Cancel: " + listResult[i].id);
            manager.CancelNotification(listResult[i].id);
        }
        userNotificationAllSent.userNotificationSents.RemoveAll(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_4);
        SaveInfoNotificationSent();
    }

    /// <summary>
    /// Campaign 5 needs LEARN_PART_3_LESSION_1 at YES and COMPLETE_PART_3 at NO; it also uses
    /// five-minute spacing, 5 to 35 minutes after the call.
    /// </summary>
    public void SendNotification_RequireCompletePart3Lession1()
    {
        if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_3_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.YES))
        {
            if (PlayerPrefs.GetString(CONDITION_PUSH.COMPLETE_PART_3.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                int baseId = userNotificationAll.userNotifications[4].id;
                if (!userNotificationAll.userNotifications[4].isSendFirst)
                {
                    userNotificationAll.userNotifications[4].isSendFirst = true;
                    for (int i = 0; i < 7; i++)
                    {
                        var notification = manager.CreateNotification();
                        if (notification == null)
                        {
                            return;
                        }

                        SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[4])
                        , "5 - Require complete p3 Day: " + (i + 1), "require_complete_part3_day_" + (i + 1), baseId, LocalChannel_US5, i,
                         TYPE_NOTIFICATION.US_5, DateTime.Now.ToLocalTime().AddMinutes((i + 1) * 5), true);
                    }
                    SaveInfoNotification();
                    SaveInfoNotificationSent();
                }
            }
        }
    }

    /// <summary>
    /// Cancels pending US_5 records by their stored ids, removes them and saves.
    /// </summary>
    public void CancelNotification_RequireCompletePart3Lession1()
    {
        List<UserNotificationSent> listResult = userNotificationAllSent.userNotificationSents.Distinct().Where(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_5).ToList();
        for (int i = 0; i < listResult.Count; i++)
        {
            Debug.Log("US ID Cancel: " + listResult[i].id);
            manager.CancelNotification(listResult[i].id);
        }
        userNotificationAllSent.userNotificationSents.RemoveAll(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_5);
        SaveInfoNotificationSent();
    }

    /// <summary>
    /// Campaign 6 needs only REGISTER_VIP_MHBL still at NO, and schedules seven notifications one
    /// minute apart.
    /// </summary>
    public void SendNotification_RegisterVip()
    {
        if (PlayerPrefs.GetString(CONDITION_PUSH.REGISTER_VIP_MHBL.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            int baseId = userNotificationAll.userNotifications[5].id;
            if (!userNotificationAll.userNotifications[5].isSendFirst)
            {
                userNotificationAll.userNotifications[5].isSendFirst = true;
                for (int i = 0; i < 7; i++)
                {
                    var notification = manager.CreateNotification();
                    if (notification == null)
                    {
                        return;
                    }

                    SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[5])
                    , "6 - Require register Vip Day: " + (i + 1), "register_vip_day_" + (i + 1), baseId, LocalChannel_US6, i,
                     TYPE_NOTIFICATION.US_6, DateTime.Now.ToLocalTime().AddMinutes(i + 1), true);
                }
                SaveInfoNotification();
                SaveInfoNotificationSent();
            }
        }
    }

    /// <summary>
    /// Cancels pending US_6 records by their stored ids, removes them and saves.
    /// </summary>
    public void CancelNotification_RegisterVip()
    {
        List<UserNotificationSent> listResult = userNotificationAllSent.userNotificationSents.Distinct().Where(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_6).ToList();
        for (int i = 0; i < listResult.Count; i++)
        {
            Debug.Log("US ID Cancel: " + listResult[i].id);
            manager.CancelNotification(listResult[i].id);
        }
        userNotificationAllSent.userNotificationSents.RemoveAll(x => DateTime.Compare(DateTime.Now.ToLocalTime(), DateTime.Parse(x.timeSent)) < 0 && x.type == TYPE_NOTIFICATION.US_6);
        SaveInfoNotificationSent();
    }

    /// <summary>
    /// Marks BECAME_VIP_MHBL as YES before anything else, so the method acts at most once while
    /// that key keeps its value, even when campaign 7 was already started or CreateNotification
    /// returns null. It schedules a single notification with day index 0, so its id equals the base
    /// id, due one minute after the call.
    /// </summary>
    public void SendNotification_BecameVip()
    {
        if (PlayerPrefs.GetString(CONDITION_PUSH.BECAME_VIP_MHBL.ToString(), DataInfo.NO).Equals(DataInfo.NO))
        {
            PlayerPrefs.SetString(CONDITION_PUSH.BECAME_VIP_MHBL.ToString(), DataInfo.YES);
            int baseId = userNotificationAll.userNotifications[6].id;
            if (!userNotificationAll.userNotifications[6].isSendFirst)
            {
                userNotificationAll.userNotifications[6].isSendFirst = true;
                var notification = manager.CreateNotification();
                if (notification == null)
                {
                    return;
                }
                SendNotification(notification, getNotificationDetails(userNotificationAll.userNotifications[6])
                , "7 - Became Vip !", "became_vip", baseId, LocalChannel_US7, 0,
                 TYPE_NOTIFICATION.US_7, DateTime.Now.ToLocalTime().AddMinutes(1), true);
                SaveInfoNotification();
                SaveInfoNotificationSent();
            }
        }
    }

    #region LOAD DATA
    //----------------------------LOAD DATA---------------------------------------------//
    public void SaveInfoNotification()
    {
        // JsonUtility writes the object's serializable fields, including each entry's isSendFirst,
        // so a campaign that has started stays started across sessions.
        string jsonString = JsonUtility.ToJson(userNotificationAll);

        PlayerPrefs.SetString(DataInfo.DATA_INFO_NOTIFICATION, jsonString);
    }

    /// <summary>
    /// With no stored copy, the current in-memory defaults are written so that later loads find
    /// them; otherwise the stored JSON replaces the whole object.
    /// </summary>
    public void LoadInfoNotification()
    {
        if (!PlayerPrefs.HasKey(DataInfo.DATA_INFO_NOTIFICATION))
        {
            SaveInfoNotification();
            return;
        }

        string jsonString = PlayerPrefs.GetString(DataInfo.DATA_INFO_NOTIFICATION);

        userNotificationAll = JsonUtility.FromJson<UserNotifications>(jsonString);
    }

    /// <summary>
    /// Called after every batch schedule and every cancel, so the record list in PlayerPrefs
    /// follows the in-memory list.
    /// </summary>
    public void SaveInfoNotificationSent()
    {
        string jsonString = JsonUtility.ToJson(userNotificationAllSent);

        PlayerPrefs.SetString(DataInfo.DATA_INFO_NOTIFICATION_SENT, jsonString);
    }

    /// <summary>
    /// Unlike LoadInfoNotification, a missing key only starts an empty list and writes nothing
    /// until the next save.
    /// </summary>
    public void LoadInfoNotificationSent()
    {
        if (!PlayerPrefs.HasKey(DataInfo.DATA_INFO_NOTIFICATION_SENT))
        {
            userNotificationAllSent.userNotificationSents = new List<UserNotificationSent>();
            return;
        }

        string jsonString = PlayerPrefs.GetString(DataInfo.DATA_INFO_NOTIFICATION_SENT);

        userNotificationAllSent = JsonUtility.FromJson<UserNotificationsSent>(jsonString);
    }

    /// <summary>
    /// Counts every record kept, including ones whose time has passed, because the cancel methods
    /// remove only the pending ones.
    /// </summary>
    public int getCountNotifySend()
    {
        return userNotificationAllSent.userNotificationSents.Count;
    }
    //--------------------------------LOAD DATA END-----------------------------------------------//
    #endregion


    #region IsPause IsFocus
    //---------------------------USE TO CATCH EVENT PAUSE AND CATCH EVENT RESUME-------------------//
    private void OnApplicationFocus(bool hasFocus)
    {
        // Gaining focus starts GetTrackingData after a half-second delay through
        // DelayGetTrackingData; losing focus only sets isPaused.
        isPaused = !hasFocus;
        if (hasFocus)
        {
            Debug.Log("-----has focusss-----------");
            StartCoroutine(DelayGetTrackingData());
        }
    }

    /// <summary>
    /// Each focus gain starts its own delayed call, so quick focus changes can queue several
    /// GetTrackingData calls.
    /// </summary>
    private System.Collections.IEnumerator DelayGetTrackingData()
    {
        yield return new WaitForSeconds(0.5f);
        GetTrackingData();
    }

    /// <summary>
    /// A pause event overwrites whatever the last focus event stored in isPaused.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        isPaused = pauseStatus;
    }
    //----------------------------USE TO CATCH EVENT PAUSE AND CATCH EVENT RESUME------------------//
    #endregion
}
