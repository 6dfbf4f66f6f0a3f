/*
 * Folds a build panel up or down by sliding it between two anchored positions over _estimatedTime
 * seconds. Show, Hide and Switch set the target state, restart the clock and turn the toggle
 * button's arrow by plus or minus 90 degrees. Start sets the clock to its end value, so nothing
 * moves until the first Show or Hide. Each button click also plays a GUI sound.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
	public class BuildingSmaller : MonoBehaviour
	{
		[SerializeField]
		private BuildingPanelHeight _state;

		[SerializeField]
		private RectTransform _buttonTrans;

		[SerializeField]
		private RectTransform _panelTrans;

		[SerializeField]
		private Vector2 _panelShowCoords;

		[SerializeField]
		private Vector2 _panelHideCoords;

		[SerializeField]
		private float _estimatedTime = 1.5f;

		private Button _btn;

		private float _time;

		/// <summary>
		/// Any state other than Hide counts as shown, so Switch moves it to Hide.
		/// </summary>
		public void Switch()
		{
			if (_state == BuildingPanelHeight.Hide)
			{
				Show();
			}
			else
			{
				Hide();
			}
		}

		[ContextMenu("Show")]
		public void Show()
		{
			_time = 0f;
			_state = BuildingPanelHeight.Show;
			_buttonTrans.localEulerAngles = Vector3.forward * -90f;
		}

		[ContextMenu("Hide")]
		public void Hide()
		{
			_time = 0f;
			_state = BuildingPanelHeight.Hide;
			_buttonTrans.localEulerAngles = Vector3.forward * 90f;
		}

		private void Start()
		{
			_time = _estimatedTime;
			_btn = _buttonTrans.GetComponent<Button>();
			_btn.onClick.AddListener(PlayGUISound);
		}

		private void Update()
		{
			// Positions are updated only while the slide is running. When the panel is idle,
			// Update does not touch it, so something else can move the panel without being
			// overwritten.
			if (!(_time > _estimatedTime))
			{
				_time += Time.deltaTime;
				switch (_state)
				{
				case BuildingPanelHeight.Show:
					_panelTrans.anchoredPosition = Vector2.Lerp(_panelHideCoords, _panelShowCoords, _time / _estimatedTime);
					break;
				case BuildingPanelHeight.Hide:
					_panelTrans.anchoredPosition = Vector2.Lerp(_panelShowCoords, _panelHideCoords, _time / _estimatedTime);
					break;
				}
			}
		}

		private void PlayGUISound()
		{
			MasterAudio.PlaySound("GUI (1)", 1f, null, 0f);
		}
	}
}
