using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using OldGameServer;
using Rating;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The older version's server commands, sent by NetworkController to the stand-in server on loopback.
    [Collection("Engine")]
    public class OldServerTests : IDisposable
    {
        private readonly OldGameServer.GameServer _server;
        private readonly string _configPath = Path.Combine(Application.persistentDataPath, "gameserver.json");
        private readonly NetworkController _network;
        private readonly List<CommandProcessor.ERROR_CODE> _errors = new List<CommandProcessor.ERROR_CODE>();

        public OldServerTests()
        {
            EngineLoop.Reset();
            _server = new OldGameServer.GameServer(GameContent.Load(Path.Combine(AppContext.BaseDirectory, "content.json")));
            _server.Start(0);
            File.WriteAllText(_configPath, "{\"ip\": \"127.0.0.1\", \"port\": \"" + _server.Port + "\"}");
            _network = new GameObject("NetworkController").AddComponent<NetworkController>();
            _network.RatingConnect();
            _network.RatingSever.OnCommandError += (command, error) => _errors.Add(error);
        }

        public void Dispose()
        {
            GooglePlayConnection.SetConnectedByTest(false);
            _network.RatingSever.Close();
            _server.Dispose();
            File.Delete(_configPath);
        }

        // Runs frames until the replies have come in (ten seconds at the most).
        private void RunUntil(Func<bool> done)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < 10)
            {
                EngineLoop.Frame();
                Thread.Sleep(1);
            }
            Assert.True(done());
        }

        // Reads the persons of the reply as the command gets them.
        private sealed class PersonReader : CmdGetPerson
        {
            public PersonInfo[] Persons;

            public override bool ProcessCommand(string str)
            {
                Persons = JsonUtility.FromJson<GetPersonView>(str).data;
                return base.ProcessCommand(str);
            }
        }

        private string SignIn()
        {
            _network.Authorization();
            RunUntil(() => _network.AccountTokenReady);
            return _network.AccountToken;
        }

        [Fact]
        public void AnAccountIsCreatedForTheDeviceAndItsTokenComesBack()
        {
            Assert.True(_network.RatingSever.IsConnected);
            string token = SignIn();

            Assert.False(string.IsNullOrEmpty(token));
            Assert.Equal(token, SignIn());
        }
    
        private string CreatePerson(string name)
        {
            _network.PersonTokenReady = false;
            _network.RatingSever.SendCommand(new CmdCreateNewPerson().Data(SignIn(), NetworkController.DeviceIdentifier, name, 1, "light", "round", "brown"));
            RunUntil(() => _network.PersonTokenReady);
            return _network.PersonToken;
        }

        private List<LocationListItem> ReadLocations(string token)
        {
            List<LocationListItem> before = _network.EnvironmentList;
            _network.RatingSever.SendCommand(new CmdGetLocationList().Data(token, NetworkController.DeviceIdentifier));
            RunUntil(() => _network.EnvironmentList != before);
            return _network.EnvironmentList;
        }

        private void GiveItems(string token, params int[] itemIdAndCount)
        {
            var items = new ItemDataInfo[itemIdAndCount.Length / 2];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = new ItemDataInfo { itemId = itemIdAndCount[2 * i], count = itemIdAndCount[2 * i + 1] };
            }
            _network.RatingSever.SendCommand(new CmdChangeItemsData().Data(token, NetworkController.DeviceIdentifier, items));
        }

        // Chooses the component's editor menu entry of that name, as Unity's inspector does.
        private static void ChooseMenu(object component, string item)
        {
            component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Single(m => m.GetCustomAttributes<ContextMenu>().Any(menu => menu.menuItem == item)).Invoke(component, null);
        }

        [Fact]
        public void APersonIsCreatedAndReadBack()
        {
            string token = CreatePerson("Robin");
            var reader = new PersonReader();
            _network.RatingSever.SendCommand(reader.Data(token, NetworkController.DeviceIdentifier));
            RunUntil(() => reader.Persons != null);

            Assert.Equal("Robin", reader.Persons.Single().personName);
            Assert.Equal("brown", reader.Persons.Single().personHairColor);
        }

        [Fact]
        public void AnAccountAndAPersonMadeInBinaryGetTheirIds()
        {
            var account = new CmdCreateNewAccount();
            _network.RatingSever.SendCommand(account, account.MemoryData("Robin", "robin", "secret", "", "", "", 0, NetworkController.DeviceIdentifier));
            RunUntil(() => _network.AccountTokenReady);
            Assert.True(_network.AccountId > 0);

            var person = new CmdCreateNewPerson();
            _network.RatingSever.SendCommand(person, person.MemoryData("Robin", 1, 2, 3, _network.AccountId));
            RunUntil(() => _network.PersonId > 0);
            Assert.NotEqual(_network.AccountId, _network.PersonId);
        }

        [Fact]
        public void TheStatsAreSavedAndReadBackIntoThePlayer()
        {
            string token = CreatePerson("Robin");
            var stats = new GameObject("Player").AddComponent<PlayerStats>();
            stats.Health.CurrentValue = 40f;
            stats.Water.CurrentValue = 25f;
            _network.RatingSever.SendCommand(new CmdChangeStats().Data(token, NetworkController.DeviceIdentifier, stats));
            stats.Health.CurrentValue = 100f;

            _network.RatingSever.SendCommand(new CmdGetStats().Data(token, NetworkController.DeviceIdentifier));
            RunUntil(() => stats.Health.CurrentValue == 40f);

            Assert.Equal(25f, stats.Water.CurrentValue);
        }

        [Fact]
        public void LocationsAreListedChangedAndDeleted()
        {
            string token = CreatePerson("Robin");
            string device = NetworkController.DeviceIdentifier;
            _network.RatingSever.SendCommand(new CmdChangeLocation().Data(token, device, new Vector3(1, 2, 3), Quaternion.identity, Vector3.forward, "idle", 5, 1, 0));
            LocationListItem placed = ReadLocations(token).Single();
            Assert.Equal(new Vector3(1, 2, 3), new Vector3(placed.posX, placed.posY, placed.posZ));
            Assert.Equal(5, placed.objectType);

            _network.RatingSever.SendCommand(new CmdChangeLocation().Data(token, device, new Vector3(4, 0, 6), Quaternion.identity, Vector3.forward, "walk", 5, 1, placed.objectId));
            LocationListItem moved = ReadLocations(token).Single();
            Assert.Equal(placed.objectId, moved.objectId);
            Assert.Equal(4f, _network.GetItemByObjectId(placed.objectId).posX);

            _network.RatingSever.SendCommand(new CmdDeleteLocation().Data(token, device, placed.objectId));
            Assert.Empty(ReadLocations(token));
        }

        [Fact]
        public void ARatingIsSavedAndItsListReadBackWhileSignedIn()
        {
            GooglePlayConnection.SetConnectedByTest(true);
            _network.AccountInfo.accountName = "Robin";
            _network.AccountInfo.accountUid = "player-1";
            var ratings = new GameObject("Ratings").AddComponent<RatingController>();
            ratings.ApplyValue(RatingType.SURVIVAL, 7);
            ChooseMenu(ratings, "save rt");
            RunUntil(() => _network.RatingSaved);

            GetRatingInfo[] list = null;
            ratings.LoadRating(RatingType.SURVIVAL, data => list = data);
            RunUntil(() => list != null);

            GetRatingInfo entry = list.Single();
            Assert.Equal("Robin", entry.userName);
            Assert.Equal(7, entry.score);
            Assert.Equal((int)RatingType.SURVIVAL, entry.scoreType);
            Assert.Same(list, ratings.GetCachedRating(RatingType.SURVIVAL).RatingInfo);
        }

        [Fact]
        public void NoRatingIsSavedOrLoadedWhileSignedOut()
        {
            var ratings = new GameObject("Ratings").AddComponent<RatingController>();
            ratings.ApplyValue(RatingType.VIP, 3);
            ChooseMenu(ratings, "save rt");
            GetRatingInfo[] list = null;
            ratings.LoadRating(RatingType.VIP, data => list = data);
            TestGame.RunFrames(20);
            Assert.False(_network.RatingSaved);
            Assert.Null(list);

            // Signed in later, the server has nothing saved: an empty list is no rating.
            GooglePlayConnection.SetConnectedByTest(true);
            ratings.LoadRating(RatingType.VIP, data => list = data);
            RunUntil(() => _errors.Count > 0);
            Assert.Equal(CommandProcessor.ERROR_CODE.DATA_FAIL, _errors.Single());
            Assert.Null(list);
        }

        [Fact]
        public void ACraftRunsOnTheServerAndAnotherIsBroken()
        {
            string token = CreatePerson("Robin");
            GiveItems(token, 1, 4, 4, 2, 2, 2);
            _network.DoCraft(22, 2);
            RunUntil(() => _network.ReadyToStartCraft);
            Assert.Equal(22, _network.CraftItemId);
            Assert.Equal(2, _network.CraftMultipier);

            _network.FinishCraft();
            RunUntil(() => _network.CraftItemSkipped);
            _network.RatingSever.SendCommand(new CmdEndCraft().Data());
            RunUntil(() => _network.ItemCrafted);
            Assert.Equal(22, _network.CraftedItem.itemId);
            Assert.Equal(2, _network.CraftedItem.count);

            _network.DoCraft(4, 2);
            RunUntil(() => _network.ReadyToStartCraft);
            _network.BreakCraft();
            RunUntil(() => _network.ReadyToBreakCraft);
            ItemDataInfo back = _network.BreakCraftItems.Single();
            Assert.Equal(2, back.itemId);
            Assert.Equal(2, back.count);
            Assert.Empty(_errors);
        }

        [Fact]
        public void TheSourcesShopAndRecipesComeFromTheServer()
        {
            string token = CreatePerson("Robin");
            string device = NetworkController.DeviceIdentifier;
            _network.RatingSever.SendCommand(new CmdGetSource().Data(token, device));
            _network.RatingSever.SendCommand(new CmdGetShopItem().Data(token, device));
            _network.RatingSever.SendCommand(new CmdGetCraftRecord().Data(token, device));
            RunUntil(() => _network.CraftRecordReady);

            Assert.True(_network.SourceListReady && _network.ShopListReady);
            BalanceManager.Resource tree = _network.SourceList.Single(source => source.Name == "Tree");
            Assert.Equal(5, tree.HP);
            Assert.Equal("Wood", tree.files.Single().Item);
            Assert.Equal(10, _network.ShopList.Single(item => item.Name == "WoodPack").HP);
            Assert.Equal(new[] { 1, 4 }, _network.CraftRecords.Where(record => record.item_id == 22).Select(record => record.res_id));
        }

        [Fact]
        public void ACraftWantsItsIngredientsAndItsTime()
        {
            string token = CreatePerson("Robin");
            GiveItems(token, 1, 3, 2, 1);
            _network.DoCraft(30, 1);
            RunUntil(() => _errors.Count == 2);
            Assert.All(_errors, error => Assert.Equal(CommandProcessor.ERROR_CODE.LOGIC_ERROR, error));
            Assert.False(_network.ReadyToStartCraft);

            GiveItems(token, 2, 1);
            _network.DoCraft(30, 1);
            RunUntil(() => _network.ReadyToStartCraft);
            _network.RatingSever.SendCommand(new CmdEndCraft().Data());
            RunUntil(() => _errors.Count == 3);
            Assert.False(_network.ItemCrafted);
        }

        [Fact]
        public void TheServerRefusesABadTokenAndABannedAccount()
        {
            _network.RatingSever.SendCommand(new CmdGetStats().Data("not-a-token", NetworkController.DeviceIdentifier));
            RunUntil(() => _errors.Count == 1);
            Assert.Equal(CommandProcessor.ERROR_CODE.ACCOUNT_NOT_FOUND, _errors[0]);

            _network.RatingSever.SendCommand(new CmdChangeAccountBan().Data(SignIn(), NetworkController.DeviceIdentifier, true));
            _network.Authorization();
            RunUntil(() => _errors.Count == 2);
            Assert.Equal(CommandProcessor.ERROR_CODE.ACCOUNT_BANNED, _errors[1]);
            Assert.False(_network.AccountTokenReady);
        }

        [Fact]
        public void TheAnimalDataCommandIsAnswered()
        {
            string token = CreatePerson("Robin");
            _network.RatingSever.SendCommand(new CmdGetAnimalData().Data(token, NetworkController.DeviceIdentifier));
            _network.RatingSever.SendCommand(new CmdVerifyWorkbenches().Data(token, NetworkController.DeviceIdentifier, 3));
            RunUntil(() => _network.WorkbenchesVerified);
            Assert.Empty(_errors);
            Assert.Equal(3, _network.EnableWorkbenches);
        }
    }
}
