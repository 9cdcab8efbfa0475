// Stand-in for the NativeShare plugin (not available here): sharing writes to the log.
using UnityEngine;

public static class NativeShare
{
	public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
	{
		Debug.Log("[NativeShare] share " + mimeType + " " + filePath + " " + subject + " " + body + " " + url);
	}
}
