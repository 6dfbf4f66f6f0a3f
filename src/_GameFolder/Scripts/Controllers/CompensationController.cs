/*
 * Grants a one-time compensation for a wiped save. On Start, a PlayerPrefs flag stored as 1 or 0
 * decides the path. If already received, nothing happens. If no save exists, the flag is set with
 * no reward. Otherwise the "Wipe Reward" scene loads additively. RecieveCompensation sets the
 * flag, adds 3000 gold and deletes the save. Clear removes the flag, so Start checks again next
 * time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Compensation
{
  /// <summary>
  /// Простой компонент для выдачи компенсации за сброс сохранения
  /// </summary>
  public class CompensationController : SingletonMonoBehaviour<CompensationController>
  {
    private const string PREFS_NAME = "WIPE";
    private const int GOLD_REWARD = 3000;
    
    private bool _isCompensationRecieved
    {
      get { return PlayerPrefs.GetInt(PREFS_NAME, 0) == 1; }
      set { PlayerPrefs.SetInt(PREFS_NAME, value ? 1 : 0); Save(); }
    }

    private void Save()
    {
    }

    private void Clear()
    {
      PlayerPrefs.DeleteKey(PREFS_NAME);
    }

    private void Start()
    {
      if (_isCompensationRecieved)
      {
        return;
      }

      if (!IsConditionsAvailable())
      {
        _isCompensationRecieved = true;
        return;
      }

      ShowCompensationScreen();
    }

    private void ShowCompensationScreen()
    {
      SceneManager.LoadScene("Wipe Reward", LoadSceneMode.Additive);
    }

    public void RecieveCompensation()
    {
      _isCompensationRecieved = true;
      Wallet.Instance.AddGold(GOLD_REWARD);
      SaveController.DeleteSave();
    }

    private bool IsConditionsAvailable()
    {
      return SaveController.IsSaveExist();
    }
  }
}
