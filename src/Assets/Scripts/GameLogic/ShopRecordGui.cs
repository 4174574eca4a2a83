/*
 * A single shop row: its caption and buy-button text come from an item table and are set once at
 * construction. It fades out through a visibility flag that OnUpdate turns into canvas-group
 * alpha.
 */
using UnityEngine;
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class ShopRecordGui : GameObjectGui
    {
        private readonly TextGui Caption;
        public readonly ButtonGui BuyButton;
        public readonly ItemTable ItemTable;
        /// <summary>
        /// Starts visible. SetSpeed(2.0f) sets how fast Hide's fade advances per OnUpdate.
        /// </summary>
        private readonly MoveableBool Visible = new MoveableBool(true);

        public ShopRecordGui(ItemTable itemTable, GameObject gameObject) : base(gameObject)
        {
            ItemTable = itemTable;
            Caption = new TextGui(GetChild("Caption"));
            BuyButton = new ButtonGui(GetChild("BuyButton"));
            Caption.SetText(itemTable.GetCaption());
            BuyButton.SetText(itemTable.Price.ToString());
            Visible.SetSpeed(2.0f);
        }

        /// <summary>
        /// Instantiates the "Gui/ShopRecordGui" prefab, then parents and positions it in virtual
        /// coordinates.
        /// </summary>
        public static ShopRecordGui Create(ItemTable itemTable, GameObjectGui parent, Vector2 position)
        {
            var shopRecordGui = new ShopRecordGui(itemTable, 
                RenderHelper.CreateGameObject("Gui/ShopRecordGui"));
            shopRecordGui.SetParent(parent);
            shopRecordGui.SetVirtualPosition(position);
            return shopRecordGui;
        }

        /// <summary>
        /// Has to be called each frame, or a Hide never becomes visible.
        /// </summary>
        public void OnUpdate(float elapse)
        {
            Visible.OnUpdate(elapse);
            SetCanvasGroupAlpha(Visible.ValueFloat);
        }

        public void Hide()
        {
            Visible.Set(false);
        }
    }
}
