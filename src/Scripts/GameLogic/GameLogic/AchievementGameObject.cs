/*
 * Wraps one achievement's collider object for tooltip hover detection. The constructor finds the
 * scene object named by the achievement's ColliderGameObjectName and passes itself to a
 * TooltipMixin as its ITooltipable. GetOver reports hover only when the listener enables hints and
 * a physics raycast from the mouse through the camera hits that exact object.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class AchievementGameObject : ITooltipable
	{
		public interface IListener
		{
			bool IsEnableAchievementHint();
		}

		readonly TooltipMixin TooltipMixin;
		readonly Camera Camera;
		readonly GameObject GameObject;

		IListener Listener;
		string TooltipText = "";

		public AchievementGameObject(Camera camera, Index1<AchievementSet> achievementIndex, DataBase dataBase, IStateMachineShowTooltipPanel stateMachine)
		{
			Camera = camera;
			TooltipMixin = new TooltipMixin("", stateMachine, this);
			GameObject = RenderHelper.Find(DataBaseHelper.GetAchievement(dataBase, achievementIndex).ColliderGameObjectName);
		}

		public void SetListener(IListener listener)
		{
			Listener = listener;
		}

		public void OnUpdate(float elapse)
		{
			TooltipMixin.OnUpdate(elapse);
		}

		public void SetTooltipText(string text)
		{
			TooltipMixin.SetTooltipText(text);
		}

		public bool GetInteractable()
		{
			return true;
		}

		public bool GetOver()
		{
			// SetListener must have been called before this runs, because Listener is only
			// assigned there.
			if (Listener.IsEnableAchievementHint())
			{
				var ray = Camera.ScreenPointToRay(Input.mousePosition);
				var result = default(RaycastHit);
				return Physics.Raycast(ray, out result) && result.collider.gameObject == GameObject;
			}
			return false;
		}
	}
}
