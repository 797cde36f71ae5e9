using UnityEngine;

public static class BravoMaths
{
	/// <summary>
	/// Which side of fwd targetDir lies on, seen along up: 1 on one side, -1 on the other, 0 when
	/// they are parallel.
	/// </summary>
	public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		float dir = Vector3.Dot(Vector3.Cross(fwd, targetDir), up);
		if (dir > 0f)
		{
			return 1f;
		}
		else if (dir < 0f)
		{
			return -1f;
		}
		return 0f;
	}
}
