/*
 * Popup that compares two saved progress states, one on the device and one from another source,
 * and lets the player keep one. It shows the level and last save time for each. ShowInformation
 * instantiates the prefab from Resources, calls Setup, then ShowWindow. Setup builds both info
 * texts through GetSaveInfoText, picks localization keys by connectionToGP, writes them with
 * SetupTexts and rebinds both buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.Modules;
using Core;
using SharedLogic.Core;

namespace SimpleUI
{
    public class SaveDifferenceGP : PopUp
    {
        [SerializeField] private TextMeshProUGUI _onPhoneSaveInfo;
        [SerializeField] private TextMeshProUGUI _onServerSaveInfo;

        [SerializeField] private Button _setPhoneSave;
        [SerializeField] private Button _setServerSave;

        [SerializeField] private TextMeshProUGUI _setPhoneSaveBtnTextMesh;
        [SerializeField] private TextMeshProUGUI _setServerSaveBtnTextMesh;
        [SerializeField] private TextMeshProUGUI _chooseSaveInfoTitle;

        private static SaveDifferenceGP _instance;

        /// <summary>
        /// Fallback in milliseconds, used when a save has no recorded timestamp.
        /// </summary>
        private long _defaultTimeStamp = 63686941939938L;

        public static void ShowInformation(SharedLogicCore phoneData, SharedLogicCore serverData, bool connectionToGP)
        {
            // Returns without showing anything when _instance is already set.
            if (_instance != null)
            {
                return;
            }

            SaveDifferenceGP saveDifferenceGP = Instantiate(Resources.Load<GameObject>("UI/YesNoDialog/SaveDifferenceGP")).GetComponent<SaveDifferenceGP>();
            saveDifferenceGP.Setup(phoneData, serverData, connectionToGP);
            saveDifferenceGP.ShowWindow();
        }

        public void Setup(SharedLogicCore phoneData, SharedLogicCore serverData, bool connectionToGP)
        {
            string progressTitle = string.Format("{0} \n", GameLocalization.Localize("current_progress_title_key"));
            // The localized text stores line breaks as a literal backslash-n, which is turned into
            // a real newline. The format is filled with the level as {0} and the save date as {1}.
            string progressDescriptionFormat = GameLocalization.Localize("save_level_data_info").Replace("\\n", "\n");
            // connectionToGP swaps the second title between the GP and device wording, and the
            // same flag flips the prompt and button keys below.
            string serverProgressTitle = connectionToGP ? 
                string.Format("{0} \n", GameLocalization.Localize("gp_progress_title_key")) : 
                string.Format("{0} \n", GameLocalization.Localize("device_progress_title_key"));

            string phoneSaveText = GetSaveInfoText(phoneData, progressTitle, progressDescriptionFormat);
            string serverSaveText = GetSaveInfoText(serverData, serverProgressTitle, progressDescriptionFormat);

            string chooseSaveInfoTitle = connectionToGP ? "choose_save_info_gp_to_device_key" : "choose_save_info_device_to_gp_key";
            string setPhoneSaveStr = connectionToGP ? "save_progress_to_gp_key" : "save_progress_to_device_key";
            string setServerSaveStr = connectionToGP ? "load_progress_from_gp_key" : "load_progress_from_device_key";

            SetupTexts(GameLocalization.Localize(chooseSaveInfoTitle), 
                GameLocalization.Localize(setPhoneSaveStr),
                GameLocalization.Localize(setServerSaveStr),
                phoneSaveText, 
                serverSaveText);

            SetupButtons();
        }

        private string GetSaveInfoText(SharedLogicCore data, string progressTitle, string progressDescriptionFormat)
        {
            long timestamp = data.Get<ExperienceModule>().GetLastTimestamp();
            // A zero timestamp is replaced by the fallback so that a state with no recorded save
            // still shows a date.
            timestamp = timestamp == 0 ? _defaultTimeStamp : timestamp;
            // Timestamps are in milliseconds. Multiplying by TicksPerMillisecond gives the tick
            // count from DateTime's zero point, which is what this constructor expects.
            DateTime lastSaveDate = new DateTime(timestamp * TimeSpan.TicksPerMillisecond);
            string saveInfo = progressTitle + string.Format(progressDescriptionFormat, 
                data.Get<ExperienceModule>().GetLvl(), 
                lastSaveDate.ToString("g"));
            return saveInfo;
        }

        private void SetupTexts(string chooseSaveInfoTitle, string setPhoneSaveBtnTextMesh, string setServerSaveBtnTextMesh, string onPhoneSaveInfo, string onServerSaveInfo)
        {
            _chooseSaveInfoTitle.text = chooseSaveInfoTitle;
            _setPhoneSaveBtnTextMesh.text = setPhoneSaveBtnTextMesh;
            _setServerSaveBtnTextMesh.text = setServerSaveBtnTextMesh;
            _onPhoneSaveInfo.text = onPhoneSaveInfo;
            _onServerSaveInfo.text = onServerSaveInfo;
        }

        private void SetupButtons()
        {
            // Listeners are cleared first so a reused instance never stacks handlers. FullReload
            // runs before the window is disabled.
            _setServerSave.onClick.RemoveAllListeners();
            _setServerSave.onClick.AddListener(SceneLoader.FullReload);
            _setServerSave.onClick.AddListener(DisableWindow);

            _setPhoneSave.onClick.RemoveAllListeners();
            // Keeping the device save only turns saving back on in UnitySharedLogic and then
            // closes the window.
            _setPhoneSave.onClick.AddListener(() => SingletonMonoBehaviour<UnitySharedLogic>.Instance.CanSave = true);
            _setPhoneSave.onClick.AddListener(DisableWindow);
        }
    }
}
