/*
 * Plays the new-game tutorial with a separate cutscene player: Run hides the real player and HUD,
 * then MainCoroutine runs each stage in turn. Stages that wait for the player poll
 * _waitForTutorComplete, which any HelperController completion clears and each stage sets back to
 * true. Complete hands the cutscene player's pose to the real player and swaps them back.
 */
using UnityEngine;
using System.Collections;
using CnControls;
using HelperSystem;
using GameItems;

namespace Cutscenes
{
	public class NewGameCutscene : AbstractCutscene {

		private bool _cachedHelperState;

		[SerializeField]
		private Player_Scr _cutscenePlayer;
		[SerializeField]
		private Transform _chestPlayerPos;

		[SerializeField]
		private GameObject _fakeChestWithLoot;

		[SerializeField]
		private float _distanceToChest = 2f;

		private GameObject _gamePlayer;
		[SerializeField]
		private GameObject _fakeCanvas;

		private float _moveTimer;

		/// <summary>
		/// Starts true; while it is true, a waiting stage keeps polling.
		/// </summary>
		private bool _waitForTutorComplete = true;

		IEnumerator _mainIE;

		void Start () {
			Run ();
		}

		public Vector3 GetPlayerPosition()
		{
			return _cutscenePlayer.anim.transform.position;
		}

		void OnEnable()
		{
			HelperController.Instance.OnCompleteAction += OnHelperStageComplete;
		}

		void OnDisable()
		{
			HelperController.Instance.OnCompleteAction -= OnHelperStageComplete;
		}

		/// <summary>
		/// The message type is ignored, so any completed helper stage releases whichever wait is
		/// running.
		/// </summary>
		private void OnHelperStageComplete (HelperMessageType messageType)
		{
			_waitForTutorComplete = false;
		}

		public override void Pause ()
		{
		}
		
		public override void Resume ()
		{
		}

		public override void Run ()
		{
			CheckHelper();
			InterfaceController.Instance.gameCanvas.SetActive(false);
			_waitForTutorComplete = true;
			// The real player is the parent of the PlayerStats object; Complete reactivates this
			// reference, so it must be set before the coroutine starts.
			_gamePlayer = PlayerStats.instance.transform.parent.gameObject;
			_gamePlayer.SetActive(false);
			_mainIE = MainCoroutine();
			StartCoroutine(_mainIE);
		}

		public override void Run (object data)
		{
		}

		public override void Stop (bool callComplete)
		{
		}

		private IEnumerator MainCoroutine()
		{
			DevToDev.Analytics.Tutorial(DevToDev.TutorialState.Start);
			SetFakeCanvasState(true);
			// Yielding a nested IEnumerator runs that stage to its end before the next one starts.
			yield return PlayerComesFromWater();
			yield return MovementTutorial();
			yield return MoveToChest();
			yield return PutHandOnChest();
			yield return OpenTutorial();
			yield return StandUp();

			yield return new WaitForSeconds(3f);
			Complete();
		}

		private IEnumerator CorrectPlayerPos()
		{
			while ((_cutscenePlayer.transform.position - _chestPlayerPos.position).magnitude > 0.1f)
			{
				// Lerping by Time.deltaTime * 10 closes a share of the remaining gap each frame,
				// about a sixth at 60 fps, until within 0.1 units.
				_cutscenePlayer.transform.position = Vector3.Lerp (_cutscenePlayer.transform.position, _chestPlayerPos.position, Time.deltaTime * 10f);
				yield return null;
			}
		}

		private bool IsMovementTutorComplete()
		{
			float direction = CnInputManager.GetAxis("Vertical");
			// Only forward input moves the cutscene player: backward axis values clamp to 0.
			// WaitUntil calls this every frame, so it also drives movement during the wait.
			_cutscenePlayer.Move(Mathf.Clamp(direction, 0f, 1f));
			return !_waitForTutorComplete;
		}

		private bool IsLookTutorComplete()
		{
			return !_waitForTutorComplete;
		}

		private bool IsPickupTutorialComplete()
		{
			return !_waitForTutorComplete; 
		}

		private void SetFakeCanvasState(bool isActive)
		{
			_fakeCanvas.SetActive(isActive);
		}
		//Вылазит игрок из воды
		private IEnumerator PlayerComesFromWater()
		{
			_cutscenePlayer.Move(1f);
			yield return new WaitForSeconds(5f);
			_cutscenePlayer.SetTrigger(Player_Scr.AnimatorStateType.Up);
			yield return new WaitForSeconds(3f);
			_cutscenePlayer.SetCameraPoint(Player_Scr.CameraPointType.FPS);
			_cutscenePlayer.SetTrigger(Player_Scr.AnimatorStateType.Up);
			yield return SlowDownMovement(2f, 0f);
			_cutscenePlayer.SetCameraSpeed(10f);
			InterfaceController.Instance.gameCanvas.SetActive(true);

		}
		//Обучающее движение
		private IEnumerator MovementTutorial()
		{
			HelperController.Instance.EventListener.ReportEvent(HelperEventType.TutorialPhase1);
			DevToDev.Analytics.Tutorial(1);
			yield return new WaitUntil(() => IsMovementTutorComplete());
			// Re-arm the gate so the next stage waits for its own helper completion.
			_waitForTutorComplete = true;
		}
		//Идет к сундуку
		private IEnumerator MoveToChest()
		{
			_cutscenePlayer.SetTrigger(Player_Scr.AnimatorStateType.Down);
			InterfaceController.Instance.gameCanvas.SetActive(false);
			yield return new WaitForSeconds(2f);
			_cutscenePlayer.SetCameraSpeed(4f);
			_cutscenePlayer.SetCameraPoint(Player_Scr.CameraPointType.TwoLegs);
			yield return new WaitForSeconds(1f);
			yield return SlowDownMovement(0.5f, 1f);
			_cutscenePlayer.SetTrigger(Player_Scr.AnimatorStateType.Up);

			// Walks forward each frame until within _distanceToChest, which is 2 by default.
			while (_cutscenePlayer.GetDistanceToChest() > _distanceToChest)
			{
				_cutscenePlayer.Move(1f);
				yield return null;
			}

			yield return SlowDownMovement(0.5f, 0f);
			_cutscenePlayer.SetTrigger (Player_Scr.AnimatorStateType.Up);
			yield return new WaitForSeconds(1f);
			yield return CorrectPlayerPos();
			yield return new WaitForSeconds(0.5f);
			_cutscenePlayer.SetCameraPoint(Player_Scr.CameraPointType.FPS);
			_cutscenePlayer.SetCameraSpeed(5f);
			InterfaceController.Instance.gameCanvas.SetActive(true);
			_cutscenePlayer.SetControls(true);

			HelperController.Instance.EventListener.ReportEvent(HelperEventType.TutorialPhase2);
			DevToDev.Analytics.Tutorial(2);
			_cutscenePlayer.cameraTrans.GetComponent<Camera>().fieldOfView = 90;
			yield return new WaitUntil(() => IsLookTutorComplete());
			_waitForTutorComplete = true;
			// Controls stay on only for the look stage.
			_cutscenePlayer.SetControls(false);
		}

		private IEnumerator PutHandOnChest()
		{
			_cutscenePlayer.SetRHIKState(true);
			yield return new WaitForSeconds(1f);
		}
		
		private IEnumerator OpenTutorial()
		{
			InterfaceController.Instance._playerControls.use.SetActive(true);
			HelperController.Instance.EventListener.ReportEvent(HelperEventType.TutorialPhase3);
			DevToDev.Analytics.Tutorial(3);
			// The handler unsubscribes itself, so only the first use opens the fake chest.
			UserControl.onUse += UserControl_onUse;
			yield return new WaitUntil(() => IsPickupTutorialComplete());
			_waitForTutorComplete = true;
		}

		private IEnumerator StandUp()
		{
			// Started, not awaited: StandUp ends after one frame while the chest opening runs on,
			// and MainCoroutine's three-second wait follows.
			StartCoroutine(_cutscenePlayer.OpenChestFull());
			_cutscenePlayer.SetTrigger(Player_Scr.AnimatorStateType.Up);
			yield return null;
		}

		private void UserControl_onUse ()
		{
			UserControl.onUse -= UserControl_onUse;

			IInteractable inter = _fakeChestWithLoot.GetComponent<IInteractable> ();
			if (inter != null) {
				inter.TutorialUse ();
			}
		
			InterfaceController.Instance._playerControls.use.SetActive (false);
		}


		/// <summary>
		/// Each frame moves the animator's current "Vert" value a Time.deltaTime share toward the
		/// target and passes it to Move, for the given seconds whether or not the target is
		/// reached; for example, Vert 1, target 0 and deltaTime 0.02 give 0.98.
		/// </summary>
		private IEnumerator SlowDownMovement(float time, float targetValue)
		{
			_moveTimer = Time.time;
			while (Time.time - _moveTimer < time) {
				float value = Mathf.Lerp (_cutscenePlayer.anim.GetFloat ("Vert"), targetValue, Time.deltaTime);
				_cutscenePlayer.Move (value);
				yield return null;
			}
		}

		/// <summary>
		/// Copies the cutscene player's position and rotation to the real player and sets its
		/// third-person camera angles, then swaps which player is active and hides the fake canvas
		/// before base.Complete raises OnComplete.
		/// </summary>
		protected override void Complete ()
		{
			Transform playerTransform = PlayerStats.instance.transform;
			playerTransform.position = _cutscenePlayer.transform.position;
			playerTransform.rotation = _cutscenePlayer.transform.rotation;
			PlayerAnimator.Instance.camTP.newRot.x = 53.70644f;
			PlayerAnimator.Instance.camTP.camTrans.eulerAngles =
				new Vector3 (PlayerAnimator.Instance.camTP.camTrans.eulerAngles.x, 125.356f,
					PlayerAnimator.Instance.camTP.camTrans.eulerAngles.z);

			_cutscenePlayer.gameObject.SetActive(false);
			_gamePlayer.SetActive(true);
			SetFakeCanvasState(false);
			HelperController.Instance.EventListener.ReportEvent(HelperEventType.TutorialPhase4);
			DevToDev.Analytics.Tutorial(DevToDev.TutorialState.Finish);
			base.Complete();
		}

		private void CheckHelper()
		{
			HelperController.Instance.CleanTutorial();
		}
	}
}
