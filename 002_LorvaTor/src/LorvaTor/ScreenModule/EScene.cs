/*
 * Scene enum of the screen module, holding one value, OnitamaGameplay.
 */
namespace LorvaTor.ScreenModule
{
	public enum EScene
	{
		OnitamaGameplay
	}
}
