/*
 * Ties an agent to its owning Player. Play does nothing unless overridden.
 */
namespace LorvaTor.EltaVio
{
    public class BaseAgent
    {
        protected Player _Owner;

        public BaseAgent(Player aOwner)
        {
            _Owner = aOwner;
        }

        public virtual void Play()
        {
        }
    }
}
