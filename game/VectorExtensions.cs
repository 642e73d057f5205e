using UnityEngine;

/// <summary>
/// v.With(y: 0) is a copy of v with only the named components replaced.
/// </summary>
public static class VectorExtensions
{
	public static Vector3 With(this Vector3 inVector, float? x = null, float? y = null, float? z = null)
	{
		return new Vector3(x ?? inVector.x, y ?? inVector.y, z ?? inVector.z);
	}
}
