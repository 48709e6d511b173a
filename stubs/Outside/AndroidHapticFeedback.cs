// Stand-in for the device's haptic feedback bridge (HyperCasual.Vibration.AndroidHapticFeedback): each vibration is printed.
using System;
using UnityEngine;

namespace HyperCasual.Vibration
{
    public static class AndroidHapticFeedback
    {
        public static void Vibrate(long milliseconds)
        {
            Engine.Print("vibrate: " + milliseconds + " ms");
        }

        // pattern: off and on durations in ms; repeat: the index to repeat from, -1 for once.
        public static void Vibrate(long[] pattern, int repeat)
        {
            Engine.Print("vibrate: pattern " + string.Join(" ", pattern) + " repeat " + repeat);
        }
    }
}
