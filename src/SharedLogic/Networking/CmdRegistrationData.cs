/*
 * A MessagePack registration payload. CreateData fills it with user data type 1, the given guid
 * and string, and returns the bytes from Serializer.Serialize.
 */
using System.Security.Cryptography;
using MessagePack;
using SharedLogic;

namespace Networking
{
    [MessagePackObject]
    public struct CmdRegistrationData
    {
        [Key(0)] public byte UserDataType;

        [Key(1)] public string UserGuid;

        [Key(2)] public string UserDataString;

        public static byte[] CreateData(string userGuid, string userDataString)
        {
            var cmd = new CmdRegistrationData
            {
                UserDataType = 1,
                UserGuid = userGuid,
                UserDataString = userDataString
            };
            return Serializer.Serialize(cmd);
        }
    }
}
