/*
 * Sets the target frame rate to 60 on startup and measures the average FPS over 0.5-second windows
 * of real time, which Time.timeScale does not affect. Each result is written into every linked
 * Text.
 */
using UnityEngine;
using GALMEZA.GameManagement;
using UnityEngine.UI;

namespace GALMEZA.GameManagement
{
	public class FPSManager : SingletonMonoBehaviour<FPSManager> 
	{
		public int m_CurrentFps { get; private set; }

		private const float fpsMeasurePeriod = 0.5f;
		private const string display = "{0} FPS";

		private int m_FpsAccumulator;
		private float m_FpsNextPeriod;

		[SerializeField]
		private Text[] toUpdate;

		public override void Awake()
		{
			base.Awake();
			m_CurrentFps = 1;
			SetTargetFrameRate(60);
		}

		private void Start()
		{
			m_FpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
		}

		public void SetTargetFrameRate(int value)
		{
			Application.targetFrameRate = value;
		}

		private void Update()
		{
			// measure average frames per second
			m_FpsAccumulator++;
			if (Time.realtimeSinceStartup > m_FpsNextPeriod)
			{
				// Frames divided by the window length give the rate: 30 frames in 0.5 s gives 60
				// FPS.
				m_CurrentFps = (int)(m_FpsAccumulator / fpsMeasurePeriod);
				m_FpsAccumulator = 0;
				// Moving the boundary forward by the period, rather than from the current time,
				// keeps the windows on a fixed grid.
				m_FpsNextPeriod += fpsMeasurePeriod;
				if(toUpdate != null)
				{
					foreach(Text text in toUpdate)
					{
						text.text = string.Format(display, m_CurrentFps);
					}
				}
			}
		}
	}
}
