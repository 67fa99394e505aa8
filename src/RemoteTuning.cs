using UnityEngine;

/// <summary>
/// Difficulty values the remote settings service may override. Like GameController's camera
/// constants, each radius follows a / distance + b: its min at a remaining distance of 400 and its
/// max at 100. For example, 2000 / 400 + 5 = 10 and 2000 / 100 + 5 = 25.
/// </summary>
public static class RemoteTuning
{
    public static float dA = 2000f;
    public static float dB = 5f;
    public static float tA = 1333.3333f;
    public static float tB = 1.6666667f;
    public static float minDeerRadius = 10f;
    public static float maxDeerRadius = 25f;
    public static float minTrackerRadius = 5f;
    public static float maxTrackerRadius = 15f;

    public static void UpdateSettings()
    {
        dA = RemoteSettings.GetFloat("dA", dA);
        dB = RemoteSettings.GetFloat("dB", dB);
        tA = RemoteSettings.GetFloat("tA", tA);
        tB = RemoteSettings.GetFloat("tB", tB);
        minDeerRadius = RemoteSettings.GetFloat("minDeerRadius", minDeerRadius);
        maxDeerRadius = RemoteSettings.GetFloat("maxDeerRadius", maxDeerRadius);
        minTrackerRadius = RemoteSettings.GetFloat("minTrackerRadius", minTrackerRadius);
        maxTrackerRadius = RemoteSettings.GetFloat("maxTrackerRadius", maxTrackerRadius);
    }
}
