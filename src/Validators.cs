// Validators.cs
using UnityEngine;

public static class Validators
{
	/// <summary>
	/// Inclusive check, so val equal to min or max passes; any value outside the range logs an
	/// error and returns false.
	/// </summary>
	public static bool validRange(float min, float max, float val)
	{
		if (val < min || val > max)
		{
			Logger.LogError("The value: " + val + " must be a valid float between " + min + " and " + max);
			return false;
		} else
		{
			return true;
		}
	}
}
