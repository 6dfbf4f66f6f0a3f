/*
 * Drives the older NetworkController against a local OldGameServer over loopback. It covers
 * accounts, persons, stats, locations, ratings, crafting, balance data, bans and workbench checks.
 * The constructor loads content.json into the server, starts it on a free port, writes
 * gameserver.json and connects a new controller. Every command error the controller reports goes
 * into _errors, which several tests count or read. RunUntil pumps engine frames until a reply's
 * effect can be seen, and Dispose undoes the scene, sign-in, connection, server and config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameItems;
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
        /// <summary>
        /// Filled by the OnCommandError handler set up in Connect, in the order the errors arrive.
        /// </summary>
        private readonly List<CommandProcessor.ERROR_CODE> _errors = new List<CommandProcessor.ERROR_CODE>();
        /// <summary>
        /// Replaced each time Connect runs, so after StartMultiplayerScene it points to the
        /// controller made for the scene.
        /// </summary>
        private NetworkController _network;

        public OldServerTests()
        {
            EngineLoop.Reset();
            _server = new OldGameServer.GameServer(GameContent.Load(Path.Combine(AppContext.BaseDirectory, "content.json")));
            _server.Start(0);
            File.WriteAllText(_configPath, "{\"ip\": \"127.0.0.1\", \"port\": \"" + _server.Port + "\"}");
            Connect();
        }

        // The network controller of the scene, connected to the server the setting names.
        private void Connect()
        {
            _network = new GameObject("NetworkController").AddComponent<NetworkController>();
            _network.RatingConnect();
            // Records only the error code; the command is not kept.
            _network.RatingSever.OnCommandError += (command, error) => _errors.Add(error);
        }

        // The older game scene playing on the server.
        private GameObject StartMultiplayerScene()
        {
            GameObject canvas = OlderGameFlowTests.StartGameScene(true);
            OlderGameFlowTests.ShipItemTable();
            // Switches the older game to multiplayer. Dispose uses this same flag to decide
            // whether to tear the scene down.
            MySingleton.isMultiplayer = true;
            Connect();
            return canvas;
        }

        public void Dispose()
        {
            if (MySingleton.isMultiplayer)
            {
                // Clears the balance that the server's sources and shop may have set during the
                // test.
                BalanceManager.SourceBalance = null;
                BalanceManager.ShopBalance = null;
                MySingleton.isMultiplayer = false;
                // the older game scene leaves no slot, items or recipes behind, as in its own tests
                new OlderGameFlowTests().Dispose();
            }
            // Signs out, so a test that signed in does not affect the next one.
            GooglePlayConnection.SetConnectedByTest(false);
            _network.RatingSever.Close();
            _server.Dispose();
            File.Delete(_configPath);
        }

        // Runs frames until the replies have come in (ten seconds at the most).
        private void RunUntil(Func<bool> done)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            // After ten seconds the loop stops, and the assertion below fails the test.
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
                // Keeps the persons parsed from the reply before the base command handles it, so a
                // test can wait for Persons to be non-null.
                Persons = JsonUtility.FromJson<GetPersonView>(str).data;
                return base.ProcessCommand(str);
            }
        }

        // Reads the persons of an account as the command gets them.
        private sealed class AccountPersonsReader : CmdGetPersonByAccountId
        {
            public PersonInfo[] Persons;

            public override bool ProcessCommand(string str)
            {
                // The same as PersonReader, for the reply listing the persons of one account.
                Persons = JsonUtility.FromJson<GetPersonByAccountIdView>(str).data;
                return base.ProcessCommand(str);
            }
        }

        private string SignIn()
        {
            _network.Authorization();
            // Waits for the authorization reply. A second call for the same device is expected to
            // return the same token.
            RunUntil(() => _network.AccountTokenReady);
            return _network.AccountToken;
        }

        private string CreatePerson(string name)
        {
            // Clears the flag first, so the wait below cannot pass on a flag left set by an
            // earlier person.
            _network.PersonTokenReady = false;
            // Signs in for the account token, then creates a person with the given name and
            // appearance values.
            _network.RatingSever.SendCommand(new CmdCreateNewPerson().Data(SignIn(), NetworkController.DeviceIdentifier, name, 1, "light", "round", "brown"));
            RunUntil(() => _network.PersonTokenReady);
            return _network.PersonToken;
        }

        private List<LocationListItem> ReadLocations(string token)
        {
            List<LocationListItem> before = _network.EnvironmentList;
            _network.RatingSever.SendCommand(new CmdGetLocationList().Data(token, NetworkController.DeviceIdentifier));
            // Waits until the controller has put a different list object in EnvironmentList. A
            // reply that refills the same list in place would go unnoticed.
            RunUntil(() => _network.EnvironmentList != before);
            return _network.EnvironmentList;
        }

        private void GiveItems(string token, params int[] itemIdAndCount)
        {
            // Takes the arguments as id/count pairs. For example, (Plant, 2, FishingHook, 1)
            // becomes two items; an odd trailing value is dropped by the integer division.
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
            // Finds the one method whose ContextMenu attribute has this menu item and calls it.
            // Single throws if no method, or more than one, matches.
            component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Single(m => m.GetCustomAttributes<UnityEngine.ContextMenu>().Any(menu => menu.menuItem == item)).Invoke(component, null);
        }

        [Fact]
        public void AnAccountIsCreatedForTheDeviceAndItsTokenComesBack()
        {
            Assert.True(_network.RatingSever.IsConnected);
            string token = SignIn();

            Assert.False(string.IsNullOrEmpty(token));
            // Signing in again from the same device returns the same token.
            Assert.Equal(token, SignIn());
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
            // MemoryData builds the binary form of the command. Once the account token is ready,
            // the account id must be above 0.
            _network.RatingSever.SendCommand(account, account.MemoryData("Robin", "robin", "secret", "", "", "", 0, NetworkController.DeviceIdentifier));
            RunUntil(() => _network.AccountTokenReady);
            Assert.True(_network.AccountId > 0);

            var person = new CmdCreateNewPerson();
            // The person is created for the account just made. Its id must differ from the
            // account's.
            _network.RatingSever.SendCommand(person, person.MemoryData("Robin", 1, 2, 3, _network.AccountId));
            RunUntil(() => _network.PersonId > 0);
            Assert.NotEqual(_network.AccountId, _network.PersonId);
        }

        [Fact]
        public void AnAccountAndAPersonNamedInCyrillicAreMadeInBinaryAndTheNameIsKept()
        {
            var account = new CmdCreateNewAccount();
            _network.RatingSever.SendCommand(account, account.MemoryData("Иван", "ivan", "secret", "", "", "", 0, NetworkController.DeviceIdentifier));
            RunUntil(() => _network.AccountTokenReady);

            var person = new CmdCreateNewPerson();
            _network.RatingSever.SendCommand(person, person.MemoryData("Иван", 1, 2, 3, _network.AccountId));
            RunUntil(() => _network.PersonId > 0);
            var reader = new AccountPersonsReader();
            // Lists the persons by account id, so the name comes back through the account's
            // records.
            _network.RatingSever.SendCommand(reader.Data(_network.AccountId.ToString()));
            RunUntil(() => reader.Persons != null);
            Assert.Equal("Иван", reader.Persons.Single().personName);
        }

        [Fact]
        public void TheStatsAreSavedAndReadBackIntoThePlayer()
        {
            string token = CreatePerson("Robin");
            var stats = new GameObject("Player").AddComponent<PlayerStats>();
            stats.Health.CurrentValue = 40f;
            stats.Water.CurrentValue = 25f;
            _network.RatingSever.SendCommand(new CmdChangeStats().Data(token, NetworkController.DeviceIdentifier, stats));
            // Set back to 100 after the save was sent. Only the reply to the stats read can bring
            // it back to 40, which shows that reply writes into the same PlayerStats.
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
            // An object id of 0 adds a new location; its position and type are read back below.
            _network.RatingSever.SendCommand(new CmdChangeLocation().Data(token, device, new Vector3(1, 2, 3), Quaternion.identity, Vector3.forward, "idle", 5, 1, 0));
            LocationListItem placed = ReadLocations(token).Single();
            Assert.Equal(new Vector3(1, 2, 3), new Vector3(placed.posX, placed.posY, placed.posZ));
            Assert.Equal(5, placed.objectType);

            // Sending the existing object id moves that location instead of adding one. The list
            // still holds one entry, with the same id.
            _network.RatingSever.SendCommand(new CmdChangeLocation().Data(token, device, new Vector3(4, 0, 6), Quaternion.identity, Vector3.forward, "walk", 5, 1, placed.objectId));
            LocationListItem moved = ReadLocations(token).Single();
            Assert.Equal(placed.objectId, moved.objectId);
            Assert.Equal(4f, _network.GetItemByObjectId(placed.objectId).posX);

            _network.RatingSever.SendCommand(new CmdDeleteLocation().Data(token, device, placed.objectId));
            // After the delete, the location list comes back empty.
            Assert.Empty(ReadLocations(token));
        }

        [Fact]
        public void ARatingIsSavedAndItsListReadBackWhileSignedIn()
        {
            // Marks the player as signed in; the rating commands are sent only then.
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
            // The list handed to the callback is also the one cached for that rating type.
            Assert.Same(list, ratings.GetCachedRating(RatingType.SURVIVAL).RatingInfo);

            // Saved again under a name in Cyrillic, the entry is read back under that name.
            _network.AccountInfo.accountName = "Иван";
            ChooseMenu(ratings, "save rt");
            list = null;
            ratings.LoadRating(RatingType.SURVIVAL, data => list = data);
            RunUntil(() => list != null);
            Assert.Equal("Иван", list.Single().userName);
        }

        [Fact]
        public void NoRatingIsSavedOrLoadedWhileSignedOut()
        {
            var ratings = new GameObject("Ratings").AddComponent<RatingController>();
            ratings.ApplyValue(RatingType.VIP, 3);
            ChooseMenu(ratings, "save rt");
            GetRatingInfo[] list = null;
            ratings.LoadRating(RatingType.VIP, data => list = data);
            // With the player signed out, twenty frames bring neither a save nor a load.
            TestGame.RunFrames(20);
            Assert.False(_network.RatingSaved);
            Assert.Null(list);

            // Signed in later, the server has nothing saved: an empty list is no rating.
            GooglePlayConnection.SetConnectedByTest(true);
            ratings.LoadRating(RatingType.VIP, data => list = data);
            RunUntil(() => _errors.Count > 0);
            // The server has no VIP rating, so it answers with DATA_FAIL, and the callback never
            // gets a list.
            Assert.Equal(CommandProcessor.ERROR_CODE.DATA_FAIL, _errors.Single());
            Assert.Null(list);
        }

        [Fact]
        public void TheCraftScreenCraftsOnTheServerAndBreaksACraft()
        {
            GameObject canvas = StartMultiplayerScene();
            string token = CreatePerson("Robin");
            _network.RatingSever.SendCommand(new CmdGetCraftRecord().Data(token, NetworkController.DeviceIdentifier));
            GiveItems(token, (int)AllItems.Plant, 9);
            InventoryDB.inventoryDB.AddItem((int)AllItems.Plant, 9, true);
            // The ingredients are granted on the server and in the local inventory. The test then
            // waits until the server's craft records, stored in the local craft table, include the
            // wooden chest.
            RunUntil(() => InventoryDB.new_craftDB._connection.Table<CraftRecord>().Count(r => r.item_id == (int)AllItems.WoodenChest) == 1);
            // Opens the second player tab and builds its craft slots, so the wooden chest slot can
            // be chosen.
            InterfaceController.Instance.SetActiveTab(InterfaceController.Instance.PlayerTabs[1]);
            CraftManager.instance.CreatSlots(0);
            canvas.transform.Find("Player/Craft/Items").GetComponentsInChildren<CraftSlot>().Single(slot => slot.items[0].id == (int)AllItems.WoodenChest).SetActive();
            CraftManager.instance.AddMultiplier(1);

            // The server checks and takes the ingredients; skipped, the craft ends there and its product comes.
            CraftManager.instance.CraftItem();
            // Plants go from 9 to 3: the server has taken six, and the craft is still running.
            RunUntil(() => InventoryDB.inventoryDB.GetRecord((int)AllItems.Plant).count == 3);
            Assert.True(CraftManager.instance.CraftProgress < 1f);
            CraftManager.instance.Skip();
            // Skipping ends the craft and delivers its product, 2 chests.
            RunUntil(() => InventoryDB.inventoryDB.GetRecord((int)AllItems.WoodenChest).count == 2);

            // A craft broken off gives its ingredients back.
            CraftManager.instance.AddMultiplier(-1);
            CraftManager.instance.CraftItem();
            RunUntil(() => InventoryDB.inventoryDB.GetRecord((int)AllItems.Plant).count == 0);
            CraftManager.instance.Cancel();
            // Cancelling gives the 3 plants back, while the 2 chests made before stay.
            RunUntil(() => InventoryDB.inventoryDB.GetRecord((int)AllItems.Plant).count == 3);
            Assert.Equal(2, InventoryDB.inventoryDB.GetRecord((int)AllItems.WoodenChest).count);
        }

        [Fact]
        public void ACraftBrokenOffGivesBackTheIngredientsOfItsOwnRecipe()
        {
            StartMultiplayerScene();
            string token = CreatePerson("Robin");
            _network.RatingSever.SendCommand(new CmdGetCraftRecord().Data(token, NetworkController.DeviceIdentifier));
            GiveItems(token, (int)AllItems.Plant, 2, (int)AllItems.FishingHook, 1);
            InventoryDB.inventoryDB.AddItem((int)AllItems.Plant, 2, true);
            InventoryDB.inventoryDB.AddItem((int)AllItems.FishingHook, 1, true);
            // Waits until the craft table has two fishing rod records.
            RunUntil(() => InventoryDB.new_craftDB._connection.Table<CraftRecord>().Count(r => r.item_id == (int)AllItems.FishingRod) == 2);

            // Plant goes into three recipes; the fishing rod's takes two of it.
            _network.DoCraft((int)AllItems.FishingRod, 1);
            RunUntil(() => InventoryDB.inventoryDB.GetRecord((int)AllItems.Plant).count == 0);
            CraftManager.instance.Cancel();
            RunUntil(() => InventoryDB.inventoryDB.GetRecord((int)AllItems.FishingHook).count == 1);
            // The cancel returns the two plants of the fishing rod's recipe and the hook, not
            // amounts from the other recipes that use plants.
            Assert.Equal(2, InventoryDB.inventoryDB.GetRecord((int)AllItems.Plant).count);
        }

        [Fact]
        public void TheSourcesAndShopOfTheServerBecomeTheBalance()
        {
            StartMultiplayerScene();
            string token = CreatePerson("Robin");
            _network.RatingSever.SendCommand(new CmdGetSource().Data(token, NetworkController.DeviceIdentifier));
            _network.RatingSever.SendCommand(new CmdGetShopItem().Data(token, NetworkController.DeviceIdentifier));
            // Waits until the shop list has arrived and the ready flag has been cleared again.
            RunUntil(() => _network.ShopList.Count > 0 && !_network.ShopListReady);

            BalanceManager.Resource bush = BalanceManager.GetItemRes("Bush");
            // The Bush source from the server has 5 HP and drops Plant; the PlantPack shop entry
            // has 10.
            Assert.Equal(5, bush.HP);
            Assert.Equal("Plant", bush.files.Single().Item);
            Assert.Equal(10, BalanceManager.ShopBalance.Single(item => item.Name == "PlantPack").HP);
        }

        [Fact]
        public void ACraftWantsItsIngredientsAndItsTime()
        {
            string token = CreatePerson("Robin");
            GiveItems(token, (int)AllItems.Plant, 3);
            _network.DoCraft((int)AllItems.FishingRod, 1);
            // Without the fishing hook, the craft request brings two LOGIC_ERROR errors and the
            // craft is never ready to start.
            RunUntil(() => _errors.Count == 2);
            Assert.All(_errors, error => Assert.Equal(CommandProcessor.ERROR_CODE.LOGIC_ERROR, error));
            Assert.False(_network.ReadyToStartCraft);

            GiveItems(token, (int)AllItems.FishingHook, 1);
            _network.DoCraft((int)AllItems.FishingRod, 1);
            RunUntil(() => _network.ReadyToStartCraft);
            // With the hook given, the craft starts and leaves 1 of the 3 plants.
            Assert.Equal(1, _network.ChangedCraftItems.Single(item => item.id == (int)AllItems.Plant).stackCount);
            _network.GetItemData((int)AllItems.FishingRod);
            // Asking for the product right away brings a third error, because the craft's time has
            // not passed.
            RunUntil(() => _errors.Count == 3);
            Assert.False(_network.ItemCrafted);
        }

        [Fact]
        public void TheServerRefusesABadTokenAndABannedAccount()
        {
            _network.RatingSever.SendCommand(new CmdGetStats().Data("not-a-token", NetworkController.DeviceIdentifier));
            RunUntil(() => _errors.Count == 1);
            // An unknown token is refused with ACCOUNT_NOT_FOUND.
            Assert.Equal(CommandProcessor.ERROR_CODE.ACCOUNT_NOT_FOUND, _errors[0]);

            _network.RatingSever.SendCommand(new CmdChangeAccountBan().Data(SignIn(), NetworkController.DeviceIdentifier, true));
            // The account is banned with its own token; a second authorization is then refused
            // with ACCOUNT_BANNED and no token.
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
            // Both commands are sent, then the test waits for the workbench check; neither command
            // may raise an error.
            RunUntil(() => _network.WorkbenchesVerified);
            Assert.Empty(_errors);
            // The controller keeps the workbench count of 3 that was sent for checking.
            Assert.Equal(3, _network.EnableWorkbenches);
        }
    }
}
