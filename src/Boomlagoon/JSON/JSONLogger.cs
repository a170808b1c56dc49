using UnityEngine;

namespace Boomlagoon.JSON
{
	/// <summary>
	/// Helper class to log errors and messages.
	/// </summary>
	internal static class JSONLogger
	{
		/// <summary>
		/// Forwards to the Unity console; Error appears as an error entry.
		/// </summary>
		public static void Log(string str)
		{
			Debug.Log(str);
		}
		
		public static void Error(string str)
		{
			Debug.LogError(str);
		}
	}
}
