/*
 * Swaps which of two HUD buttons is emphasised depending on whether the player's
 * InteractionDetector has caught an interactive object. Start waits for a Player-tagged object
 * with a detector, subscribes to its catch and lost events, and sets the attack button's images to
 * take touches and the interaction button's images to ignore them. ActiveUse and UnActiveUse flip
 * that touch routing at once and set target colors. Update then eases every image's color toward
 * its target. OnEnable and OnDisable re-add and remove the listeners only once the detector
 * exists.
 */
using System.Collections;
using Core.Interactions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HUDCrutch : MonoBehaviour
{
    [SerializeField] private GameObject _attackButton;
    [SerializeField] private GameObject _interactionButton;
    private Image[] _attackImages;
    private Image[] _interactionImages;

    private InteractionDetector _detector;
    [SerializeField] private float _ScrollSpeed = 5.0f;
    /// <summary>
    /// These are the colors Update eases the button images toward; white marks the emphasised
    /// button and gray the other.
    /// </summary>
    private Color _attackTargetColor = Color.white;
    private Color _interactionTargetColor = Color.gray;

    private IEnumerator Start()
    {
        _attackImages = _attackButton.GetComponentsInChildren<Image>();
        _interactionImages = _interactionButton.GetComponentsInChildren<Image>();

        // Polls once per frame, starting after the first yield, until a Player-tagged object with
        // an InteractionDetector is found.
        while (_detector == null)
        {
            yield return null;
            var playerObj = GameObject.FindGameObjectWithTag("Player");
            if (playerObj != null)
            {
                _detector = playerObj.GetComponent<InteractionDetector>();
            }
        }


        // The first OnEnable runs before the detector is found and returns early, so the first
        // subscription happens here.
        _detector.OnInterectionCatch.AddListener(ActiveUse);
        _detector.OnInterectionLost.AddListener(UnActiveUse);

        // Sets the starting state to match UnActiveUse: the attack button takes touches and the
        // interaction button ignores them.
        for (int i = 0; i < _attackImages.Length; i++)
        {
            _attackImages[i].raycastTarget = true;
        }

        for (int i = 0; i < _interactionImages.Length; i++)
        {
            _interactionImages[i].raycastTarget = false;
        }
    }

    private void OnEnable()
    {
        if (_detector == null)
        {
            return;
        }

        // On later enables, re-adds the listeners that OnDisable removed.
        _detector.OnInterectionCatch.AddListener(ActiveUse);
        _detector.OnInterectionLost.AddListener(UnActiveUse);
    }

    private void OnDisable()
    {
        if (_detector == null)
        {
            return;
        }

        _detector.OnInterectionCatch.RemoveListener(ActiveUse);
        _detector.OnInterectionLost.RemoveListener(UnActiveUse);
    }

    /// <summary>
    /// Switching raycastTarget changes which button receives touches immediately, while the colors
    /// only start easing from here.
    /// </summary>
    public void ActiveUse(IInteractiveObject obj)
    {
        _attackTargetColor = Color.gray;
        _interactionTargetColor = Color.white;
        for (int i = 0; i < _attackImages.Length; i++)
        {
            _attackImages[i].raycastTarget = false;
        }

        for (int i = 0; i < _interactionImages.Length; i++)
        {
            _interactionImages[i].raycastTarget = true;
        }
    }

    public void UnActiveUse(IInteractiveObject obj)
    {
        _attackTargetColor = Color.white;
        _interactionTargetColor = Color.gray;
        for (int i = 0; i < _attackImages.Length; i++)
        {
            _attackImages[i].raycastTarget = true;
        }

        for (int i = 0; i < _interactionImages.Length; i++)
        {
            _interactionImages[i].raycastTarget = false;
        }
    }

    private void Update()
    {
        // Lerping by Time.deltaTime * _ScrollSpeed closes a share of the remaining gap each frame;
        // at 60 fps and a speed of 5 that is about 8 percent.
        for (int i = 0; i < _attackImages.Length; i++)
        {
            _attackImages[i].color =
                Color.Lerp(_attackImages[i].color, _attackTargetColor, Time.deltaTime * _ScrollSpeed);
        }

        for (int i = 0; i < _interactionImages.Length; i++)
        {
            _interactionImages[i].color = Color.Lerp(_interactionImages[i].color, _interactionTargetColor,
                Time.deltaTime * _ScrollSpeed);
        }
    }
}
