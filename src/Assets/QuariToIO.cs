/*
 * Reads and writes whole files as byte arrays.
 */
using UnityEngine;
using System.IO;

namespace PelteTra.Unity.Api
{
    public static class QuariToIO
    {

        public static void SaveByte(byte[] data, string path)
        {
            try 
            {
                // FileMode.Create truncates an existing file. Any write error, including a null
                // array, is swallowed, so callers get no sign that nothing was saved.
                using (var f = new FileStream(path, FileMode.Create)) using (var w = new BinaryWriter(f)) 
                {
                    w.Write(data);
                    w.Close();
                }
            } 
            catch{}
        }

        public static byte[] LoadByte(string path)
        {
            // A missing file gives null rather than an exception.
            if(!File.Exists(path))
                return null;

            return File.ReadAllBytes(path);
        }

    }

}
