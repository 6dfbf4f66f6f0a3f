/*
 * Each call builds a new XmlSerializer for the static type T and disposes its writer or reader
 * afterward. Null or empty text gives default(T), but GetObjectFromXML lets malformed XML throw.
 * ReadXml catches any read or deserialize error, logs a warning and returns default(T). WriteXml
 * creates missing folders before writing.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace GALMEZA.Patterns.Base
{
    /// <summary>
    /// XML (de)serialization of the older saves and balance files: to and from strings and files.
    /// </summary>
    public static class XmlSerial
    {
        public static string GetXML<T>(this T obj)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, obj);
                // StringWriter reports UTF-16 as its encoding, so the XML declaration in the
                // returned text says utf-16.
                return writer.ToString();
            }
        }

        public static T GetObjectFromXML<T>(this string xml)
        {
            // Null or empty text gives default(T) instead of an XML error.
            if (string.IsNullOrEmpty(xml))
            {
                return default(T);
            }
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Reads an object from an XML file; the type's default when the file is missing or unreadable.
        /// </summary>
        public static T ReadXml<T>(this string path)
        {
            if (!File.Exists(path))
            {
                return default(T);
            }
            try
            {
                return GetObjectFromXML<T>(File.ReadAllText(path));
            }
            catch (Exception e)
            {
                Debug.LogWarning("Can't read " + path + ": " + e.Message);
                return default(T);
            }
        }

        public static void WriteXml<T>(string path, T obj, bool append)
        {
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                // Folders are created only when the path has a directory part; a bare file name is
                // written relative to the current directory.
                Directory.CreateDirectory(directory);
            }
            // With append true the document goes after any existing content in the file; with
            // false the file is overwritten.
            using (var writer = new StreamWriter(path, append))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
            }
        }
    }
}
