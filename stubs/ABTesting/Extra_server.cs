// Stand-in for the A/B testing SDK, the members the retention tracker uses: whether the service has started, and
// a goal tracked once (counted as one).
public static partial class ABTestingManager
{
    public static bool StatusEnabled
    {
        get { return initialised; }
    }
}

public partial class ABTestingVariant
{
    public void TrackGoal(string goal)
    {
        TrackGoal(goal, 1);
    }
}
