/*
 * Abstract platform manager typed on PS4Manager, adding no members of its own.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;

public abstract class PS4Manager : PlatformManager<PS4Manager>
{
}
