/*
 * Agent kinds a player can be: Human or AI.
 */
namespace LorvaTor.EltaVio
{
	public enum EAgentType
	{
		Human,
		AI
	}
}
