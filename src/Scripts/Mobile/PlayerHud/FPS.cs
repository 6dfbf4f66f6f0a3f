/*
 * Counts Update calls and, once per real second, stores the count as the label that OnGUI draws in
 * white at the top left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FPS : MonoBehaviour
{
    private GUIStyle _style;
    private Rect _rect;

    private int _w;
    private int _h;

    private int _frames;
    private float _nextCheckTime;
    private string _label;

    private void Start()
    {
        // Destroy removes the component at the end of the current frame, so the rest of Start
        // still runs.
        Destroy(this);

        _w = Screen.width;
        _h = Screen.height;

        // Uses integer math: on a 1080-pixel-tall screen, the label rect is 21 pixels high and the
        // font size is 108.
        _rect = new Rect(0, 0, _w, _h * 2 / 100);

        _style = new GUIStyle();
        _style.alignment = TextAnchor.UpperLeft;
        _style.fontSize = _h * 10 / 100;
        _style.normal.textColor = Color.white;

        StartCoroutine(FPSCheck());
    }

    private IEnumerator FPSCheck()
    {
        while (true)
        {
            // A realtime wait makes each count cover one real second even when Time.timeScale
            // changes.
            yield return new WaitForSecondsRealtime(1);
            _label = _frames.ToString();
            _frames = 0;
        }
    }

    private void Update()
    {
        _frames++;
    }


    private void OnGUI()
    {
        GUI.Label(_rect, _label, _style);
    }
}
