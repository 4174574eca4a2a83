/*
 * Draws a debug menu with immediate-mode GUI: a label and a centered 200 by 200 window whose
 * Editor button switches the state machine to the editor state.
 */
using UnityEngine;

namespace GameLogic
{
	public class TestMenuState : State
	{
		public TestMenuState(StateMachineData stateMachineData, IStateMachine stateMachine)
			: base(stateMachineData, stateMachine)
		{
		}

		public override void OnUpdate(float elapse)
		{
		}

		public override void OnGui()
		{
			GUILayout.Label("OK");

			// On a 1920 by 1080 screen the window's corner is at 860, 440, which centers it.
			Rect windowRect = new Rect(Screen.width / 2 - 100, Screen.height / 2 - 100, 200, 200);
			GUI.Window(0, windowRect, windowId =>
			{
				if (GUILayout.Button("Editor", GUILayout.Width(180), GUILayout.Height(50)))
					((IStateMachineSwitcher)this.StateMachine).SetEditorState();

				if (GUILayout.Button("Game", GUILayout.Width(180), GUILayout.Height(50)))
				{
				}
			}, "Menu");
		}
	}
}
