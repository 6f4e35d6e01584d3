// Stand-in for the Sinput input library, which can't be had here. The host (example/, tests/)
// feeds each named axis its value and says whether it comes from a stick, whose values are
// scaled by deltaTime (PrefersDeltaUse true), or from a mouse, whose values are already deltas.
using System.Collections.Generic;

public static class Sinput {
    static readonly Dictionary<string, (float value, bool fromStick)> axes = new Dictionary<string, (float, bool)>();

    public static void SetAxis(string name, float value, bool fromStick) => axes[name] = (value, fromStick);

    public static float GetAxis(string name) => axes.TryGetValue(name, out var axis) ? axis.value : 0f;

    public static bool PrefersDeltaUse(string name) => axes.TryGetValue(name, out var axis) && axis.fromStick;
}
