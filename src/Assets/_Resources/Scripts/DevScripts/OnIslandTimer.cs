/*
 * Keeps a timer label over an island on screen, visible only while the island can be sailed to;
 * the caller gets the text from Initialize and fills it in.
 */
using TMPro;
using UnityEngine;

public class OnIslandTimer : MonoBehaviour
{
    [SerializeField]
    private GameObject _content;

    [SerializeField]
    private TextMeshProUGUI _timerText;

    private Transform _target;
    private AreaIsland _island;
    private Vector3 _offset;

    public TextMeshProUGUI Initialize(Transform target, AreaIsland island, Vector3 offset)
    {
        _target = target;
        _island = island;
        _offset = offset;
        return _timerText;
    }

    // Follows its island on the screen while the island can be sailed to.
    private void LateUpdate()
    {
        if (_target == null)
        {
            return;
        }

        _content.SetActive(_island.CanTravel());
        if (Camera.main != null)
        {
            // LateUpdate runs after every Update of the frame, so the label follows the target's
            // latest position; WorldToScreenPoint gives screen pixels.
            transform.position = Camera.main.WorldToScreenPoint(_target.position + _offset);
        }
    }
}
