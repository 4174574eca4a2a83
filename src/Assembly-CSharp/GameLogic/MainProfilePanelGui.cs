/*
 * Wraps the profile selection window: a caption, create, remove and OK buttons, and one button per
 * ProfileSet slot. The constructor resolves children by name and leaves the window hidden.
 * SetListener routes OK, remove and slot clicks to a ProfilePanelGui.IListener and create to this
 * class's own IListener. SetProfile, SetEnableOk and SetEnableCreateButton are driven by
 * MainMenuController.RefreshProfile, and OnUpdate must be called each frame to advance the button
 * animations.
 */
using UnityEngine;
using Utils;
using DataBaseLib;
using UnityEngine.Events;

namespace GameLogic
{
    public class MainProfilePanelGui: WindowPanelGui
    {
        public MainProfilePanelGui(IStateMachineShowTooltipPanel stateMachine, ILocalizer localizer, GameObject gameObject): base(gameObject)
        {
            Localizer = localizer;
            CaptionFrame = new GameObjectGui(GetChild("CaptionFrame"));
            Caption = new TextGui(CaptionFrame.GetChild("Caption"));
            CreateButton = new AnimButtonGui(GetChild("CreateButton"));
            RemoveButton = new AnimButtonGui(GetChild("RemoveButton"));
            OkButton = new TooltipAnimButtonGui(LocalizedTextType.TooltipOkButton, stateMachine, GetChild("OkButton"));
            // The sprite and color components on the panel's own object supply the create button's
            // two appearances.
            SpriteReferenceMono = GameObject.GetComponent<SpriteReferenceMono>();
            ColorListMono = GameObject.GetComponent<ColorListMono>();

            // Builds one button per ProfileSet index, found as a child named ProfileButton_
            // followed by the index converted to a string.
            ProfileButton = new Array1<ProfileSet, ProfileButtonGui>(SetInfoHelper.ProfileSet);
            foreach (Index1<ProfileSet> index in ProfileButton.TraverseIndex())
            {
                ProfileButton[index] = new ProfileButtonGui(GetChild("ProfileButton_" + index));
            }
            SetVisible(false);
        }

        public interface IListener
        {
            void OnProfileCreateButtonClick();
        }

        /// <summary>
        /// Only the caption and the create and remove labels are localized here.
        /// </summary>
        public void RefreshLocalization()
        {
            Caption.SetText(Localizer.GetLocalizedText(LocalizedTextType.ProfilePanelCaption));
            CreateButton.SetText(Localizer.GetLocalizedText(LocalizedTextType.ProfilePanelCreateButton));
            RemoveButton.SetText(Localizer.GetLocalizedText(LocalizedTextType.ProfilePanelRemoveButton));
        }

        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);
            OkButton.OnUpdate(elapse);
            CreateButton.OnUpdate(elapse);
            RemoveButton.OnUpdate(elapse);

            foreach (ProfileButtonGui profileButton in ProfileButton)
            {
                profileButton.OnUpdate(elapse);
            }
        }

        /// <summary>
        /// The create click goes to listener2, and every other button goes to listener1.
        /// </summary>
        public void SetListener(ProfilePanelGui.IListener listener1, IListener listener2)
        {
            OkButton.SetClickAction(listener1.OnProfileOkButtonClick, SoundType.PressConfirmationButton);
            CreateButton.SetClickAction(listener2.OnProfileCreateButtonClick, SoundType.PressConfirmationButton);
            RemoveButton.SetClickAction(listener1.OnProfileRemoveButtonClick, SoundType.PressConfirmationButton);
            foreach (Index1<ProfileSet> index in ProfileButton.TraverseIndex())
            {
                // Copied on each iteration so that each slot's closure passes its own index.
                Index1<ProfileSet> indexLocal = index;
                ProfileButton[indexLocal].SetClickAction(() =>
                {
                    listener1.OnProfileProfileButtonClick(indexLocal);
                }, SoundType.PressConfirmationButton);
            }
        }

        /// <summary>
        /// An empty slot is passed a null name, and ProfileButtonGui.Set decides how that is
        /// displayed.
        /// </summary>
        public void SetProfile(Index1<ProfileSet> index, string name, bool selected)
        {
            ProfileButtonGui profileButton = ProfileButton[index];
            profileButton.Set(name, selected);
        }

        public void SetEnableOk(bool interactable)
        {
            OkButton.SetInteractable(interactable);
        }

        /// <summary>
        /// The sprite, text color, interactable and available states all follow the single flag, so
        /// the button's appearance and its input state always change together.
        /// </summary>
        public void SetEnableCreateButton(bool interactable)
        {
            if (interactable)
            {
                CreateButton.SetSprite(SpriteReferenceMono.GetSprite("09_008"));
                CreateButton.SetTextColor(ColorListMono.GetColor(1));
            }
            else
            {
                CreateButton.SetSprite(SpriteReferenceMono.GetSprite("09_019"));
                CreateButton.SetTextColor(ColorListMono.GetColor(0));
            }
            CreateButton.SetInteractable(interactable);
            CreateButton.SetAvailable(interactable);
        }

        private readonly ILocalizer Localizer;
        private readonly TextGui Caption;
        private readonly GameObjectGui CaptionFrame;
        private readonly TooltipAnimButtonGui OkButton;
        private readonly AnimButtonGui CreateButton;
        private readonly AnimButtonGui RemoveButton;

        private readonly SpriteReferenceMono SpriteReferenceMono;
        private readonly ColorListMono ColorListMono;

        private readonly Array1<ProfileSet, ProfileButtonGui> ProfileButton;
    }
}
