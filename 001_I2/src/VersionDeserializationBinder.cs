/*
 * Resolves each serialized type name against the running assembly, ignoring the recorded assembly
 * identity so saved data binds to this build's types.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine;

public sealed class VersionDeserializationBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
		{
			return Type.GetType(string.Format("{0}, {1}", typeName, Assembly.GetExecutingAssembly().FullName));
		}
		return null;
	}
}
