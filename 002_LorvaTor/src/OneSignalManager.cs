/*
 * Starts the OneSignal push service on Awake with the app id and project number listed for the
 * running bundle identifier. It keeps the device push token as bytes once OneSignal reports it.
 * SetTag and SetSubscription pass a user tag and the notification opt-in straight to OneSignal.
 */
using System.Collections.Generic;
using LorvaTor;
using UnityEngine;
using DateTime = System.DateTime;
using Exception = System.Exception;
using DateTimeKind = System.DateTimeKind;
using CultureInfo = System.Globalization.CultureInfo;

[System.Serializable]
public class OneSignalInfoByBundleId
{
    public string BundleId;
    public string OneSignalAppId;
    public string OneSignalGoogleProjectNumber;
}

public class OneSignalManager : MonoSingleton<OneSignalManager>
{
    /// <summary>
    /// Filled in the inspector. It must hold an entry whose BundleId equals Application.identifier,
    /// because Awake reads the found entry directly.
    /// </summary>
    public List<OneSignalInfoByBundleId> AllInfoByBundleId = new List<OneSignalInfoByBundleId>();

    /// <summary>
    /// Null until the IdsAvailable callback runs. That callback can arrive after Awake, so readers
    /// must allow for the value being unset.
    /// </summary>
    public static byte[] PushToken { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        OneSignalInfoByBundleId oneSignalInfo = AllInfoByBundleId.Find(info => info.BundleId == Application.identifier);
        string strAppId = oneSignalInfo.OneSignalAppId;
        string strGoogleProjNum = oneSignalInfo.OneSignalGoogleProjectNumber;
        OneSignal.StartInit(strAppId, strGoogleProjNum).HandleNotificationOpened(HandleNotificationOpened).HandleNotificationReceived(HandleNotificationReceived).EndInit();
        OneSignal.IdsAvailable((userId, pushToken) =>
        {
            Debug.Log("OneSignalManager::Awake new push token received");
            PushToken = PushTokenStringToBytes(pushToken);
        });
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }

    public void SetTag(string aUser)
    {
        OneSignal.SendTag("user_tag", aUser);
    }

    public void SetSubscription(bool aNotificationsOn)
    {
        OneSignal.SetSubscription(aNotificationsOn);
    }

    static void HandleNotificationOpened(OSNotificationOpenedResult aResult)
    { }

    static void HandleNotificationReceived(OSNotification aNotification)
    { }

    /// <summary>
    /// Encodes the token text as UTF-8 rather than parsing it, so the token "ab" gives the two
    /// bytes 0x61 and 0x62.
    /// </summary>
    static byte[] PushTokenStringToBytes(string aPushToken)
    {
        return System.Text.Encoding.UTF8.GetBytes(aPushToken);
    }

    static byte[] HexStringToByteArray(string aHexString)
    {
        int NumberChars = aHexString.Length;
        byte[] bytes = new byte[NumberChars / 2];
        for (int i = 0; i < NumberChars; i += 2)
        {
            bytes[i / 2] = System.Convert.ToByte(aHexString.Substring(i, 2), 16);
        }
        return bytes;
    }
}
