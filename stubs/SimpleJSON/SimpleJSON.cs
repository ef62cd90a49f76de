// Stand-in for the SimpleJSON library: the game imports its namespace but calls nothing in it, so it holds no
// public type.
namespace SimpleJSON
{
    static class Namespace
    {
    }
}
