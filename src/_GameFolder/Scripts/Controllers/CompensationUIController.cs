/*
 * Button handler for the reward scene. It grants the compensation and unloads "Wipe Reward".
 * Without a CompensationController instance it does nothing, and the scene stays loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Compensation
{
  public class CompensationUIController : MonoBehaviour
  {
    public void Btn_RecieveCompensation()
    {
      if (CompensationController.Instance == null)
      {
        return;
      }

      CompensationController.Instance.RecieveCompensation();
      SceneManager.UnloadScene("Wipe Reward");
    }
  }
}
