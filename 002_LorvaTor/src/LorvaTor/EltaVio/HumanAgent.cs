/*
 * Adds no behaviour to BaseAgent; only its type distinguishes it.
 */
namespace LorvaTor.EltaVio
{
    public class HumanAgent : BaseAgent
    {
        public HumanAgent(Player aOwner) : base(aOwner)
        {
        }
    }
}
