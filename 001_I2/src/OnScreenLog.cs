/*
 * Offers a static Add entry point for log messages, and its body discards every message it
 * receives.
 */
using UnityEngine;
using TMPro;

public class OnScreenLog : MonoBehaviour
{
	public static void Add(string msg)
	{
	}
}
