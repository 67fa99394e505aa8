// Stand-in for the platform's achievement service: nothing is sent. Signed in, each unlock and each
// increment is recorded, in order; signed out, nothing is reported.
using System.Collections.Generic;

public static class Achievement
{
    public static List<string> reported = new List<string>();

    public static void unlockAchievement(string id, bool authenticated)
    {
        if (authenticated)
        {
            reported.Add(id);
        }
    }

    public static void incrementAchivement(string id, bool authenticated, int steps)
    {
        if (authenticated)
        {
            reported.Add(id + " +" + steps);
        }
    }
}
