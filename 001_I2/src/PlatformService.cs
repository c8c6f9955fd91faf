/*
 * Returns the XboxOneManager singleton as the current platform manager.
 */
using UnityEngine;

public class PlatformService
{
	public static PlatformManager<XboxOneManager> Current
	{
		get { 
			return XboxOneManager.Instance;
		}
	}
}
