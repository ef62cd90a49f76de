// Stand-in for the BehaviourMachine visual scripting library: the game imports its namespace but calls nothing in
// it, so it holds no public type.
namespace BehaviourMachine
{
    static class Namespace
    {
    }
}
