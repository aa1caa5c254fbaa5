/*
 * Keeps, for each skin id, the entry whose sprite goes to the target Image, falling back to the
 * default entry when no entry matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Swaps the sprite of an Image per skin.
/// </summary>
public class SkinSpriteSwapper : SkinSwapper
{
	[Serializable]
	public class SkinSpriteSwapInfo
	{
		public EStoreProductId SkinID;
		public Sprite SpriteToSwapTo;
	}

	public Image TargetImage;
	public SkinSpriteSwapInfo DefaultInfo = new SkinSpriteSwapInfo { SkinID = EStoreProductId.count };
	public List<SkinSpriteSwapInfo> SwapInfos = new List<SkinSpriteSwapInfo>();

	private SkinSpriteSwapInfo m_CurrentInfo;

	public SkinSpriteSwapInfo GetCurrentSpriteInfo()
	{
		// Before the first swap the current entry is null, so callers get the default entry.
		return m_CurrentInfo ?? DefaultInfo;
	}

	public override void TriggerSkinSwap(EStoreProductId aSkinID)
	{
		m_CurrentInfo = SwapInfos.Find(s => s.SkinID == aSkinID) ?? DefaultInfo;

		// Without a target Image, only the current entry changes.
		if (TargetImage != null)
			TargetImage.sprite = m_CurrentInfo.SpriteToSwapTo;
	}
}
