namespace VelveZo {
	public static class Range {
		// Maps value linearly from [inMin, inMax] onto [outMin, outMax].
		public static float Convert(float value, float inMin, float inMax, float outMin, float outMax) {
			return outMin + (value - inMin) * (outMax - outMin) / (inMax - inMin);
		}
	}
}
