// Stands in for the Java side of the Dortador Android plug-ins (not the real plug-ins): Unity's Java player class,
// through which the plug-ins send their messages to the game's objects. As on a device, a message is delivered
// at the start of the next frame, to the MonoBehaviours of the named GameObject.
using UnityEngine;

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			Player.UnitySendMessage(objectName, methodName, message);
		}
	}
}
