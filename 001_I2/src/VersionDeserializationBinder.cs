using System;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine;

public sealed class VersionDeserializationBinder : SerializationBinder
{
	public VersionDeserializationBinder()
	{
	}

	public override Type BindToType(string assemblyName, string typeName)
	{
		if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
		{
			Type type = null;
			assemblyName = Assembly.GetExecutingAssembly().FullName;
			type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
			return type;
		}
		return null;
	}
}
