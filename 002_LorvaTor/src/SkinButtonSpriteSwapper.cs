using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Holds the button sprites (SpriteState) of the current skin; the owner applies them (see
/// ChatOptionHandle).
/// </summary>
public class SkinButtonSpriteSwapper : SkinSwapper
{
	[Serializable]
	public class SkinSpriteStateInfo
	{
		public EStoreProductId SkinID;
		public SpriteState SpriteState;
	}

	public SpriteState DefaultSpriteState;
	public List<SkinSpriteStateInfo> SwapInfos = new List<SkinSpriteStateInfo>();

	private SpriteState m_CurrentSpriteState;

	private void Awake()
	{
		m_CurrentSpriteState = DefaultSpriteState;
	}

	public SpriteState GetCurrentSpriteState()
	{
		return m_CurrentSpriteState;
	}

	public override void TriggerSkinSwap(EStoreProductId aSkinID)
	{
		SkinSpriteStateInfo lInfo = SwapInfos.Find(s => s.SkinID == aSkinID);
		m_CurrentSpriteState = lInfo != null ? lInfo.SpriteState : DefaultSpriteState;
	}
}
