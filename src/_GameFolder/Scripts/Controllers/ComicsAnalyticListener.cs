/*
 * Turns comics view events into analytics events. The constructor subscribes, and Dispose must be
 * called to unsubscribe. Each event is tracked under the category "comics" with value 1. Its
 * action is a prefix with a trailing space plus a slide id, such as "skip 2" or "prev 4".
 */
using System;
using GameUI.Comics;

namespace Comics.Analytic
{
  public class ComicsAnalyticListener : Analytics.AbstractListener, IDisposable
  {
    private const string CATEGORY = "comics";
    private const string ACTION_ENTRY = "entry ";
    private const string ACTION_SKIP = "skip ";
    private const string ACTION_NEXT = "next ";
    private const string ACTION_PREVIOUS = "prev ";

    private ComicsUIView _observableView;

    public ComicsAnalyticListener(ComicsUIView observableView)
    {
      _observableView = observableView;
      _observableView.OnSkip += OnSkipHandler;
      _observableView.OnSkipSlide += OnSkipSlideHandler;
      _observableView.OnSlideChanged += OnSlideChangedHandler;
    }

    public void Dispose()
    {
      _observableView.OnSkip -= OnSkipHandler;
      _observableView.OnSkipSlide -= OnSkipSlideHandler;
      _observableView.OnSlideChanged -= OnSlideChangedHandler;
    }

    private void OnSkipHandler()
    {
      // A skip records the slide showing at that moment.
      TrackEvent(CATEGORY, ACTION_SKIP + _observableView.CurrentSlideID, string.Empty, 1);
    }

    private void OnSkipSlideHandler(ComicsUIView.NavigationType navigation, int slideID)
    {
      // Any navigation other than Previous is tracked as "next".
      string action = ACTION_NEXT;

      if (navigation == ComicsUIView.NavigationType.Previous)
      {
        action = ACTION_PREVIOUS;
      }

      TrackEvent(CATEGORY, action + slideID, string.Empty, 1);
    }

    private void OnSlideChangedHandler(int slideID)
    {
      TrackEvent(CATEGORY, ACTION_ENTRY + slideID, string.Empty, 1);
    }
  }
}
