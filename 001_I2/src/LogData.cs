/*
 * Holds one log entry: its type, message text and stack trace.
 */
using UnityEngine;

public class LogData
{
	public LogType m_iType;
	public string m_sOutput;
	public string m_sStack;
}
