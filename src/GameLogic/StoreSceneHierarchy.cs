/*
 * Builds one ItemRender per item and per achievement from the game object names in the database,
 * starting each one hidden, and forwards frame updates to all of them. StoreFxController looks
 * renders up by index in the two public dictionaries, so every index in the item and achievement
 * sets gets an entry here at construction.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;
using DataBaseLib;

namespace GameLogic
{
	public class StoreSceneHierarchy : SceneHierarchy
	{
		private readonly DataBase DataBase;
		public readonly Dictionary<Index1<ItemSet>, ItemRender> ItemRenderList = new Dictionary<Index1<ItemSet>, ItemRender>();
		public readonly Dictionary<Index1<AchievementSet>, ItemRender> AchievementRenderList = new Dictionary<Index1<AchievementSet>, ItemRender>();

		public StoreSceneHierarchy(DataBase dataBase)
		{
			this.DataBase = dataBase;

			foreach (Index1<ItemSet> itemIndex in SetInfoHelper.ItemSet)
			{
				ItemTable itemTable = DataBaseHelper.GetItem(this.DataBase, itemIndex);
				ItemRender itemRender = new ItemRender(itemTable.GameObjectName);
				// Dictionary.Add throws on a duplicate key, so each set has to yield distinct
				// indices.
				this.ItemRenderList.Add(itemIndex, itemRender);
				
				itemRender.SetVisible(false, false);
			}

			foreach (Index1<AchievementSet> achievementIndex in SetInfoHelper.AchievementSet)
			{
				AchievementTable achievementTable = DataBaseHelper.GetAchievement(this.DataBase, achievementIndex);
				ItemRender itemRender = new ItemRender(achievementTable.GameObjectName);
				this.AchievementRenderList.Add(achievementIndex, itemRender);

				itemRender.SetVisible(false, false);
			}
		}

		public void OnUpdate(float elpase)
		{
			foreach (ItemRender itemRender in this.ItemRenderList.Values)
			{
				itemRender.OnUpdate(elpase);
			}

			foreach (ItemRender itemRender in this.AchievementRenderList.Values)
			{
				itemRender.OnUpdate(elpase);
			}
		}
	}
}
