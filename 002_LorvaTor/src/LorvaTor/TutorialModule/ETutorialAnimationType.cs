/*
 * Lists the three tutorial animation kinds; members take default values 0, 1, 2.
 */
namespace LorvaTor.TutorialModule
{
	public enum ETutorialAnimationType
	{
		StartAnim,
		ShowLeftOverCardAnim,
		PlayerChangeAnim
	}
}
