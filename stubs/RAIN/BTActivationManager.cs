// Stand-in for the RAIN AI library's behaviour-tree activation manager: the hooks a game overrides to set up an
// agent's behaviour and to act before each step of its tree. No behaviour trees run here; the base hooks do nothing.
using RAIN.Core;

namespace RAIN.BehaviorTrees
{
    public class BTActivationManager
    {
        /// <summary>Called once when the agent's behaviour tree starts.</summary>
        public virtual void InitBehavior(Agent actor)
        {
        }

        /// <summary>Called before each step of the agent's behaviour tree.</summary>
        protected virtual void PreAction(Agent actor, float deltaTime)
        {
        }
    }
}
