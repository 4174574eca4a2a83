/*
 * Unity entry component that hands the frame loop and lifecycle events to one StateMachine shared
 * through a static field, so every MainMono instance drives the same machine. Start only acts when
 * StartGame is set: the first time it initializes the machine, and later scene loads only log.
 * Update passes Time.deltaTime to the machine, and OnGUI draws any error text before the machine's
 * own GUI.
 */
using UnityEngine;

namespace GameLogic
{
	public class MainMono : MonoBehaviour
	{
		private bool Interupted;
		private bool ShowGui = true;
		public bool RescaleGui;
		public bool StartGame;

		/// <summary>
		/// Static, so the machine and its data outlive this component and are shared across scenes
		/// and instances.
		/// </summary>
		public static StateMachine _stateMachine;

		private StateMachine StateMachine
		{
			get
			{
				if (_stateMachine == null)
					_stateMachine = new StateMachine();

				return _stateMachine;
			}
		}

		/// <summary>
		/// Reads the static field directly rather than the lazy property, so it needs some instance
		/// to have created the machine first.
		/// </summary>
		public static DataBaseLib.DataBase GetDataBase()
		{
			return _stateMachine.StateMachineData.DataBase;
		}

		private void Start()
		{
			if (StartGame == false)
				return;

			if (StateMachine.Inited)
				StateMachine.StateMachineData.LogMessager.Log(LogMessageType.StateMachine, "Scene loaded");
			else
				StateMachine.InitState();
		}

		private void Update()
		{
			var elapse = Time.deltaTime;
			try
			{
				if (Interupted == false)
					StateMachine.OnUpdate(elapse);
			}
			catch (System.Exception exception)
			{
				StateMachine.StateMachineData.LogMessager.Error("Exception: ", exception, StateMachine.Phase);
				// Rethrows after logging, so Unity still reports the exception.
				throw;
			}
		}

		private void OnGUI()
		{
			if (Interupted)
				return;

			if (ShowGui == false)
				return;

			if (StateMachine != null && StateMachine.ErrorLog != null)
				GUILayout.Label(StateMachine.ErrorLog);
			
			StateMachine.OnGui();
		}

		private void OnDestroy()
		{
			StateMachine.OnDestroy();
		}

		private void OnApplicationQuit()
		{
			StateMachine.OnApplicationQuit();
			StateMachine.StateMachineData.LogMessager.OnApplicationQuit();
		}

		private void OnApplicationPause(bool pause)
		{

		}
	}
}
