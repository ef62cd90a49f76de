// Stand-in for the RAIN AI library's agent: the AI character that an activation manager's hooks are given.
namespace RAIN.Core
{
    public class Agent
    {
    }
}
