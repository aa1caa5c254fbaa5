using UnityEngine;

/// <summary>
/// Component that changes its look with the skin; screens call it on every such child.
/// </summary>
public abstract class SkinSwapper : MonoBehaviour
{
	/// <summary>
	/// aSkinID is the store id of the skin; EStoreProductId.count (or any id without an entry)
	/// gives the default look.
	/// </summary>
	public abstract void TriggerSkinSwap(EStoreProductId aSkinID);
}
