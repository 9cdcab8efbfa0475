/// <summary>
/// Static helpers for points on a 2D plane: rotation, distances, approximate-equality checks, and a
/// modulo that stays non-negative for a positive divisor.
/// </summary>
public static class MathUtils
{
	public static UnityEngine.Vector3 RotateVectorIn2D(UnityEngine.Vector3 vector, float angle)
	{
		UnityEngine.Vector3 result = default(UnityEngine.Vector3);
		// Counterclockwise rotation by an angle in radians, with z dropped to 0; (1,0,5) rotated
		// by π/2 gives about (0,1,0).
		result.x = vector.x * UnityEngine.Mathf.Cos(angle) - vector.y * UnityEngine.Mathf.Sin(angle);
		result.y = vector.x * UnityEngine.Mathf.Sin(angle) + vector.y * UnityEngine.Mathf.Cos(angle);
		return result;
	}

	public static bool ArePointsAlmostEqual(UnityEngine.Vector3 firstPoint, UnityEngine.Vector3 secondPoint)
	{
		// Unlike the 2D variants, this comparison counts z.
		return UnityEngine.Vector3.Distance(firstPoint, secondPoint) <= 0.01f;
	}

	public static bool Are2DPointsAlmostEqual(UnityEngine.Vector2 firstPoint, UnityEngine.Vector2 secondPoint)
	{
		return Are2DPointsAlmostEqual(firstPoint, secondPoint, 0.01f);
	}

	public static float GetSquaredDistance(UnityEngine.Vector3 firstVector, UnityEngine.Vector3 secondVector)
	{
		// Ignores z; from (0,0) to (3,4) it gives 25.
		return UnityEngine.Mathf.Pow(secondVector.x - firstVector.x, 2f) + UnityEngine.Mathf.Pow(secondVector.y - firstVector.y, 2f);
	}

	public static float GetDistance(UnityEngine.Vector2 firstVector, UnityEngine.Vector2 secondVector)
	{
		return UnityEngine.Mathf.Pow(UnityEngine.Mathf.Pow(secondVector.x - firstVector.x, 2f) + UnityEngine.Mathf.Pow(secondVector.y - firstVector.y, 2f), 0.5f);
	}

	public static bool Are2DPointsAlmostEqual(UnityEngine.Vector2 firstPoint, UnityEngine.Vector2 secondPoint, float threshold, bool useSquaredDistance = true)
	{
		if (!useSquaredDistance)
		{
			return UnityEngine.Vector2.Distance(firstPoint, secondPoint) <= threshold;
		}
		// Comparing squares avoids a square root; the default 0.01 becomes 0.0001.
		return GetSquaredDistance(firstPoint, secondPoint) <= threshold * threshold;
	}

	public static float GetVectorMagnitude2D(UnityEngine.Vector3 vector)
	{
		return UnityEngine.Mathf.Sqrt(vector.x * vector.x + vector.y * vector.y);
	}

	public static int Mod(int dividend, int divisor)
	{
		// Adding the divisor lifts negative remainders, so Mod(-1, 3) is (-1 + 3) % 3 = 2; a
		// divisor of 0 throws.
		return (dividend % divisor + divisor) % divisor;
	}
}
