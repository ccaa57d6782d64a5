using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

public static class SaveSystem // This is the static class that is going to use as method the serialize and deserializer
{

    // Save Data
    public static void SaveData (FileName File)
    {
        //Create the binary
        BinaryFormatter Formatter = new BinaryFormatter();
        // Create a stream to open del file (this is going to create the file), because can be opened or closed in the process
        FileStream Stream = new FileStream(Application.persistentDataPath + "/" + File.name + ".RDM", FileMode.Create); // This is the save system

        // This is for data serialize
        SavingData Data = new SavingData(File);

        Formatter.Serialize(Stream, Data);
        Stream.Close(); // Here is where the stream saves the data in the file

    }

    // Load data
    public static SavingData LoadData (string _File)
    {

        string Path = Application.persistentDataPath + "/" + _File + ".RDM";

        if (File.Exists(Path))
        {
            BinaryFormatter Formatter = new BinaryFormatter();
            // Only the types of a saved program may be read back from the file
            Formatter.Binder = new SavingDataBinder();
            FileStream Stream = new FileStream(Path, FileMode.Open);

            SavingData Data = Formatter.Deserialize(Stream) as SavingData;
            Stream.Close();

            return Data;
        }
        else
        {
            Debug.LogError("Save file not found in " + Path);
            return null;
        }
    }

    // Allows only the types that a saved program holds
    private sealed class SavingDataBinder : SerializationBinder
    {
        private static readonly Type[] AllowedTypes =
        {
            typeof(SavingData),
            typeof(List<List<List<float>>>),
            typeof(List<List<float>>),
            typeof(List<float>),
            typeof(List<List<float>>[]),
            typeof(List<float>[]),
            typeof(float[])
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);

            if (type != null && Array.IndexOf(AllowedTypes, type) >= 0)
            {
                return type;
            }

            throw new SerializationException("Type not allowed in save file: " + typeName);
        }
    }
}
