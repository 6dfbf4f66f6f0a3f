// Stand-in for the older version's game server: reads each command and answers it from what it was sent before.
// JSON: {"<command>":{fields}} is answered {"cmd":"<command>","data":[...]}, or {"cmd":"<command>","error":<code>} when refused.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OldGameServer
{
    internal sealed partial class CommandHandler
    {
        // The client's CommandProcessor.ERROR_CODE.
        internal const int DATA_FAIL = -1;
        internal const int JSON_ERROR_REQUEST = -2;
        internal const int ACCOUNT_NOT_FOUND = -3;
        internal const int ACCOUNT_BANNED = -4;
        internal const int LOGIC_ERROR = -5;

        private readonly object _lock = new object();
        private readonly GameContent _content;
        private readonly Dictionary<string, Func<Session, JObject, object[]>> _commands;
        private readonly List<Account> _accounts = new List<Account>();
        private readonly List<Person> _persons = new List<Person>();
        private long _nextId = 1;

        public CommandHandler(GameContent content)
        {
            _content = content;
            _commands = new Dictionary<string, Func<Session, JObject, object[]>>
            {
                { "newAccount", NewAccount }, { "getAccountToken", GetAccountToken }, { "getAccount", GetAccount },
                { "getAccountAdm", GetAccountAdm }, { "changeAccount", ChangeAccount }, { "changeAccountInfo", ChangeAccountInfo },
                { "changeAccountBan", ChangeAccountBan }, { "dropAllAccounts", DropAllAccounts }, { "deleteAll", DeleteAll },
                { "newPerson", NewPerson }, { "getPerson", GetPerson }, { "getPersonByAccountId", GetPersonByAccountId },
                { "getPersonByExternalId", GetPersonByExternalId }, { "getPersonAdm", GetPersonAdm }, { "getPersonToken", GetPersonToken },
                { "changePerson", ChangePerson }, { "changePersonInfo", ChangePersonInfo },
                { "changeStats", ChangeStats }, { "getStats", GetStats },
                { "changeLocation", ChangeLocation }, { "changePersonLocation", ChangePersonLocation }, { "getLocationList", GetLocationList },
                { "deleteLocation", DeleteLocation }, { "changeHp", ChangeHp }, { "doHit", DoHit },
                { "getLocationByUserId", GetLocationByUserId }, { "getLocationByUserIdAndTime", GetLocationByUserIdAndTime },
                { "changeItemData", ChangeItemData }, { "changeItemsData", ChangeItemsData }, { "getItemData", GetItemData },
                { "deleteItemData", DeleteItemData }, { "moveItemData", MoveItemData },
                { "getItemParam", (s, b) => _content.itemParams.ToArray<object>() }, { "getAnimalData", (s, b) => _content.animals.ToArray<object>() },
                { "getSource", (s, b) => { PersonOf(s, b); return _content.sources.ToArray<object>(); } },
                { "getShopItem", (s, b) => { PersonOf(s, b); return _content.shopItems.ToArray<object>(); } },
                { "getCraftRecord", (s, b) => { PersonOf(s, b); return _content.craftRecords.ToArray<object>(); } },
                { "verifyWorkbenches", VerifyWorkbenches }, { "verifyCraftIngridients", VerifyCraftIngridients }, { "doCraft", DoCraft },
                { "finishCraft", FinishCraft }, { "endCraft", EndCraft }, { "breakCraft", BreakCraft }, { "lastCraft", LastCraft },
                { "saveRating", SaveRating }, { "getRating", GetRating }, { "getRatingAll", GetRatingAll },
            };
        }

        internal byte[] Handle(Session session, byte[] request)
        {
            lock (_lock)
            {
                if (request.Length > 0 && request[0] == (byte)'{')
                {
                    return Encoding.UTF8.GetBytes(HandleJson(session, Encoding.UTF8.GetString(request)));
                }
                return HandleBinary(request);
            }
        }

        private string HandleJson(Session session, string line)
        {
            string name = string.Empty;
            try
            {
                JProperty command = JObject.Parse(line).Properties().FirstOrDefault();
                if (command == null || !(command.Value is JObject))
                {
                    throw new CommandError(JSON_ERROR_REQUEST);
                }
                name = command.Name;
                Func<Session, JObject, object[]> handler;
                if (!_commands.TryGetValue(name, out handler))
                {
                    throw new CommandError(JSON_ERROR_REQUEST);
                }
                return JsonConvert.SerializeObject(new { cmd = name, data = handler(session, (JObject)command.Value) }) + "\n";
            }
            catch (CommandError e)
            {
                return JsonConvert.SerializeObject(new { cmd = name, error = e.Code }) + "\n";
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidCastException || e is ArgumentException)
            {
                return JsonConvert.SerializeObject(new { cmd = name, error = JSON_ERROR_REQUEST }) + "\n";
            }
        }

        #region Accounts
        private object[] NewAccount(Session session, JObject b)
        {
            return new object[] { new { accountToken = TokenOf(CreateAccount(Str(b, "accountName"), Str(b, "accountLogin"), Str(b, "accountPassword"),
                Str(b, "accountEMail"), Str(b, "accountPhone"), Str(b, "accountUid"), Str(b, "accountDeviceId"), Float(b, "money"))) } };
        }

        // The account of that login (its password must match) or of that device; a new one when there is none.
        private Account CreateAccount(string name, string login, string password, string email, string phone, string uid, string deviceId, float money)
        {
            Account account = login.Length > 0
                ? _accounts.Find(a => Str(a.Info, "accountLogin") == login)
                : _accounts.Find(a => deviceId.Length > 0 && a.DeviceId == deviceId);
            if (account != null && login.Length > 0 && Str(account.Info, "accountPassword") != password)
            {
                throw new CommandError(ACCOUNT_NOT_FOUND);
            }
            if (account == null)
            {
                account = new Account { Id = _nextId++, DeviceId = deviceId, Money = money };
                account.Info = new JObject
                {
                    ["accountId"] = account.Id, ["accountName"] = name, ["accountLogin"] = login, ["accountPassword"] = password, ["accountEMail"] = email,
                    ["accountPhone"] = phone, ["accountUid"] = uid, ["accountBanBegin"] = 0, ["accountBanEnd"] = 0, ["accountLastUpdate"] = Now()
                };
                _accounts.Add(account);
            }
            CheckBan(account);
            return account;
        }

        private object[] GetAccountToken(Session session, JObject b)
        {
            string login = Str(b, "accountLogin");
            Account account = login.Length > 0
                ? _accounts.Find(a => Str(a.Info, "accountLogin") == login && Str(a.Info, "accountPassword") == Str(b, "accountPassword"))
                : _accounts.Find(a => a.Token != null && a.Token == Str(b, "accountToken") && (Str(b, "accountDeviceId").Length == 0 || a.DeviceId == Str(b, "accountDeviceId")));
            if (account == null)
            {
                throw new CommandError(ACCOUNT_NOT_FOUND);
            }
            CheckBan(account);
            account.Token = null;
            return new object[] { new { accountToken = TokenOf(account) } };
        }

        private object[] GetAccount(Session session, JObject b)
        {
            return new object[] { AccountOf(b).Info };
        }

        private object[] GetAccountAdm(Session session, JObject b)
        {
            AccountOf(b);
            string[] filters = { "accountName", "accountLogin", "accountEMail", "accountPhone", "accountUid" };
            return _accounts.Where(a => filters.All(f => Str(b, f).Length == 0 || Str(b, f) == Str(a.Info, f))).Select(a => (object)a.Info).ToArray();
        }

        private object[] ChangeAccount(Session session, JObject b)
        {
            Account account = CreateAccount(Str(b, "accountName"), string.Empty, string.Empty, string.Empty, string.Empty, Str(b, "externalId"), Str(b, "deviceId"), 0);
            account.Info["accountName"] = Str(b, "accountName");
            account.Info["accountUid"] = Str(b, "externalId");
            account.Info["accountLastUpdate"] = Now();
            return new object[] { new { accountId = account.Id } };
        }

        private object[] ChangeAccountInfo(Session session, JObject b)
        {
            Account account = AccountOf(b);
            Change(account.Info, b, "accountPassword", "accountEMail", "accountPhone", "accountUid");
            account.Money += Float(b, "accountMoney");
            account.Info["accountLastUpdate"] = Now();
            return new object[] { new { accountId = account.Id } };
        }

        // accountIsBanned: 2 bans (from accountBanBegin to accountBanEnd, 0 for no end), 1 lifts the ban.
        private object[] ChangeAccountBan(Session session, JObject b)
        {
            Account account = _accounts.Find(a => a.Token != null && a.Token == Str(b, "accountToken"));
            if (account == null)
            {
                throw new CommandError(ACCOUNT_NOT_FOUND);
            }
            account.Banned = Long(b, "accountIsBanned") == 2;
            account.Info["accountBanBegin"] = account.Banned ? Long(b, "accountBanBegin") : 0;
            account.Info["accountBanEnd"] = account.Banned ? Long(b, "accountBanEnd") : 0;
            return new object[] { new { accountId = account.Id } };
        }

        // Every account has to authorize again.
        private object[] DropAllAccounts(Session session, JObject b)
        {
            foreach (Account account in _accounts)
            {
                account.Token = null;
            }
            return _accounts.Select(a => (object)new { accountId = a.Id }).ToArray();
        }

        private object[] DeleteAll(Session session, JObject b)
        {
            Account account = AccountOf(b);
            _accounts.Remove(account);
            _persons.RemoveAll(p => p.AccountId == account.Id);
            _ratings.RemoveAll(r => r.DeviceUid == account.DeviceId);
            return new object[] { new { accountId = account.Id } };
        }
        #endregion

        #region Persons
        private object[] NewPerson(Session session, JObject b)
        {
            Person person = CreatePerson(AccountOf(b), Str(b, "personName"), (int)Long(b, "personGender"), Str(b, "personSkinColor"), Str(b, "personFace"), Str(b, "personHairColor"));
            session.Person = person;
            return new object[] { new { personToken = person.Token } };
        }

        private Person CreatePerson(Account account, string name, int gender, string skinColor, string face, string hairColor)
        {
            var person = new Person { Id = _nextId++, AccountId = account.Id, Token = NewToken() };
            person.Info = new JObject
            {
                ["personId"] = person.Id, ["personName"] = name, ["personGender"] = gender, ["personSkinColor"] = skinColor, ["personFace"] = face,
                ["personHairColor"] = hairColor, ["accountId"] = account.Id, ["personBanBegin"] = 0, ["personBanEnd"] = 0, ["personLastUpdate"] = Now(), ["roomId"] = 0
            };
            _persons.Add(person);
            return person;
        }

        private object[] GetPerson(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            return Long(b, "getAllPersons") == 1 ? InfoOf(_persons.Where(p => p.AccountId == person.AccountId)) : new object[] { person.Info };
        }

        private object[] GetPersonByAccountId(Session session, JObject b)
        {
            return InfoOf(_persons.Where(p => p.AccountId.ToString() == Str(b, "accountId")));
        }

        private object[] GetPersonByExternalId(Session session, JObject b)
        {
            Account account = _accounts.Find(a => Str(a.Info, "accountUid").Length > 0 && Str(a.Info, "accountUid") == Str(b, "externalId"));
            return account == null ? new object[0] : InfoOf(_persons.Where(p => p.AccountId == account.Id));
        }

        private object[] GetPersonAdm(Session session, JObject b)
        {
            AccountOf(b);
            return InfoOf(_persons.Where(p => p.AccountId.ToString() == Str(b, "accountId")));
        }

        private object[] GetPersonToken(Session session, JObject b)
        {
            Account account = AccountOf(b);
            Person person = _persons.Find(p => p.AccountId == account.Id && Str(p.Info, "personName") == Str(b, "personName"));
            if (person == null)
            {
                throw new CommandError(LOGIC_ERROR);
            }
            session.Person = person;
            return new object[] { new { personToken = person.Token } };
        }

        private object[] ChangePerson(Session session, JObject b)
        {
            Person person = _persons.Find(p => p.Id == Long(b, "userId"));
            if (person == null)
            {
                throw new CommandError(LOGIC_ERROR);
            }
            person.Info["personGender"] = Long(b, "gender");
            person.Info["personSkinColor"] = Str(b, "skincolor");
            person.Info["personName"] = Str(b, "userName").Length > 0 ? Str(b, "userName") : Str(person.Info, "personName");
            person.Info["roomId"] = Long(b, "roomId");
            person.Info["personBanBegin"] = Long(b, "isBan") == 1 ? Now() : 0;
            person.Info["personLastUpdate"] = Now();
            return new object[] { person.Info };
        }

        private object[] ChangePersonInfo(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            Change(person.Info, b, "personName", "personSkinColor", "personFace", "personHairColor");
            person.Info["personGender"] = Long(b, "personGender");
            person.Info["personLastUpdate"] = Now();
            return new object[] { new { personId = person.Id } };
        }
        #endregion

        #region Look-ups
        private Account AccountOf(JObject b)
        {
            string token = Str(b, "accountToken");
            Account account = _accounts.Find(a => a.Token != null && a.Token == token);
            if (account == null)
            {
                throw new CommandError(ACCOUNT_NOT_FOUND);
            }
            CheckBan(account);
            return account;
        }

        // The person of the command's personToken; it becomes the connection's person.
        private Person PersonOf(Session session, JObject b)
        {
            string token = Str(b, "personToken");
            Person person = _persons.Find(p => p.Token == token);
            if (person == null)
            {
                throw new CommandError(ACCOUNT_NOT_FOUND);
            }
            CheckBan(_accounts.Find(a => a.Id == person.AccountId));
            session.Person = person;
            return person;
        }

        private void CheckBan(Account account)
        {
            long now = Now();
            if (account != null && account.Banned && now >= Long(account.Info, "accountBanBegin")
                && (Long(account.Info, "accountBanEnd") == 0 || now < Long(account.Info, "accountBanEnd")))
            {
                throw new CommandError(ACCOUNT_BANNED);
            }
        }

        private static string TokenOf(Account account)
        {
            return account.Token ?? (account.Token = NewToken());
        }

        private static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        private static string Str(JObject b, string name)
        {
            JToken value = b[name];
            return value == null || value.Type == JTokenType.Null ? string.Empty : value.ToString();
        }

        private static long Long(JObject b, string name)
        {
            JToken value = b[name];
            return value == null || value.Type == JTokenType.Null ? 0 : Convert.ToInt64((double)value);
        }

        private static float Float(JObject b, string name)
        {
            JToken value = b[name];
            return value == null || value.Type == JTokenType.Null ? 0 : (float)value;
        }

        // The fields the command sends not empty.
        private static void Change(JObject info, JObject b, params string[] names)
        {
            foreach (string name in names.Where(n => Str(b, n).Length > 0))
            {
                info[name] = Str(b, name);
            }
        }

        private static object[] InfoOf(IEnumerable<Person> persons)
        {
            return persons.Select(p => (object)p.Info).ToArray();
        }
        #endregion
    }

    internal sealed class CommandError : Exception
    {
        internal readonly int Code;

        internal CommandError(int code)
        {
            Code = code;
        }
    }
}
