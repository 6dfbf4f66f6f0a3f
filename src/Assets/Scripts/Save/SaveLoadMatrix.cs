/*
 * Saves and loads a list of SerializableMatrix entries as XML in a fixed file under
 * Assets/StreamingAssets, and offers generic XML read and write helpers. Load never throws from
 * reading; any failure yields an empty list. MatrixVector2 is a plain pair of integer indices.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

static class SaveLoadMatrix 
{
	private static readonly string filename = "matrix.xml";
	private static string fullPath
    {
        get
        {
            // This is a relative path, so it resolves against the process's working directory.
            return "Assets/StreamingAssets/" + filename;
        }
    }

    public static void Save(List<SerializableMatrix> serialMatrix)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<SerializableMatrix>));
        // FileMode.Create truncates an existing file, so each save replaces the previous matrix.
        FileStream stream = new FileStream(fullPath, FileMode.Create);
        serializer.Serialize(stream,serialMatrix);
        stream.Close();
        Debug.Log("Serialization...");
        Debug.Log("fullPath = " + fullPath);
    }

    public static void WriteToXmlFile<T>(string filePath, T objectToWrite, bool append = false) where T : new()
    {
        TextWriter writer = null;
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            // With append set to true, a second XML document is added after the existing content
            // instead of replacing it.
            writer = new StreamWriter(filePath, append);
            serializer.Serialize(writer, objectToWrite);
        }
        finally
        {
            if (writer != null)
                writer.Close();
        }
    }

    public static T ReadFromXmlFile<T>(string filePath) where T : new()
    {
        TextReader reader = null;
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            reader = new StreamReader(filePath);
            return (T)serializer.Deserialize(reader);
        }
        catch(System.Exception)
        {
            // A missing or malformed file yields a fresh, empty T.
            return new T();
        }
        
        finally
        {
            if (reader != null)
                reader.Close();
        }
    }

    public static List<SerializableMatrix> Load()
    {
        return ReadFromXmlFile<List<SerializableMatrix>>(fullPath);
    }
}
[System.Serializable]
public struct MatrixVector2
{
	public int i;
	public int j;
	public MatrixVector2(int i,int j)
	{
		this.i = i;
		this.j = j;
	}
}
