/*
 * Static helpers that strip parenthesized text from names, encrypt commands into
 * newline-terminated Base64 with AES and decrypt them back, write timestamped logs and parse
 * enums. A single RijndaelManaged is built lazily on the first encrypt or decrypt call. Both
 * directions then share it, and each call creates a fresh transform from it.
 */
using System;
using System.Text;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using UnityEngine;

namespace GALMEZA
{
    public static class Utils
    {
        #region Constants
        private const string CRYPT_KEY = "REPLACE_KEY_0016";
        private const string INITIALIZATION_VECTOR = "REPLACE_IV_00016";
        #endregion

        #region Fields
        private static RijndaelManaged _aes;
        private static byte[] _cryptKey;
        private static string _initializationVector;
        #endregion
        public static string RemoveBracketsInText(string txt)
        {
            // Removes each shortest "(...)" span and then any trailing spaces, so "Enemy (1)"
            // becomes "Enemy".
            txt = Regex.Replace(txt, @"\(.*?\)", string.Empty).TrimEnd(' ');
            return txt;
        }

        public static void RemoveBracketsFromName(GameObject go)
        {
            go.name = RemoveBracketsInText(go.name);
        }

        /// <summary>
        /// Зашифровка запроса
        /// </summary>
        /// <param name="command">Текст запроса</param>
        /// <returns>Результат</returns>
        public static byte[] EncryptCommand(byte[] command)
        {
            if (_aes != null)
            {
                return ValidatedEncryptCommand(command);
            }

            CreateAes();
            return ValidatedEncryptCommand(command);
        }

        #region Supported Methods
        private static void CreateAes()
        {
            _cryptKey = Encoding.UTF8.GetBytes(CRYPT_KEY);
            _initializationVector = INITIALIZATION_VECTOR;
            // _aes is built only when the key encodes to at least one byte. The key must encode to
            // 16, 24 or 32 bytes, and the IV to 16 bytes to match the 128-bit block, or the
            // setters throw.
            if (_cryptKey.Length > 0)
            {
                _aes = new RijndaelManaged
                {
                    BlockSize = 128,
                    KeySize = 256,
                    Mode = CipherMode.CBC,
                    Padding = PaddingMode.PKCS7,
                    Key = _cryptKey,
                    IV = Encoding.UTF8.GetBytes(_initializationVector)
                };
            }
        }

        private static byte[] ValidatedEncryptCommand(byte[] command)
        {
            // TransformFinalBlock applies PKCS7 padding and returns the whole ciphertext, so 20
            // input bytes become 32.
            ICryptoTransform encryptor = _aes.CreateEncryptor();
            // Шифруем
            var encryptedBytes = encryptor.TransformFinalBlock(command, 0, command.Length);
            // Конвертируем в строку
            var hash = Convert.ToBase64String(encryptedBytes);
            // Добавляем отступ
            hash += '\n';
            // Конвертриуем обратно в байты
            return Encoding.UTF8.GetBytes(hash);
        }
        #endregion

        #region Dedcyption

        /// <summary>
        /// Дешифровка
        /// </summary>
        /// <param name="encryptedBytes">Запрос</param>
        /// <returns>Результат запроса</returns>
        public static byte[] DecryptCommandBytes(byte[] encryptedBytes)
        {
            if (_aes != null)
            {
                return ValidatedDecryptCommandBytes(encryptedBytes);
            }

            CreateAes();
            return ValidatedDecryptCommandBytes(encryptedBytes);
        }

        private static byte[] ValidatedDecryptCommandBytes(byte[] encryptedBytes)
        {
            string content = Encoding.UTF8.GetString(encryptedBytes);

            // FromBase64String skips whitespace, so the trailing newline added during encryption
            // is accepted. Text that is not Base64 throws a FormatException.
            byte[] data = Convert.FromBase64String(content); //convert string to byte

            ICryptoTransform decryptor = _aes.CreateDecryptor();


            // Uses the same key, IV and padding as encryption, so it reverses
            // ValidatedEncryptCommand. Corrupted input can throw a CryptographicException on
            // invalid padding.
            byte[] result = decryptor.TransformFinalBlock(data, 0, data.Length);
            return result;
        }
        #endregion

        /// <summary>
        /// Write log with current time
        /// </summary>
        /// <param name="str"></param>
        public static void WriteLog(string str)
        {
            // Uses the local clock, with hyphens separating hours, minutes and seconds.
            var time = System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss ");
            Debug.Log("###### " + time + str);
        }

        /// <summary>
        /// Получение значения перечисления из строки
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="s"></param>
        /// <returns></returns>
        public static T GetEnum<T>(string s)
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("class not enumerable");
            }

            // Enum.Parse is case-sensitive here, also accepts numeric strings, and throws
            // ArgumentException for unknown names.
            return (T)System.Enum.Parse(typeof(T), s);
        }

    }
}
