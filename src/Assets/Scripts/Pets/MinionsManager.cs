/*
 * Keeps which pets the player owns as one bit per Creeps value and builds the pet panel from it.
 * UpdateSlots clears the slots and loads the saved bytes from the cloud. OnGetData turns those
 * bytes into bits and spawns one CreepSlot per Creeps value, passing each slot its owned bit.
 * AddCreep sets a bit, rebuilds the slots and saves the bytes back under keyName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GALMEZA.Patterns;
using System;

namespace Survival.Minions 
{
    public class MinionsManager : Singleton<MinionsManager>
    {
        public const string keyName = "MinionsSave";
        [SerializeField] GameObject minionSlotPrefab;
        [SerializeField] Transform slotsRoot;
        [SerializeField] GameObject[] minionsPrefabs;
        /// <summary>
        /// Starts as all false with one bit per Creeps value; a loaded snapshot replaces it with 8
        /// bits per byte.
        /// </summary>
        BitArray bits = new BitArray(Enum.GetNames(typeof(Creeps)).Length);
        List<GameObject> items = new List<GameObject>();
        void Start()
        {
            items.Clear();

            Debug.Log("Minions start");

            DespawnSlots();
        }
        public void UpdateSlots()
        {
            GoogleAnalyticsService.SendEvent("Interface", "petPanel open", "Pets", 1);
            Core.UI.TipsController.Instance.SetTip(Localization.GetTip("Wait data load."), Core.UI.TipType.Toast);
            DespawnSlots();
            Debug.Log("Load minions manager data");
            CloudServicesManager.Instance.LoadData(keyName, OnGetData);
        }
        void DespawnSlots()
        {
            Debug.Log("DespawnSlots");
            foreach (var item in items)
            {
                SmartPool.Instance.Despawn(item);
            }
            items.Clear();
        }
        void SpawnCreeps()
        {
            DespawnSlots();
            if (bits.Length == 0)
            {
                Debug.LogWarning("[MinionsManager] Minions data is empty!");
                // An empty array is replaced by 32 false bits, one for each bit of a four-byte
                // zero int.
                bits = new BitArray(BitConverter.GetBytes(0));
            }
            for (int i = 0; i < Enum.GetNames(typeof(Creeps)).Length; i++)
            {
                Debug.Log(i);
                var item = SmartPool.Instance.Spawn(minionSlotPrefab, slotsRoot, Vector3.one);
                // Slot i uses prefab i, so minionsPrefabs must follow the Creeps order and have an
                // entry for each value.
                item.GetComponent<CreepSlot>().Init((Creeps)i, minionsPrefabs[i], bits[i]);
                Debug.Log(item);
                items.Add(item);
            }
        }
        void OnGetData(GP_SpanshotLoadResult _result)
        {
            if (_result.IsFailed)
            {
                Debug.Log("GP !IsConnected");
                // On failure the slots stay despawned.
                return;
            }

            SetBits(_result);
            SpawnCreeps();
        }
        public void AddCreep(Creeps creep, bool state = true)
        {
            bits[(int)creep] = true;
            // The array holds the bytes needed for the bits, plus one: 5 bits give 5 / 8 + 1 = 1
            // byte, and 16 bits give 3.
            var dataToSave = new byte[bits.Length / 8 + 1];
            bits.CopyTo(dataToSave, 0);
            SpawnCreeps();
            CloudServicesManager.Instance.SaveData(keyName, dataToSave);
            Debug.Log("Save Minions Bits: " + Base.ToBitString(bits));

        }

        private void SetBits(GP_SpanshotLoadResult _result)
        {
            if (!_result.IsSucceeded)
            {
                Debug.Log("Bytes result empty");
                return;
            }
            bits = new BitArray(_result.Snapshot.bytes);
            Debug.Log("Load Minions Bits: " + Base.ToBitString(bits));
        }
    }
}
