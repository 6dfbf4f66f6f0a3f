/*
 * Death popup that offers a respawn either after an ad or by spending black marks, and shows the
 * mark count and a countdown. InitWindow, reached through Show, must run first, because it fetches
 * the two modules that LateUpdate and both button handlers use. After that, LateUpdate refreshes
 * the texts every frame.
 */
using Anal;
using ConcreteSharedLogic;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DeadPopUp : PopUp
{
    [SerializeField] private TextMeshProUGUI _amountOfMarksText;
    [SerializeField] private Button _freeButton;
    [SerializeField] private Button _buyButton;
    [SerializeField] private TextMeshProUGUI _timerText;
    private global::SharedLogic.ConcreteSharedLogic.src.Modules.BlackMarkModule _markModule;
    private global::SharedLogic.ConcreteSharedLogic.src.Modules.IslandObjectsModule _islandObjectsModule;
    
    public void InitWindow()
    {
        _markModule = UnitySharedLogic.Instance.SharedLogic.Get<global::SharedLogic.ConcreteSharedLogic.src.Modules.BlackMarkModule>();
        _islandObjectsModule = UnitySharedLogic.Instance.SharedLogic.Get<global::SharedLogic.ConcreteSharedLogic.src.Modules.IslandObjectsModule>();
        
        // Listeners are cleared before being added, so calling InitWindow again does not stack
        // duplicate handlers.
        _freeButton.onClick.RemoveAllListeners();
        _freeButton.onClick.AddListener(RespawnForFree);
        _buyButton.onClick.RemoveAllListeners();
        _buyButton.onClick.AddListener(RespawnForMarks);
        
        ShowWindow();
        SimpleUI.SimpleUI.Instance.Show<DeadPopUp>();
    }

    public void RespawnForFree()
    {
        // The callback runs only when the ads manager invokes it. It then closes the window, calls
        // the free resurrection and loads the scene with a null name.
        SingletonMonoBehaviour<AdsManager>.Instance.ShowAdForRespawn((() =>
        {
            DisableWindow();
            _islandObjectsModule.RessurectForFree();
            SceneLoader.Load(null);
        }));
    }
    
    public void RespawnForMarks()
    {
        // The return value tells whether resurrection succeeded; on failure the black mark
        // purchase panel opens instead.
        if (_islandObjectsModule.RessurectByBlackLabel())
        {
            DisableWindow();
            SceneLoader.Load(SceneNames.CurrentScene);
            // The analytics call reports the mark count read after the resurrection call, together
            // with the player level and the scene.
            AnalManager.BlackMarkSpend(_markModule.GetMarksAmount(), UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(), SceneNames.CurrentScene);
        }
        else
        {
            SimpleUI.SimpleUI.Instance.GetOrCreate<BlackMarkPanel>().Show();
        }
    }
    
    private void LateUpdate()
    {
        _amountOfMarksText.text = string.Format(GameLocalization.Localize("Amount_of_Black_Marks_key"), _markModule.GetMarksAmount());
        int time = _islandObjectsModule.GetSecondsForCorpAlive();
        // Formats seconds as hh:mm:ss; for example, 3725 gives 01:02:05.
        _timerText.text = $"{time / 60 / 60:00}:{time / 60 % 60:00}:{time % 60:00}";
    }

    public void Show()
    {
        InitWindow();
    }
}
