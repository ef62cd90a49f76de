/*
 * RAIN behavior tree activation manager whose initialization and pre-action hooks do nothing.
 */
using RAIN.Core;
using RAIN.BehaviorTrees;

public class AI_Manager_1 : BTActivationManager
{
    public override void InitBehavior(Agent actor)
    {
    }

    protected override void PreAction(Agent actor, float deltaTime)
    {

    }
}
