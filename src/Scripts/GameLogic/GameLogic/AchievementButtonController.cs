/*
 * Builds one AchievementGameObject for each entry of SetInfoHelper.AchievementSet and stores them
 * in an Array1 keyed by achievement index. SetListener and OnUpdate are forwarded to every entry.
 * RefreshAchievementTooltipText reads that achievement's table from the database, composes a
 * two-line tooltip and pushes it to the matching entry.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class AchievementButtonController
	{
		readonly DataBase DataBase;
		readonly Array1<AchievementSet, AchievementGameObject> AchievementGameObject;

		public AchievementButtonController(Camera camera, DataBase dataBase, IStateMachineShowTooltipPanel stateMachine)
		{
			DataBase = dataBase;
			AchievementGameObject = new Array1<AchievementSet, AchievementGameObject>(SetInfoHelper.AchievementSet);
			foreach (var item in AchievementGameObject.TraverseIndex())
			{
				AchievementGameObject[item] = new AchievementGameObject(camera, item, dataBase, stateMachine);
			}
		}

		public void SetListener(AchievementGameObject.IListener listener)
		{
			foreach (AchievementGameObject achievementGameObject in AchievementGameObject)
			{
				achievementGameObject.SetListener(listener);
			}
		}

		public void OnUpdate(float elapse)
		{
			foreach (var achievementGameObject in AchievementGameObject)
			{
				achievementGameObject.OnUpdate(elapse);
			}
		}

		public void RefreshAchievementTooltipText(Index1<AchievementSet> achievementIndex, bool buyed)
		{
			var achievementTable = DataBaseHelper.GetAchievement(DataBase, achievementIndex);
			var text = string.Format("{0}\n{1}", achievementTable.GetCaption(), achievementTable.GetCondition());
			// When buyed is true, the result line replaces the condition line, so the first Format
			// is overwritten; the caption always stays on the first line.
			if (buyed)
			{
				text = string.Format("{0}\n{1}", achievementTable.GetCaption(), achievementTable.GetResult());
			}
			AchievementGameObject[achievementIndex].SetTooltipText(text);
		}
	}
}
