/*
 * Holds one avatar's control values as an array and moves it to and from BinaryFormatter data,
 * reading from a file path or a TextAsset's bytes and writing to a file path. Both readers pass
 * through a binder that admits only the control value struct, its array and the value-type enum,
 * and throws a SerializationException for any other type in the stream.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class AvatarData
{
    public Avatar.ControlValue[] values;

    private sealed class ControlValueBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The type name is looked up only in the assembly that declares ControlValue;
            // assemblyName is ignored, so an unknown name gives null and falls through to the
            // throw.
            Type type = typeof(Avatar.ControlValue).Assembly.GetType(typeName);
            if (type == typeof(Avatar.ControlValue) || type == typeof(Avatar.ControlValue[]) || type == typeof(Avatar.ControlValueType))
            {
                return type;
            }
            throw new SerializationException("Unexpected type in avatar data: " + typeName);
        }
    }
    
    public void LoadFromBinary(string fullName)
    {
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new ControlValueBinder();
        FileStream file = File.Open(fullName, FileMode.Open);
        // The finally block closes the file even when deserialization or the binder throws.
        try
        {
            values = (Avatar.ControlValue[])bf.Deserialize(file);
        }
        finally
        {
            file.Close();
        }
    }
    public void LoadFromBinary(TextAsset asset)
    {
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new ControlValueBinder();
        MemoryStream stream = new MemoryStream(asset.bytes);
        values = (Avatar.ControlValue[])bf.Deserialize(stream);
    }

    public void SaveToBinary(string fullName)
    {
        // File.Create overwrites any existing file at this path.
        FileStream file = File.Create(fullName);
        BinaryFormatter bf = new BinaryFormatter();
        try
        {
            bf.Serialize(file, values);
        }
        finally
        {
            file.Close();
        }
    }
}
