/*
 * Static fields wrap Android Java classes and, on the type's first use, fetch UnityPlayer's
 * current activity object.
 */
using UnityEngine;

public static class VibrationActivity
{
    public static AndroidJavaClass activityClass = new AndroidJavaClass("com.izaron.androideffects.vibration.MyMainActivity");

    public static AndroidJavaClass unityActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    public static AndroidJavaObject activityObj = unityActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
}
