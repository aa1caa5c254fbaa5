/*
 * Groups the saved configuration into one serializable object, with ApplicationSettings holding
 * the player's flags, counters and owned DLC list. DLC ids are kept as ints in a private
 * JSON-serialized list. Callers write them through the enum-typed setter or the add and remove
 * methods, and read them only as a converted copy.
 */
using System.Collections.Generic;
using System.Linq;
using Eppy;
using LorvaTor;
using LorvaTor.Localization;
using LorvaTor.SaveModule;
using LorvaTor.EltaVio;
using Newtonsoft.Json;
using UnityEngine;


/// <summary>
/// Every member except LocalSave starts non-null, so nested objects can be read before anything is
/// loaded. OnlineFilter and OnlineGameParameters are separate instances of the same type.
/// </summary>
[System.Serializable]
public class BaseConfiguration : BaseSave
{
    public LocalSaveGame LocalSave  = null;
    public string        BaseProfileName = string.Empty;
    public OnitamaProfile Profile = new OnitamaProfile();
    public OnlineGameParameters OnlineFilter = new OnlineGameParameters();
    public OnlineGameParameters OnlineGameParameters = new OnlineGameParameters();
    public LoginParameters LoginParams = new LoginParameters();
    public ApplicationSettings Settings = new ApplicationSettings();
}

[System.Serializable]
public class ApplicationSettings
{
    public bool NotificationsOn = false;

    public float MusicVolumePercentage = 1.0f;
    public float SoundVolumePercentage = 1.0f;

    public string Language = string.Empty;
    public int DefaultAILevel = 0;

    /// <summary>
    /// The list is stored as ints and marked JsonProperty so this private field is written to and
    /// read from JSON, while the enum-typed property below is excluded.
    /// </summary>
    [JsonProperty]
    private List<int> m_DLC_Elements = new List<int>();

    [JsonIgnore]
    public List<EStoreProductId> DLC_Elements
    {
        set
        {
            // Assigning null resets the store to an empty list, so the other members can call
            // Contains without a null check. Duplicates in an assigned list are kept as given.
            if (value != null)
            {
                m_DLC_Elements = value.Select(dlc => (int)dlc).ToList();
            }
            else
            {
                m_DLC_Elements = new List<int>();
            }
        }
    }

    public string DeviceID = string.Empty;
    public bool UseBaseDeck = true;

    public int AuthenticateSuccessCount = 0;
    public int BootCount = 0;
    public int TotalGamesPlayed = 0;
    public int TotalAIGamesPlayed = 0;
    public int TotalOnlineGamesPlayed = 0;
    public int TotalPassNPlayGamesPlayed = 0;
    public int ShownRegisterAsmodeeAccountPopupCount = 0;
    public int ShownPurchaseDLCReminderPopupCount = 0;
    public int LastRateCheck = 0;

    public bool HasRated = false;
    public bool HasShowedLogInReminder = false;
    public bool HasShownRegisterAccountReminder = false;
    public bool HasShowedFirstPurchaseDLCReminder = false;
    public bool HasShowedSecondPurchaseDLCReminder = false;

    /// <summary>
    /// Ids that are already present are skipped, so adding the same product twice leaves a single
    /// entry.
    /// </summary>
    public void AddDLCElement(EStoreProductId aStoreProduct)
    {
        int iProductId = (int)aStoreProduct;
        if (!m_DLC_Elements.Contains(iProductId))
        {
            m_DLC_Elements.Add(iProductId);
        }
    }

    public void RemoveDLCElement(EStoreProductId aStoreProduct)
    {
        int iProductId = (int)aStoreProduct;
        if (m_DLC_Elements.Contains(iProductId))
        {
            m_DLC_Elements.Remove(iProductId);
        }
    }

    public bool ContainsDLCElement(EStoreProductId aStoreProduct)
    {
        return m_DLC_Elements.Contains((int)aStoreProduct);
    }

    /// <summary>
    /// Builds a new list on each call, so editing the returned list does not change the stored ids.
    /// </summary>
    public List<EStoreProductId> GetDLCElementsCopy()
    {
        return (m_DLC_Elements.Select(dlc => (EStoreProductId)dlc).ToList());
    }
}
