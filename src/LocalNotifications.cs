using System;
using UnityEngine;
public class LocalNotifications : SingletonBehaviour<LocalNotifications>
{
    public enum NotificationExecuteMode
    {
        Inexact = 0,
        Exact = 1,
        ExactAndAllowWhileIdle = 2
    }

    #region Properties

    private static string fullClassName = @"net.agasper.unitynotification.UnityNotificationManager";
    private static string mainActivityClassName = @"com.unity3d.player.UnityPlayerNativeActivity";

    private int m_androidNotificationIndex = 1;

    #endregion

    #region Lifetime

    private void OnEnable()
    {
    }

    public void RegisterIOSNotifications()
    {
    }

    #endregion

    #region Methods

    public void SetNotification(int seconds, string title, string text)
    {
        Logging.Log("Setting up notification: " + text);

#if UNITY_IOS
            var n = new UnityEngine.iOS.LocalNotification();
            n.fireDate = System.DateTime.Now.AddSeconds(seconds);
            n.alertAction = "Like";
            n.alertBody = text;
            n.hasAction = true;
            n.applicationIconBadgeNumber = 1;
            n.soundName = UnityEngine.iOS.LocalNotification.defaultSoundName;

            UnityEngine.iOS.NotificationServices.ScheduleLocalNotification(n);
#else
        SendAndroidNotification(m_androidNotificationIndex++, seconds, title, text, new Color32(0xff, 0x44, 0x44, 0xff), true, true, true, string.Empty, NotificationExecuteMode.Inexact);
        SingletonPersistentBehaviour<GameProgress>.Instance.Settings.AndroidNotificationIndex = m_androidNotificationIndex;
#endif
    }

    public void ResetAllNotifications()
    {
        Logging.Log("Removing all notifications");
#if UNITY_IOS
            UnityEngine.iOS.NotificationServices.CancelAllLocalNotifications();
#else

        if (SingletonPersistentBehaviour<GameProgress>.Instance.Settings.AndroidNotificationIndex > m_androidNotificationIndex)
        {
            m_androidNotificationIndex = SingletonPersistentBehaviour<GameProgress>.Instance.Settings.AndroidNotificationIndex;
        }

        for (int i = 1; i < m_androidNotificationIndex; i++)
        {
            CancelAndroidNotification(i);
        }
        m_androidNotificationIndex = 1;
        SingletonPersistentBehaviour<GameProgress>.Instance.Settings.AndroidNotificationIndex = m_androidNotificationIndex;


#endif
    }

    private void SendAndroidNotification(int id, TimeSpan delay, string title, string message)
    {
        SendAndroidNotification(id, (int)delay.TotalSeconds, title, message, Color.white, true, true, true, string.Empty, NotificationExecuteMode.Inexact);
    }

    private void SendAndroidNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true,
        string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
    {
        
        AndroidJavaClass cls_UnityNotifManager = new AndroidJavaClass(fullClassName);
        if (cls_UnityNotifManager != null)
        {
            cls_UnityNotifManager.CallStatic("SetNotification", id, delay * 1000, title, message, message,
                sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon, "notify_icon_small", (bgColor.r * 256 * 256 + bgColor.g * 256 + bgColor.b), (int)executeMode, mainActivityClassName);
        }
    }

    private void SendRepeatingNotification(int id, long delay, long timeout, string title, string message, Color32 bgColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        AndroidJavaClass cls_UnityNotifManager = new AndroidJavaClass(fullClassName);
        if (cls_UnityNotifManager != null)
        {
            cls_UnityNotifManager.CallStatic("SetRepeatingNotification", id, delay * 1000, title, message,
                message, timeout * 1000, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon, "notify_icon_small", (bgColor.r * 256 * 256 + bgColor.g * 256 + bgColor.b), mainActivityClassName);
        }
    }

    private void CancelAndroidNotification(int id)
    {
        AndroidJavaClass cls_UnityNotifManager = new AndroidJavaClass(fullClassName);
        if (cls_UnityNotifManager != null)
        {
            cls_UnityNotifManager.CallStatic("CancelNotification", id);
        }
    }

    public static void CancelAllAndroidNotifications()
    {
        AndroidJavaClass cls_UnityNotifManager = new AndroidJavaClass(fullClassName);
        if (cls_UnityNotifManager != null)
        {
            cls_UnityNotifManager.CallStatic("CancelAll");
        }
    }


    #endregion
}
