/*
 * Polls the EnergyManager singleton about ten times a second and mirrors its state into a
 * countdown label, a fill bar and a count/max text, with each pass waiting for the end of a frame
 * before reading.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnergyUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _counter;

    [SerializeField]
    private TextMeshProUGUI _timeLeft;

    [SerializeField]
    private Image _fillImage;

    private int _timeToNextEnergy;

    private IEnumerator Start()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            _timeToNextEnergy = EnergyManager.instance.GetTimeToEnergy();

            // Seconds are shown as mm:ss, so 125 gives "02:05"; minutes wrap at 60, so whole hours
            // are dropped and 3725 also shows "02:05".
            _timeLeft.text = string.Format("{0:00}:{1:00}", (_timeToNextEnergy / 60) % 60, _timeToNextEnergy % 60);
            // The countdown is hidden whenever energy equals its maximum.
            _timeLeft.enabled = EnergyManager.instance.GetEnergyCount() != EnergyManager.instance.GetMaxEnergy();
            _fillImage.fillAmount = (float)EnergyManager.instance.GetEnergyCount() / (float)EnergyManager.instance.GetMaxEnergy();
            _counter.text = string.Format("{0}/{1}", EnergyManager.instance.GetEnergyCount(), EnergyManager.instance.GetMaxEnergy());

            yield return new WaitForSeconds(0.1f);
        }
    }
}
