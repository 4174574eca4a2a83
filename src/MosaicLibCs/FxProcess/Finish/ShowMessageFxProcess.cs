/*
 * Displays a localized text either as plain text or as a message box, chosen by the process's
 * message type. The render then stays alive for just over one second.
 */
namespace GameLogic {

public class ShowMessageFxProcess : FxProcess {
    public readonly DataBaseLib.LocalizedTextType LocalizedTextType;
    public readonly MessageType Type;

    public ShowMessageFxProcess(MessageType type, DataBaseLib.LocalizedTextType localizedTextType) : base(GroupType.ShowGrid) {
        this.LocalizedTextType = localizedTextType;
        this.Type = type;
    }

    /// <summary>
    /// Selects which controller call OnStartProcess makes: ShowText for Text, ShowMessage for
    /// MessageBox.
    /// </summary>
    public enum MessageType {
        Text,
        MessageBox
    }
}

public class ShowMessageFxProcessRender : ControllerFxProcessRender {
    readonly ShowMessageFxProcess ShowMessageStateFxProcess;

    float Time;

    public ShowMessageFxProcessRender(IMosaicFxController fxController, ShowMessageFxProcess stateFxProcess) : base(fxController, stateFxProcess) {
        this.ShowMessageStateFxProcess = stateFxProcess;
    }

    public override void OnStartProcess() {
        switch (this.ShowMessageStateFxProcess.Type) {
        case ShowMessageFxProcess.MessageType.Text:
            this.MosaicFxController.ShowText(this.ShowMessageStateFxProcess.LocalizedTextType);
            break;
        case ShowMessageFxProcess.MessageType.MessageBox:
            this.MosaicFxController.ShowMessage(this.ShowMessageStateFxProcess.LocalizedTextType);
            break;
        default:
            // Reached only by a MessageType value outside the two named members, for example one
            // produced by a cast.
            throw new Utils.ImpossibleCaseException();
        }
    }

    public override void OnUpdateProcess(float elapse) {
        this.Time += elapse;
        // Destruction follows once the time total passes one second, for example after three 0.4 s
        // frames (1.2 s).
        if (this.Time > 1f) {
            this.SetNeedDestroy();
        }
    }

    public override void OnDestroyProcess() {
    }
}
}
