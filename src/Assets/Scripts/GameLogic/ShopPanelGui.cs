/*
 * Builds and drives the store's shop panel: a fixed row of store slots that show either
 * purchasable items or bonus upgrades, plus an animated money counter. ShowItem and ShowBonus fill
 * the slots from the current profile, and SetListener wires slot clicks so each click reports an
 * item purchase or a bonus upgrade to the listener. After a purchase the owner calls RemoveItem,
 * RemoveBonus or the indexed ShowBonus to animate the money down and update the slots. OnUpdate
 * must run every frame so the money text and slot animations advance.
 */
using System.Collections.Generic;
using System.Linq;
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class ShopPanelGui : WindowPanelGui
    {
        /// <summary>
        /// Receives the panel's user actions; the panel itself changes no profile data.
        /// </summary>
        public interface IListener
        {
            void OnShopCloseButtonClick();
            void OnShopBuyItemClick(Index1<ItemSet> itemIndex);
            void OnShopBuyBonusClick(Index1<StoreSlotSet> storeSlotIndex, BonusType bonusType);
        }

        private readonly IStateMachine StateMachine;

        private readonly GameObjectGui SlotContainer;
        private readonly GameObjectGui MoneyPanel;
        private readonly TextGui MoneyCount;
        private readonly SpriteReferenceMono SpriteReferenceMono;
        private readonly ColorListMono ColorListMono;
        private readonly ProfileManager ProfileManager;
        private readonly DataBase DataBase;
        private readonly TooltipAnimButtonGui CloseButton;
        private readonly AssetBundleManager AssetBundleManager;

        /// <summary>
        /// One slot widget per StoreSlotSet index, filled in the constructor from children named
        /// "StoreSlot" followed by the index.
        /// </summary>
        private readonly Array1<StoreSlotSet, StoreSlotGui> StoreSlotGui = new Array1<StoreSlotSet, StoreSlotGui>(SetInfoHelper.StoreSlotSet);
        /// <summary>
        /// Displayed money value; OnUpdate writes it, truncated to an int, into MoneyCount, so
        /// 150.7 shows as 150.
        /// </summary>
        private readonly Utils.MoveableFloat MoneyMoveable = new Utils.MoveableFloat(0.0f);

        /// <summary>
        /// Stays null until SetListener runs; slot clicks dereference it.
        /// </summary>
        private IListener Listener;

        private ShopPanelGui(IStateMachine stateMachine, ProfileManager profileManager,
            DataBase dataBase, AssetBundleManager assetBundleManager, GameObject gameObject) : base(gameObject)
        {
            AssetBundleManager = assetBundleManager;
            StateMachine = stateMachine;
            ProfileManager = profileManager;
            DataBase = dataBase;
            CloseButton = new TooltipAnimButtonGui(LocalizedTextType.CloseButton, stateMachine, GetChild("CloseButton"));

            SlotContainer = new GameObjectGui(GetChild("SlotContainer"));
            MoneyPanel = new GameObjectGui(GetChild("MoneyPanel"));
            MoneyCount = new TextGui(MoneyPanel.GetChild("MoneyCount"));
            SpriteReferenceMono = RenderHelper.GetComponentRelyable<SpriteReferenceMono>(gameObject);
            ColorListMono = RenderHelper.GetComponentRelyable<ColorListMono>(gameObject);

            foreach (var index in StoreSlotGui.TraverseIndex())
            {
                // Colors 0 and 1 of the panel's ColorListMono are passed to every slot.
                StoreSlotGui[index] = new StoreSlotGui(LocalizedTextType.PreStoreTooltip, stateMachine,
                    ColorListMono.GetColor(0), ColorListMono.GetColor(1), SlotContainer.GetChild("StoreSlot" + index));
            }
        }

        /// <summary>
        /// Advancing MoneyMoveable before reading Current makes the text show this frame's value.
        /// </summary>
        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);
            MoneyMoveable.OnUpdate(elapse);
            foreach (var slot in StoreSlotGui)
                slot.OnUpdate(elapse);
            MoneyCount.SetText(DataBase.GetLocalizedNumber((int)MoneyMoveable.Current));
            CloseButton.OnUpdate(elapse);
        }

        public static ShopPanelGui Find(IStateMachine stateMachine, ProfileManager profileManager,
            DataBase dataBase, AssetBundleManager assetBundleManager)
        {
            GameObject gameObject = RenderHelper.Find("ShopPanelGui");
            return new ShopPanelGui(stateMachine, profileManager, dataBase, assetBundleManager, gameObject);
        }

        /// <summary>
        /// Must run before any slot is clicked, because OnSlotClick calls the stored listener.
        /// Enabled slots route to OnSlotClick, and disabled ones show the no-money message.
        /// </summary>
        public void SetListener(IListener listener)
        {
            Listener = listener;
            CloseButton.SetClickAction(listener.OnShopCloseButtonClick, SoundType.ClickBack);
            foreach (var obj in StoreSlotGui.TraverseWithIndex())
            {
                // Copying the index into a local gives each lambda its own slot index instead of a
                // shared loop variable.
                var index = obj.Index;
                obj.Object.SetClickAction(() => OnSlotClick(index), OnDisabledSlotClick, SoundType.BuyOrSelectItem, SoundType.StoreItemDisabled);
            }
        }

        private void OnDisabledSlotClick()
        {
            StateMachine.ShowMessagePanel(DataBase.GetLocalizedText(LocalizedTextType.NoMoneyInShop), MessagePanelGui.PanelSize.Small);
        }

        /// <summary>
        /// An item slot reports the item's index, and a bonus slot reports the slot index with the
        /// bonus type so the caller can refill that slot. A slot with neither table throws.
        /// </summary>
        private void OnSlotClick(Index1<StoreSlotSet> slotIndex)
        {
            if (StoreSlotGui[slotIndex].ItemTable != null)
            {
                Listener.OnShopBuyItemClick(StoreSlotGui[slotIndex].ItemTable.GetItemIndex());
            }
            else if (StoreSlotGui[slotIndex].BonusTable != null)
            {
                Listener.OnShopBuyBonusClick(slotIndex, StoreSlotGui[slotIndex].BonusTable.Type);
            }
            else
                throw new System.Exception();
        }

        /// <summary>
        /// Snaps the money display to the profile's money with Set, then fills the slots in order
        /// from TraverseAvailableItem. The endless trailing nulls give every slot a value, so slots
        /// beyond the available items are cleared.
        /// </summary>
        public void ShowItem()
        {
            SetVisible(true);
            MoneyMoveable.Set(ProfileManager.CurrentProfile.Money);
            foreach (var obj in Utils.Helper.Zip(StoreSlotGui, TraverseAvailableItem()))
            {
                var slot = obj.First;
                var item = obj.Second;
                if (item != null)
                {
                    ShowItem(slot, item);
                }
                else
                {
                    slot.SetEmpty();
                }
                slot.SetTooltipText(LocalizedTextType.PreStoreTooltip);
            }
            // Enabled state is recomputed after all slots are filled so it matches the money just
            // loaded.
            RefreshSlotCanBuy();
        }

        /// <summary>
        /// Same flow as ShowItem but with bonus upgrades. It passes skipProcess true, so a freshly
        /// opened panel shows bonuses in their final state.
        /// </summary>
        public void ShowBonus()
        {
            SetVisible(true);
            MoneyMoveable.Set(ProfileManager.CurrentProfile.Money);
            foreach (var obj in Utils.Helper.Zip(StoreSlotGui, TraverseAvailableBonus()))
            {
                var slot = obj.First;
                var bonusTable = obj.Second;
                if (bonusTable != null)
                {
                    ShowBonus(slot, bonusTable, true);
                }
                else
                {
                    slot.SetEmpty();
                }
                slot.SetTooltipText(LocalizedTextType.BonusUpgradeTooltip);
            }
            RefreshSlotCanBuy();
        }

        /// <summary>
        /// Each slot compares its own price with the profile's current money.
        /// </summary>
        private void RefreshSlotCanBuy()
        {
            foreach (var slot in StoreSlotGui)
                slot.RefreshCanBuy(ProfileManager.CurrentProfile.Money);
        }

        public void ShowItem(StoreSlotGui storeSlotGui, ItemTable itemTable)
        {
            var sprite = AssetBundleManager.Load<Sprite>(AssetBundleManager.AssetType.StoreItem, itemTable.Sprite);
            storeSlotGui.SetItem(itemTable, sprite);
        }

        /// <summary>
        /// Refills one slot after a bonus upgrade, with skipProcess false, and then recomputes
        /// which slots can be bought at the new money level.
        /// </summary>
        public void ShowBonus(Index1<StoreSlotSet> storeSlotIndex, BonusType bonusType)
        {
            ShowBonus(StoreSlotGui[storeSlotIndex], DataBase.GetBonus(bonusType), false);
            RefreshSlotCanBuy();
        }

        /// <summary>
        /// The sprite name and price come from ProfileManager for the bonus's current upgrade step,
        /// not from the bonus table.
        /// </summary>
        private void ShowBonus(StoreSlotGui storeSlotGui, BonusTable bonusTable, bool skipProcess)
        {
            var sprite = SpriteReferenceMono.GetSprite(ProfileManager.GetBonusUpgradeSprite(bonusTable.Type));
            int price = ProfileManager.GetBonusUpgradePrice(bonusTable.Type);
            storeSlotGui.SetBonus(bonusTable, price, sprite, skipProcess);
        }

        /// <summary>
        /// Items the profile still needs are gathered once into a list, and each PeekItem call
        /// removes what it returns, so no item appears twice. The first two slots prefer
        /// FindHiddenCount items, and the next three prefer MaxLifeCount, StartAreaBonus and
        /// StartBlastBonus. When a preferred type is missing, the first remaining item fills the
        /// slot. After that the sequence yields null forever.
        /// </summary>
        private IEnumerable<ItemTable> TraverseAvailableItem()
        {
            var itemTableList = SetInfoHelper.ItemSet.Where(ProfileManager.NeedBuyItem)
                .Select(itemIndex => DataBase.GetItem(itemIndex)).ToList();

            yield return PeekItem(itemTableList, ItemType.FindHiddenCount);
            yield return PeekItem(itemTableList, ItemType.FindHiddenCount);
            yield return PeekItem(itemTableList, ItemType.MaxLifeCount);
            yield return PeekItem(itemTableList, ItemType.StartAreaBonus);
            yield return PeekItem(itemTableList, ItemType.StartBlastBonus);
            while (true)
                yield return null;
        }

        /// <summary>
        /// Example: with items [MaxLife, FindHidden] and type FindHiddenCount, FindHidden is
        /// returned and [MaxLife] remains. With type StartAreaBonus, MaxLife is taken as the
        /// fallback. An empty list returns null.
        /// </summary>
        private ItemTable PeekItem(List<ItemTable> list, ItemType itemType)
        {
            var item = list.FirstOrDefault(i => i.Type == itemType);
            if (item != null)
            {
                list.Remove(item);
                return item;
            }
            if (list.Any())
            {
                item = list.First();
                list.RemoveAt(0);
                return item;
            }
            return null;
        }

        /// <summary>
        /// Only bonus types in StoreBonusType that still have an upgrade left are yielded, in that
        /// order, followed by endless nulls for the remaining slots.
        /// </summary>
        private IEnumerable<BonusTable> TraverseAvailableBonus()
        {
            foreach (var bonusType in SetInfoHelper.StoreBonusType)
            {
                if (ProfileManager.NeedUpgradeBonus(bonusType))
                    yield return DataBase.GetBonus(bonusType);
            }
            while (true)
                yield return null;
        }

        public void Hide()
        {
            SetVisible(false);
        }

        /// <summary>
        /// Animates the money over 1.0 second from its displayed value to the profile's money,
        /// which must already be reduced. Then it hides every slot holding the bought item.
        /// </summary>
        public void RemoveItem(Index1<ItemSet> itemIndex)
        {
            MoneyMoveable.MoveToWithConstTime(ProfileManager.CurrentProfile.Money, 1.0f, Utils.Helper.Slow, false);
            foreach (var slot in StoreSlotGui)
            {
                if (slot.ItemTable != null && slot.ItemTable.GetItemIndex() == itemIndex)
                    slot.Hide();
            }
            RefreshSlotCanBuy();
        }

        /// <summary>
        /// Same as RemoveItem, but it matches slots by bonus type.
        /// </summary>
        public void RemoveBonus(BonusType bonusType)
        {
            MoneyMoveable.MoveToWithConstTime(ProfileManager.CurrentProfile.Money, 1.0f, Utils.Helper.Slow, false);
            foreach (var slot in StoreSlotGui)
            {
                if (slot.BonusTable != null && slot.BonusTable.Type == bonusType)
                    slot.Hide();
            }
            RefreshSlotCanBuy();
        }
    }
}
