/*
 * Shows one dropped item as an icon with its count and rarity frame, and animates it away. Init
 * must run first, because it adds the CanvasGroup that the fade reads, loads the icon from the id
 * and attaches a description hint. FadeOut and FlyTo start delayed coroutines alongside any that
 * are already running. ForceFade and ForceFlyTo instead stop all running coroutines and start at
 * once, and a finished fade destroys the object.
 */
using System.Collections;
using ConcreteSharedLogic.src.Items;
using SimpleUI.HintShower;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopDropObject : MonoBehaviour
{
    [SerializeField]
    private Image _image;

    [SerializeField]
    private TextMeshProUGUI _counter;

    [SerializeField]
    private Image _qualityFrame;

    float _speed = 0f;

    private CanvasGroup _canvasGroup;

    public string ItemId;

    public int Counter;

    [SerializeField]
    private float _flySpeed = 100f;

    public void Init(string imageName, int counter, GameItem item = null)
    {
        _canvasGroup = gameObject.AddComponent<CanvasGroup>();
        
        _image.sprite = GameItem.LoadIcon(string.Format("{0}_icon", imageName));
        Counter = counter;
        _counter.text = string.Format("{0}", counter);

        var rarity = item == null ? null : item.LoadRarityIcon();
        // Uses Unity's object truth test, so the frame is shown only when a rarity sprite was
        // loaded.
        if (rarity)
        {
            _qualityFrame.sprite = rarity;
            _qualityFrame.enabled = true;
        }
        else
        {
            _qualityFrame.enabled = false;
        }

        ItemId = imageName;
        AddDescrHint(item);
    }

    public void FadeOut(float delay)
    {
        StartCoroutine(FadeOutCor(delay));
    }

    public void ForceFade()
    {
        StopAllCoroutines();
        StartCoroutine(FadeOutCor(0));
    }

    public void ForceFlyTo(RectTransform targetTrans)
    {
        StopAllCoroutines();
        StartCoroutine(FlyToCor(targetTrans, 0));
    }

    public void FlyTo(RectTransform targetTrans, float delay)
    {
        StartCoroutine(FlyToCor(targetTrans, delay));
    }

    IEnumerator FlyToCor(RectTransform targetTransform, float delay)
    {
        var rectTransform = GetComponent<RectTransform>();
        yield return new WaitForSeconds(delay);
        while (Vector2.Distance(rectTransform.anchoredPosition, targetTransform.anchoredPosition) > 1)
        {
            // Speed is the remaining distance times _flySpeed, so each step covers distance times
            // _flySpeed times deltaTime, clamped by MoveTowards. With the default of 100, the item
            // reaches the target in one frame whenever deltaTime is at least 0.01 s.
            _speed = Vector2.Distance(rectTransform.anchoredPosition, targetTransform.anchoredPosition) * _flySpeed;
            rectTransform.anchoredPosition = Vector2.MoveTowards(rectTransform.anchoredPosition, targetTransform.anchoredPosition, Time.deltaTime * _speed);
            yield return new WaitForEndOfFrame();
        }

        // Also stops any fade still running on this object.
        StopAllCoroutines();
    }

    IEnumerator FadeOutCor(float delay)
    {
        yield return new WaitForSeconds(delay);
        while (_canvasGroup.alpha > 0)
        {
            // Alpha drops by 4 per second, so a full fade takes about 0.25 s after the delay.
            _canvasGroup.alpha -= Time.deltaTime * 4;
            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
        StopAllCoroutines();
    }

    private void AddDescrHint(GameItem item)
    {
        var hint = GetComponent<HintTouchHandler>() ?? gameObject.AddComponent<HintTouchHandler>();
        hint.Setup(item);
    }
}
