// Stand-in for Unity's UnityAOT.MonoPInvokeCallbackAttribute, which marks a static method that native code calls back.
using System;

namespace UnityAOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
