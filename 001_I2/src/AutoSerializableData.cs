/*
 * Base of the saved data: every serializable field of the concrete class is written under its own
 * name, and reading back sets only the fields found in the stream, so a field added after a save
 * was written keeps the value its initialiser gave it and a field that no longer exists is skipped.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

[Serializable]
public class AutoSerializableData : ISerializable
{
	public AutoSerializableData()
	{
	}

	/// <summary>Runs after the subclass's field initialisers, so missing fields keep those values.</summary>
	public AutoSerializableData(SerializationInfo info, StreamingContext ctxt)
	{
		Dictionary<string, FieldInfo> aoFields = getSerializableFields();
		foreach (SerializationEntry oEntry in info)
		{
			FieldInfo oField;
			if (aoFields.TryGetValue(oEntry.Name, out oField))
			{
				oField.SetValue(this, info.GetValue(oEntry.Name, oField.FieldType));
			}
		}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		foreach (FieldInfo oField in getSerializableFields().Values)
		{
			info.AddValue(oField.Name, oField.GetValue(this), oField.FieldType);
		}
	}

	/// <summary>The instance fields, public or not, of this class and its bases up to here, without [NonSerialized] ones.</summary>
	Dictionary<string, FieldInfo> getSerializableFields()
	{
		Dictionary<string, FieldInfo> aoFields = new Dictionary<string, FieldInfo>();
		for (Type oType = GetType(); oType != typeof(AutoSerializableData); oType = oType.BaseType)
		{
			foreach (FieldInfo oField in oType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!oField.IsNotSerialized && !aoFields.ContainsKey(oField.Name))
				{
					aoFields.Add(oField.Name, oField);
				}
			}
		}
		return aoFields;
	}
}
