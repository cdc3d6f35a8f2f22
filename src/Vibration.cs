/// <summary>
/// The phone's vibrator, through the plugin activity that VibrationActivity holds.
/// </summary>
public static class Vibration
{
	/// <summary>
	/// pattern is {delay, on, off, ...} in milliseconds; repeat is the index to loop from, or -1 for once.
	/// </summary>
	public static void Vibrate(long[] pattern, int repeat)
	{
		VibrationActivity.activityObj.Call("vibrate", pattern, repeat);
	}

	public static void Vibrate(long milliseconds)
	{
		VibrationActivity.activityObj.Call("vibrate", milliseconds);
	}

	public static void Cancel()
	{
		VibrationActivity.activityObj.Call("cancel");
	}
}
