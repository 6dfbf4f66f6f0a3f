// Stand-in for the older version's game server: the ratings (JSON and binary), and the binary account and person commands.
// Binary: numbers high byte first; strings as their length (1 byte, or 2 where the client writes a short) and UTF-8 bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace OldGameServer
{
    internal sealed partial class CommandHandler
    {
        private const byte CMD_NEW_ACCOUNT = 1;
        private const byte CMD_NEW_PERSON = 2;
        private const byte CMD_SAVE_RATING = (byte)'e';
        private const byte CMD_GET_RATING = (byte)'f';
        private const int RATING_LIST_SIZE = 100;

        private readonly List<RatingEntry> _ratings = new List<RatingEntry>();

        private object[] SaveRating(Session session, JObject b)
        {
            StoreRating(Str(b, "deviceUid"), Str(b, "userUid"), Str(b, "userName"), Str(b, "userCountry"),
                new[] { Long(b, "scoreVip"), Long(b, "scoreSurvival"), Long(b, "scoreHunting"), Long(b, "scoreResource"), Long(b, "scoreSaviour") }.Select(v => (int)v).ToArray());
            Account account = _accounts.Find(a => a.DeviceId == Str(b, "deviceUid"));
            return new object[] { new { accountId = account == null ? 0 : account.Id } };
        }

        // The player's scores replace the ones saved before.
        private void StoreRating(string deviceUid, string userUid, string userName, string userCountry, int[] scores)
        {
            if (deviceUid.Length == 0 && userUid.Length == 0)
            {
                throw new CommandError(LOGIC_ERROR);
            }
            RatingEntry entry = _ratings.Find(r => r.DeviceUid == deviceUid && r.UserUid == userUid);
            if (entry == null)
            {
                entry = new RatingEntry { DeviceUid = deviceUid, UserUid = userUid };
                _ratings.Add(entry);
            }
            entry.UserName = userName;
            entry.UserCountry = userCountry;
            Array.Copy(scores, 0, entry.Scores, 1, scores.Length);
        }

        private object[] GetRating(Session session, JObject b)
        {
            return Rating((int)Long(b, "ratingType")).ToArray<object>();
        }

        private object[] GetRatingAll(Session session, JObject b)
        {
            return Enumerable.Range(1, 4).Select(type => (object)new { results = Rating(type).ToArray() }).ToArray();
        }

        // The best scores of that type, best first; level is the place.
        private List<JObject> Rating(int type)
        {
            if (type < 1 || type >= 6)
            {
                throw new CommandError(LOGIC_ERROR);
            }
            return _ratings.OrderByDescending(r => r.Scores[type]).Take(RATING_LIST_SIZE).Select((r, place) => JObject.FromObject(new
            {
                deviceUid = r.DeviceUid, userUid = r.UserUid, userName = r.UserName, userCountry = r.UserCountry,
                score = r.Scores[type], scoreType = type, level = place + 1
            })).ToList();
        }

        private byte[] HandleBinary(byte[] request)
        {
            byte code = request.Length > 0 ? request[0] : (byte)0;
            var reader = new BinaryReader(new MemoryStream(request, 1, Math.Max(0, request.Length - 1)), Encoding.UTF8);
            try
            {
                switch (code)
                {
                    case CMD_NEW_ACCOUNT:
                        Account account = CreateAccount(String16(reader), String16(reader), String16(reader), String16(reader), String16(reader), string.Empty, String16(reader), 0);
                        return new[] { CMD_NEW_ACCOUNT }.Concat(Number(account.Id)).ToArray();
                    case CMD_NEW_PERSON:
                        long accountId = Number(reader, 8);
                        string name = String16(reader);
                        reader.ReadBytes(2);
                        int gender = (int)Number(reader, 2);
                        string skinColor = Number(reader, 2).ToString();
                        string face = Number(reader, 2).ToString();
                        Account owner = _accounts.Find(a => a.Id == accountId);
                        if (owner == null)
                        {
                            return new byte[8];
                        }
                        CheckBan(owner);
                        return Number(CreatePerson(owner, name, gender, skinColor, face, string.Empty).Id);
                    case CMD_SAVE_RATING:
                        StoreRating(String8(reader), String8(reader), String8(reader), String8(reader),
                            Enumerable.Range(0, 5).Select(i => (int)Number(reader, 4)).ToArray());
                        return new byte[] { CMD_SAVE_RATING, 1 };
                    case CMD_GET_RATING:
                        List<JObject> rating = Rating(reader.ReadByte());
                        var reply = new MemoryStream();
                        reply.WriteByte(CMD_GET_RATING);
                        reply.WriteByte((byte)rating.Count);
                        foreach (JObject entry in rating)
                        {
                            byte[] userName = Encoding.UTF8.GetBytes((string)entry["userName"] ?? string.Empty);
                            reply.WriteByte((byte)userName.Length);
                            reply.Write(userName, 0, userName.Length);
                            reply.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)entry["score"])), 0, 4);
                            reply.WriteByte((byte)(int)entry["scoreType"]);
                            reply.WriteByte((byte)Math.Min(255, (int)entry["level"]));
                        }
                        return reply.ToArray();
                }
            }
            catch (CommandError)
            {
            }
            catch (EndOfStreamException)
            {
            }
            // Refused: the command's code and a zero status (an id of 0 for the person).
            return code == CMD_NEW_PERSON ? new byte[8] : code == CMD_NEW_ACCOUNT ? new byte[9] { code, 0, 0, 0, 0, 0, 0, 0, 0 } : new byte[] { code, 0 };
        }

        private static long Number(BinaryReader reader, int size)
        {
            byte[] bytes = reader.ReadBytes(size);
            if (bytes.Length < size)
            {
                throw new EndOfStreamException();
            }
            return bytes.Aggregate(0L, (value, b) => (value << 8) | b);
        }

        private static byte[] Number(long value)
        {
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder(value));
        }

        private static string String8(BinaryReader reader)
        {
            return Encoding.UTF8.GetString(reader.ReadBytes((int)Number(reader, 1)));
        }

        private static string String16(BinaryReader reader)
        {
            return Encoding.UTF8.GetString(reader.ReadBytes((int)Number(reader, 2)));
        }
    }
}
