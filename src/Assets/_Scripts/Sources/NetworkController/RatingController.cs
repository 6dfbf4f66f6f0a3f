/*
 * Keeps per-type rating scores in a RatingData, sends them to a rating server, and fetches
 * leaderboards per rating type, caching the server replies in a list that is stored as XML in
 * PlayerPrefs. Points come in through ApplyValue, including the nested survival counter, which
 * adds one SURVIVAL point per real second of unpaused play. The autosave loop periodically caches
 * the data and then sends it. Each per-type load wires one combined callback, so a reply updates
 * the last received info, reaches the caller and is then written into the cache. Each server
 * request first checks GooglePlayConnection and returns early when it is not connected, and
 * exceptions thrown while sending are logged as warnings rather than rethrown.
 */
using System;
using System.Collections.Generic;
using GALMEZA.Patterns.Base;
using SmartLocalization;
using Core;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using SA.Common.Pattern;

namespace Rating
{
    public class RatingController : SingletonMonoBehaviour<RatingController>
    {
        /// <summary>
        /// хелпер для счета времени выживания
        /// </summary>
        internal class RatingSurvivalCounter
        {
            /// <summary>
            /// Survival time counts only while the active scene has exactly this name.
            /// </summary>
            const string GAME_SCENE = "GameScene";

            public IEnumerator CountCoroutine()
            {
                while (true)
                {
                    // The wait uses real time, so it is not scaled, and the timeScale check below
                    // skips paused seconds instead. For example, 90 unpaused real seconds in
                    // GameScene add 90 to SURVIVAL.
                    yield return new WaitForSecondsRealtime(1);

                    if (Time.timeScale != 0)
                    {
                        if (SceneManager.GetActiveScene().name == GAME_SCENE)
                        {
                            SingletonMonoBehaviour<RatingController>.Instance.ApplyValue(RatingType.SURVIVAL, 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// PlayerPrefs key for the XML-serialized cache list: CacheRating reads it,
        /// SaveCacheToPrefs overwrites it and ClearCache deletes it.
        /// </summary>
        const string RATING_SAVE_PREFS = "rtsv";

        /// <summary>
        /// кэшированные ответы сервера
        /// </summary>
        List<CachedRating> _cachedRatings = new List<CachedRating>();

        RatingSurvivalCounter _survivalCounter = new RatingSurvivalCounter();

        public event Action<GetRatingInfo[]> OnRatingLoaded;
        public event Action OnRatingCached;

        GetRatingInfo[] _recievedInfo = null;
        /// <summary>
        /// These flags are set to true by the response handlers and are not reset anywhere in this
        /// class.
        /// </summary>
        bool _isRatingUpdated = false;
        bool _isRatingRecieved = false;
        bool _isRatingCached = false;

        #region in seconds
        /// <summary>
        /// Autosave interval, measured in real seconds, so pausing the game does not stretch it.
        /// </summary>
        [SerializeField]
        float _autosaveTime = 60;
        #endregion

        /// <summary>
        /// Read fresh from the network controller on each access rather than stored.
        /// </summary>
        bool _isConnected
        {
            get
            {
                return SingletonMonoBehaviour<NetworkController>.Instance.RatingSever.IsConnected;
            }
        }

        /// <summary>
        /// хранить текущие показатели
        /// </summary>
        RatingData _data = new RatingData();

        protected override void OnAwake()
        {
        }
        /// <summary>
        /// кэширует рейтинги из prefs
        /// </summary>
        private void CacheRating()
        {
            // With no saved key the current list is kept. Otherwise the list is replaced wholesale
            // by the deserialized one, dropping any entries added in memory before.
            if (PlayerPrefs.HasKey(RATING_SAVE_PREFS))
            {
                string data = PlayerPrefs.GetString(RATING_SAVE_PREFS);
                _cachedRatings = XmlSerial.GetObjectFromXML<List<CachedRating>>(data);
            }

            // подгрузка данных
            string[] names = Enum.GetNames(typeof(RatingType));
            // Requests every RatingType value in turn, and each call does its own connection
            // check.
            for (int i = 0; i < names.Length; i++)
            {
                RatingType type = (RatingType)Enum.Parse(typeof(RatingType), names[i]);
                LoadRating(type);
            }
        }

        void OnEnable()
        {
        }

        void OnDisable()
        {
        }

        void OnSuccessAuthHandler()
        {
            CacheRating();
            Debug.Log("<color=green>success connection to ratings</color>");
        }

        void OnSuccessGetJsonHandler(bool isJsonLoaded)
        {
            // Connect must come before Authorization. Nothing happens when the JSON did not load.
            if (isJsonLoaded)
            {
                SingletonMonoBehaviour<NetworkController>.Instance.RatingConnect();
                SingletonMonoBehaviour<NetworkController>.Instance.Authorization();
            }
        }

        IEnumerator AutosaveCoroutine()
        {
            while (true)
            {
                yield return new WaitForSecondsRealtime(_autosaveTime);
                // Runs forever once started, caching the data and then sending it on each
                // interval.
                _data.Cache();
                SaveRating();
            }
        }
        /// <summary>
        /// начисление очков соответствующему рейтингу
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public void ApplyValue(RatingType type, int value)
        {
            _data.AddValue(type, value);
        }
        /// <summary>
        /// начисление очков соответствующему рейтингу с стандартным значением
        /// </summary>
        /// <param name="type"></param>
        public void ApplyValue(RatingType type)
        {
            _data.AddValue(type);
        }

        void SaveRating()
        {
            // The gate is GooglePlayConnection, not the rating server's own _isConnected state.
            if (!GooglePlayConnection.Instance.IsConnected)
            {
                Debug.Log("User is not connected to server/account not created");
                return;
            }

            //пока есть интенет (регистрация пройдена)
            //оправляем данные на сервер
            CmdSaveRating cmdSaveRating = new CmdSaveRating(OnResultSaveHandler);
            // Arguments are device id, account uid, account name and system language, then the
            // scores in VIP, SURVIVAL, HUNTERS, RESOURCE order, then a literal 0.
            MemoryStream sendData = cmdSaveRating.MemoryData(
                NetworkController.DeviceIdentifier,
                SingletonMonoBehaviour<NetworkController>.Instance.AccountInfo.accountUid,
                SingletonMonoBehaviour<NetworkController>.Instance.AccountInfo.accountName,
                LanguageManager.Instance.GetSystemLanguageEnglishName(),

                 _data.GetValue(RatingType.VIP),
                 _data.GetValue(RatingType.SURVIVAL),
                 _data.GetValue(RatingType.HUNTERS),
                 _data.GetValue(RatingType.RESOURCE),
                 0
                );

            // If the send throws, only a warning is logged, and the scores stay in _data for the
            // next attempt.
            try
            {
                SingletonMonoBehaviour<NetworkController>.Instance.RatingSever.SendCommand(cmdSaveRating, sendData);
            }
            catch (Exception)
            {
                Debug.LogWarning("Error save rating");
            }
        }

        void OnResultSaveHandler(bool isSaved)
        {
            // The flag is set on the first result whatever isSaved holds, and it stays true.
            if (!_isRatingUpdated)///если не было обновлений
            {
                _isRatingUpdated = true;
            }
        }

        void SaveCacheToPrefs()
        {
            string data = XmlSerial.GetXML(_cachedRatings);
            PlayerPrefs.SetString(RATING_SAVE_PREFS, data);
        }

        public void LoadRating(RatingType type, OnDataRecievedDelegate dataLoadedCallback = null)
        {
            if (!GooglePlayConnection.Instance.IsConnected)
            {
                Debug.Log("Can't load rating, user not created/connected");
                return;
            }
            //загрузка с сервера

            CmdGetRatingSurvival getRatingCmd = new CmdGetRatingSurvival(new OnDataRecievedDelegate(OnDataLoaded) + dataLoadedCallback + new OnDataRecievedDelegate(OnCacheDataLoaded));
            // The rating type is sent as a byte, so enum values above 255 would be truncated.
            MemoryStream ms = getRatingCmd.MemoryData((byte)type,
                SingletonMonoBehaviour<NetworkController>.Instance.AccountInfo.accountUid,
                NetworkController.DeviceIdentifier);

            Debug.Log("Call load rating " + getRatingCmd);

            try
            {
                SingletonMonoBehaviour<NetworkController>.Instance.RatingSever.SendCommand(getRatingCmd, ms);           
            }
            catch (Exception ex)
            {
                Debug.LogWarning("Error get rating " + ex);
            }
        }

        public void LoadRating()
        {
            if (!GooglePlayConnection.Instance.IsConnected)
            {
                Debug.Log("Can't load rating, user not created/connected");
                return;
            }
            // Unlike the other requests, the payload is filled through Data and sent with no
            // separate stream.
            CmdGetRatingAll getRatingAll = new CmdGetRatingAll(OnLoadAllHandler);
            getRatingAll.Data(
                SingletonMonoBehaviour<NetworkController>.Instance.AccountInfo.accountUid, SingletonMonoBehaviour<NetworkController>.Instance.AccountInfo.accountName);

            try
            {
                SingletonMonoBehaviour<NetworkController>.Instance.RatingSever.SendCommand(getRatingAll);
            }
            catch (Exception)
            {
                Debug.LogWarning("Error get rating all");
            }

        }
        /// <summary>
        /// готовое кэшированное значение по этому опрашивают контроллер запросов рейтинга
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public CachedRating GetCachedRating(RatingType type)
        {
            // Returns null when no reply for this type has been cached yet.
            CachedRating cachedValue = _cachedRatings.Find(t => t.RType == type);
            return cachedValue;            
        }

        void OnLoadAllHandler(GetRatingAllView view)
        {

        }

        void OnDataLoaded(GetRatingInfo[] data)
        {
            // Holds only the most recent reply of any type, so a later load of another type
            // overwrites it.
            _recievedInfo = data;
            _isRatingRecieved = true;

            Debug.Log("Data Loaded  data.Length: " + data.Length);
        }

        void OnCacheDataLoaded(GetRatingInfo[] data)
        {
            // Null or empty replies leave the cache untouched.
            if (data == null || data.Length == 0)
                return;

            // The whole reply is filed under its first entry's scoreType. For example, a reply
            // whose first entry is RESOURCE replaces the RESOURCE slot.
            RatingType type = (RatingType)data[0].scoreType;

            
            CachedRating cachedValue = _cachedRatings.Find(rt => rt.RType == type);
            if(cachedValue == null)
            {
                cachedValue = new CachedRating();
                cachedValue.RType = type;
                _cachedRatings.Add(cachedValue);
            }

            // The array is replaced, not merged, and stamped in UTC. The change lives only in
            // memory until SaveCacheToPrefs runs.
            cachedValue.RatingInfo = data;
            cachedValue.CacheTime = DateTime.UtcNow;
            _isRatingCached = true;
            Debug.Log("<color=green>RATING::CACHED VALUE:</color>" + type);
        }

        #region TEST

        /// <summary>
        /// These methods appear in the component's Inspector context menu for manual runs.
        /// </summary>
        [ContextMenu("load 4(resources) cat")]
        void TestLoad()
        {
            LoadRating(RatingType.RESOURCE);
        }

        [ContextMenu("save rt")]
        void TestSave()
        {
            SaveRating();
        }

        [ContextMenu("load all")]
        void LoadAllTest()
        {
            LoadRating();
        }

        [ContextMenu("clear cache")]
        void ClearCache()
        {
            // Deletes only the stored copy; the in-memory _cachedRatings list is left as it is.
            PlayerPrefs.DeleteKey(RATING_SAVE_PREFS);
        }
        #endregion
    }
}
