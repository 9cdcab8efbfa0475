/*
 * Holds shared read-only values that the rest of the game can use.
 */
using System;

public static class Constants {
	/// <summary>
	/// A negative span: subtracting it from a time adds one second.
	/// </summary>
	public static readonly TimeSpan MINUS_ONE_SECOND = TimeSpan.FromSeconds(-1);
}
