/*
 * Slides the build-mode panel and the regular HUD in opposite directions, and keeps the player's
 * interaction and movement mode in step with them. OnEnable caches the foundation meshes and the
 * build effect, then starts a coroutine that waits for the tagged Player to find its
 * InteractionDetector and MoveStyleManager. Show and Hide flip the shared _state, reset the _time
 * clock, switch the joystick type and movement style, and report analytics. Update then moves the
 * four RectTransforms between their show and hide coordinates over _estimatedTime seconds. While
 * building is shown, it also picks an interaction type from whichever manager object is active.
 */
using Anal;
using ConcreteSharedLogic.Modules;
using Core.Character;
using Core.Interactions;
using DarkTonic.MasterAudio;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace SimpleUI
{
	public class BuildingShower : MonoBehaviour
	{
		[SerializeField]
		private ShowHideBuildButton _closeButton;

		[SerializeField]
		private CustomInput.CustomJoyStick _joystick;

		[SerializeField]
		private GameObject _buildButton;

		/// <summary>
		/// Serialized so the inspector sets which state the panels first animate towards.
		/// </summary>
		[SerializeField]
		private BuildingUIState _state;

		[SerializeField]
		private RectTransform _buildTrans;

		[SerializeField]
		private Vector2 _buildShowCoords;

		[SerializeField]
		private Vector2 _buildHideCoords;

		[SerializeField]
		private RectTransform _buttonsTrans;

		[SerializeField]
		private Vector2 _buttonsShowCoords;

		[SerializeField]
		private Vector2 _buttonsHideCoords;

		[SerializeField]
		private RectTransform _bottomButtonsTrans;

		[SerializeField]
		private Vector2 _bottomButtonsShowCoords;

		[SerializeField]
		private Vector2 _bottomButtonsHideCoords;

		[SerializeField]
		private RectTransform _questPanelTransform;

		[SerializeField]
		private Vector2 _questPanelShowCoords;

		[SerializeField]
		private Vector2 _questPanelHideCoords;

		[SerializeField]
		private GameObject _buildingManagerObj;

		[SerializeField]
		private GameObject _upgradingManagerObj;

		[SerializeField]
		private GameObject _furnituringManagerObj;

		[SerializeField]
		private GameObject _destroyingManagerObj;

		/// <summary>
		/// Duration of one slide in seconds. Update divides by it, so it must be greater than zero.
		/// </summary>
		[SerializeField]
		private float _estimatedTime = 1.5f;

		/// <summary>
		/// Seconds since the last Show or Hide. It also serves as the animation progress, as _time
		/// / _estimatedTime.
		/// </summary>
		private float _time;

		private GameObject _player;

		private InteractionDetector _interactionDetector;

		private MoveStyleManager _moveStyleManager;

		/// <summary>
		/// Renderers under the objects tagged "AnchorFound", filled in OnEnable. An entry is null
		/// when its object has no MeshRenderer in its children.
		/// </summary>
		private MeshRenderer[] _preFoundationMeshes;

		public UpgradeUnitUI UpgradeUI;

		public DeleteUnitUI DeleteUI;

		private GameObject _buildingVfx;

		public BuildingUIState GetBuildingUIState()
		{
			return _state;
		}

		private void OnEnable()
		{
			_buildTrans.gameObject.SetActive(true);
			// Every enable searches the scene again, so anchors added while the component is
			// disabled are picked up next time.
			GameObject[] array = GameObject.FindGameObjectsWithTag("AnchorFound");
			_preFoundationMeshes = new MeshRenderer[array.Length];
			for (int i = 0; i < _preFoundationMeshes.Length; i++)
			{
				_preFoundationMeshes[i] = array[i].GetComponentInChildren<MeshRenderer>();
			}
			_buildingVfx = GameObject.FindGameObjectWithTag("BuildingVfx");
			SetPreFoundVisible(state: false);
			StartCoroutine(StartInit());
		}

		private void OnDisable()
		{
			_closeButton.HideBuildUI();
		}

		/// <summary>
		/// Only the build effect follows the state argument. The loop disables each cached renderer
		/// that is not null, whatever the argument is.
		/// </summary>
		private void SetPreFoundVisible(bool state)
		{
			for (int i = 0; i < _preFoundationMeshes.Length; i++)
			{
				if (_preFoundationMeshes[i] != null)
				{
					_preFoundationMeshes[i].enabled = false;
				}
			}
			if (_buildingVfx != null)
			{
				_buildingVfx.SetActive(state);
			}
		}

		/// <summary>
		/// Setting _time to _estimatedTime first makes the panels jump to the end of the current
		/// state's slide, with no animation. The loop retries the Player tag lookup once per frame
		/// until a player exists. Only then does it enable the build button, and only if a Building
		/// is in the scene.
		/// </summary>
		private IEnumerator StartInit()
		{
			_time = _estimatedTime;
			while (_player == null)
			{
				_player = GameObject.FindGameObjectWithTag("Player");
				if (_player != null)
				{
					_interactionDetector = _player.GetComponent<InteractionDetector>();
					_moveStyleManager = _player.GetComponent<MoveStyleManager>();
				}
				yield return null;
			}
			Core.Building.Building building = Object.FindObjectOfType<Core.Building.Building>();
			_buildButton.SetActive(building != null);
		}

		[ContextMenu("Show")]
		public void Show()
		{
			// Restarting the clock from zero makes Update play the full slide towards build mode.
			_time = 0f;
			_state = BuildingUIState.Show;
			SetPreFoundVisible(state: true);
			// Joystick type 1 is used while building and type 0 is used after hiding; those
			// numbers are the only link to CustomJoyStick.
			_joystick.SetNewType(1);
			if (_moveStyleManager != null)
			{
				_moveStyleManager.SetMoveStyle(MoveStyle.Walk);
			}
			AnalManager.OnBuildShow(true, SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(), SceneNames.CurrentScene);
		}

		[ContextMenu("Hide")]
		public void Hide()
		{
			// Reverses Show: it resets the clock, hides the build effect, restores joystick type 0
			// and sets the player back to running.
			_time = 0f;
			_state = BuildingUIState.Hide;
			SetPreFoundVisible(state: false);
			_joystick.SetNewType(0);
			if (_moveStyleManager != null)
			{
				_moveStyleManager.SetStyleToRun();
			}
			AnalManager.OnBuildShow(false, SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(), SceneNames.CurrentScene);
		}

		private void Update()
		{
			// The clock stops one frame after it passes _estimatedTime. Vector2.Lerp clamps t to
			// 1, so that small overshoot causes no movement past the target.
			if (_time <= _estimatedTime)
			{
				_time += Time.deltaTime;
			}
			switch (_state)
			{
			// In the Hide state the HUD pieces slide towards their show coordinates and the build
			// panel towards its hide coordinates. For example, with _estimatedTime 1.5 and _time
			// 0.75, t is 0.5 and each panel is halfway along.
			case BuildingUIState.Hide:
				_buttonsTrans.anchoredPosition = Vector2.Lerp(_buttonsHideCoords, _buttonsShowCoords, _time / _estimatedTime);
				_questPanelTransform.anchoredPosition = Vector2.Lerp(_questPanelHideCoords, _questPanelShowCoords, _time / _estimatedTime);
				_buildTrans.anchoredPosition = Vector2.Lerp(_buildShowCoords, _buildHideCoords, _time / _estimatedTime);
				_bottomButtonsTrans.anchoredPosition = Vector2.Lerp(_bottomButtonsHideCoords, _bottomButtonsShowCoords, _time / _estimatedTime);
				if (_interactionDetector != null)
				{
					_interactionDetector.SetInteractionType(InteractionType.Default);
				}
				break;
			// This is the mirror of the Hide case. The interaction type is then chosen from the
			// first active manager, in the order build, upgrade, furnish, destroy. Upgrade and
			// destroy get their own types, and the other two use Default. If none is active, the
			// type is left as it was.
			case BuildingUIState.Show:
				_buttonsTrans.anchoredPosition = Vector2.Lerp(_buttonsShowCoords, _buttonsHideCoords, _time / _estimatedTime);
				_questPanelTransform.anchoredPosition = Vector2.Lerp(_questPanelShowCoords, _questPanelHideCoords, _time / _estimatedTime);
				_buildTrans.anchoredPosition = Vector2.Lerp(_buildHideCoords, _buildShowCoords, _time / _estimatedTime);
				_bottomButtonsTrans.anchoredPosition = Vector2.Lerp(_bottomButtonsShowCoords, _bottomButtonsHideCoords, _time / _estimatedTime);
				if (_interactionDetector != null)
				{
					if (_buildingManagerObj.activeSelf)
					{
						_interactionDetector.SetInteractionType(InteractionType.Default);
					}
					else if (_upgradingManagerObj.activeSelf)
					{
						_interactionDetector.SetInteractionType(InteractionType.Upgrade);
					}
					else if (_furnituringManagerObj.activeSelf)
					{
						_interactionDetector.SetInteractionType(InteractionType.Default);
					}
					else if (_destroyingManagerObj.activeSelf)
					{
						_interactionDetector.SetInteractionType(InteractionType.Destroy);
					}
				}
				break;
			}
		}

		private void PlayGUISound()
		{
			// Plays the shared "GUI (1)" MasterAudio sound at volume 1 with no delay.
			MasterAudio.PlaySound("GUI (1)", 1f, null, 0f);
		}
	}
}
