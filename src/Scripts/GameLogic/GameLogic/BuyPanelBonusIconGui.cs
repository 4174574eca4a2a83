/*
 * Shows one bonus icon and its level frame in the buy panel. SetBonus turns on the single icon
 * child that matches the bonus type and the frame child that matches the level, and hides the
 * rest. Frame1 and Frame3 are optional children looked up with GetChildNullable, so their fields
 * stay null and are skipped when absent, while Frame2 is required.
 */
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
	public class BuyPanelBonusIconGui : GameObjectGui
	{
		readonly GameObjectGui IconEye;
		readonly GameObjectGui IconArea;
		readonly GameObjectGui IconFill;
		readonly GameObjectGui IconBlast;

		readonly GameObjectGui Frame1;
		readonly GameObjectGui Frame2;
		readonly GameObjectGui Frame3;

		public BuyPanelBonusIconGui(GameObject gameObject)
			: base(gameObject)
		{
			IconEye = new GameObjectGui(GetChild("IconEye"));
			IconArea = new GameObjectGui(GetChild("IconArea"));
			IconFill = new GameObjectGui(GetChild("IconFill"));
			IconBlast = new GameObjectGui(GetChild("IconBlast"));

			var go = GetChildNullable("Frame1");
			if (go != null) Frame1 = new GameObjectGui(go);

			Frame2 = new GameObjectGui(GetChild("Frame2"));

			var go3 = GetChildNullable("Frame3");
			if (go3 != null) Frame3 = new GameObjectGui(go3);
		}

		public void SetBonus(BonusType bonusType, BonusLevelType bonusLevelType)
		{
			// Each icon compares against a different bonus type, so at most one is active; any
			// other type leaves all four hidden.
			IconEye.SetActive(bonusType == BonusType.Arrow);
			IconArea.SetActive(bonusType == BonusType.Area);
			IconFill.SetActive(bonusType == BonusType.FillDiagonal);
			IconBlast.SetActive(bonusType == BonusType.Blast);

			if (Frame1 != null) Frame1.SetActive(bonusLevelType == BonusLevelType.Level1);
			Frame2.SetActive(bonusLevelType == BonusLevelType.Level2);
			if (Frame3 != null) Frame3.SetActive(bonusLevelType == BonusLevelType.Level3);
			
		}
	}
}
