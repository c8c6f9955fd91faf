/*
 * Text of an exception for the plug-in's log callbacks.
 */
using System;

namespace UnityPlugin
{
    public static class Utils
    {
        // Exception type, message and stack trace, followed by those of the inner exceptions.
        public static string FormatException(Exception e)
        {
            string text = e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace;
            if (e.InnerException != null)
                text += "\n---> " + FormatException(e.InnerException);
            return text;
        }
    }
}
