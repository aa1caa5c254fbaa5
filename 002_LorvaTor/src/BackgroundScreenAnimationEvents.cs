using LorvaTor.Audio;
using UnityEngine;

/// <summary>
/// Connects animation events of the <see cref="BackgroundScreen"/> to the <see cref="AudioInterface"/>.
/// </summary>
public class BackgroundScreenAnimationEvents : MonoBehaviour
{
	/// <summary>
	/// Called when the logo animates in.
	/// </summary>
	public void OnLogoIn()
	{
		// Invoked by an animation event on the logo, so the method name must match the event set
		// on the clip.
		AudioInterface.PlaySound("Onitama_Start Game", 1f, 0f, 0f, null);
	}
}
