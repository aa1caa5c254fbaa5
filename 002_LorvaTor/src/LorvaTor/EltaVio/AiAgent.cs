/*
 * Adds no behaviour to BaseAgent; only its type tells it apart.
 */
namespace LorvaTor.EltaVio
{
    public class AiAgent : BaseAgent
    {
        public AiAgent(Player aOwner) : base(aOwner)
        {
        }
    }
}
