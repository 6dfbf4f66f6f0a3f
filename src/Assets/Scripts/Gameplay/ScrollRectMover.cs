/*
 * Scrolls a dropdown's option list so the selected option's place matches the scroll position, one
 * frame after Start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScrollRectMover : MonoBehaviour
{
	private ScrollRect _scrollRect;
	private int _value;
	private int _maxValue;

	private void Start()
	{
		_scrollRect = GetComponent<ScrollRect>();
		var dropdown = GetComponentInParent<Dropdown>();
		_value = dropdown.value;
		_maxValue = dropdown.options.Count;
		StartCoroutine(ScrollAfterFrame(1));
	}

	private IEnumerator ScrollAfterFrame(int frames)
	{
		for(int i=0; i<frames; i++)
			yield return null;
		// Top is 1, so value 2 of 5 options gives 1 minus 0.4, which is 0.6; an empty option list
		// is skipped to avoid dividing by zero.
		if (_maxValue > 0) _scrollRect.verticalNormalizedPosition = 1 - (float)_value / _maxValue;
	}
}
