/*
 * Maps store products to skin settings (pawn prefabs, card colours, music and sound IDs, board,
 * grid, UI and carousel art) held in a ScriptableObject asset. Both lookups scan SkinSettings in
 * list order and fall back to DefaultSettings when nothing matches. The active skin is recorded as
 * DLC elements in the application's configuration settings: SetActiveSkin adds the chosen skin's
 * store ID there and removes the IDs of the other listed skins that are present.
 */
using UnityEngine;
using System.Collections.Generic;

public class DLCSkinMap : ScriptableObject
{
	public DLCSkinSettings DefaultSettings = new DLCSkinSettings ();
	public List<DLCSkinSettings> SkinSettings = new List<DLCSkinSettings> ();

	/// <summary>
	/// Compares each StoreID's enum text to aSkinID, so the caller must pass the enum member's name
	/// as a string; the first match in list order wins.
	/// </summary>
	public DLCSkinSettings GetSkinSettingsByIDName( string aSkinID )
	{
		foreach (var setting in SkinSettings)
		{
			if ( setting.StoreID.ToString() == aSkinID )
				return setting;
		}
		return DefaultSettings;
	}

	/// <summary>
	/// If several listed skins have their store ID among the DLC elements, the one earliest in
	/// SkinSettings is returned.
	/// </summary>
	public DLCSkinSettings GetSkinSettingsByActiveDLCs()
	{
		var lDLCConfigurations = OnitamaApplicationManager.Instance.Configuration.Settings.GetDLCElementsCopy();
		foreach ( var setting in SkinSettings )
		{
			if ( lDLCConfigurations.Contains( setting.StoreID ) )
				return setting;
		}
		return DefaultSettings;
	}

	public void SetActiveSkin( ESkin aSkinToActivate )
	{
		// Find returns null when no entry has aSkinToActivate; the loop then takes the else branch
		// for every entry and only removes IDs.
		DLCSkinSettings lSkinSettings = SkinSettings.Find ( s => s.Skin == aSkinToActivate );

		var lDLCConfigurations = OnitamaApplicationManager.Instance.Configuration.Settings.GetDLCElementsCopy();
		foreach (var setting in SkinSettings)
		{
			if ( lSkinSettings == setting )
			{
				// The Default skin never adds its store ID, and an ID already among the DLC
				// elements is not added a second time.
				if ( lSkinSettings.Skin != ESkin.Default && !lDLCConfigurations.Contains( setting.StoreID ) )
					OnitamaApplicationManager.Instance.Configuration.Settings.AddDLCElement( lSkinSettings.StoreID );
			}
			else
			{
				// Tests run against the list read before the loop, so adds and removes made inside
				// the loop do not change later checks.
				if ( lDLCConfigurations.Contains( setting.StoreID ) )
					OnitamaApplicationManager.Instance.Configuration.Settings.RemoveDLCElement( setting.StoreID );
			}
		}
	}
}

/// <summary>
/// One skin's assets, keyed by Skin and StoreID; each Header group has a HideInInspector bool
/// serialized alongside its fields.
/// </summary>
[System.Serializable]
public class DLCSkinSettings
{
	public ESkin Skin;
	public EStoreProductId StoreID;

	[Header ("Prefabs")]
	[HideInInspector]
	public bool ShowPrefabSettings;

	public GameObject	KingPawnPrefab;
	public GameObject	MinionPawnPrefab;
	public GameObject	ToriiPrefab;

	[Header ("Cards")]
	[HideInInspector]
	public bool			ShowCardSettings;
	public ActionCardColors CardColorsInfo = new ActionCardColors();

	[Header ("Music")]
	[HideInInspector]
	public bool			ShowMusicSettings;
	public string		GameMusicID;
	public string		VictorySFX_ID;
	public string		DefeatSFX_ID;

	[Header ("Board")]
	[HideInInspector]
	public bool				ShowBoardSettings;
	public Sprite			TatamiSprite;
	public Sprite			BoardBlueBackgroundSprite;
	public Sprite			BoardRedBackgroundSprite;
	public Sprite			BoardTempleSprite;
	public Color			BoardTempleSpriteBlueColor;
	public Color			BoardTempleSpriteRedColor;

	[Header ("Grid Selection")]
	[HideInInspector]
	public bool				ShowGridSelectionSettings;
	public Color 			GridSelectorBlueColor;
	public Color 			GridSelectorBlueGlowColor;
	public Color 			GridSelectorRedColor;
	public Color 			GridSelectorRedGlowColor;

	[Header ("UI Settings")]
	[HideInInspector]
	public bool		ShowUISettings;
	public Color	UIColor;

	[Header ("Carousel Settings")]
	[HideInInspector]
	public bool		ShowCarouselSettings;
	public Sprite PreviewImage;
	public Sprite PreviewPawnImage;
}
