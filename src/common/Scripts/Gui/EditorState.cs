/*
 * Editor game state. On construction it finds the editor and palette panels, builds one
 * EditorLevelController over them and registers it as listener on both, so panel clicks reach the
 * controller. The second constructor also hands a LevelPair to the controller. After that, the
 * state only forwards OnUpdate and OnGui to the controller each frame.
 */
using DataBaseLib;

namespace GameLogic
{
    public class EditorState : State
    {
        private readonly EditorPanelGui EditorPanelGui;
        private readonly PalettePanelGui PalettePanelGui;
        private readonly EditorLevelController EditorLevelController;
        
        public EditorState(StateMachineData stateMachineData, IStateMachine stateMachine) : base(stateMachineData, stateMachine)
        {
            EditorPanelGui = EditorPanelGui.Find(stateMachineData.ResourceReferenceManager);
            PalettePanelGui = PalettePanelGui.Find(stateMachineData.PaletteData);
            // Panels must exist before the controller that receives them; listeners are attached
            // only once the controller exists.
            EditorLevelController = new EditorLevelController(EditorPanelGui, PalettePanelGui, StateMachineData, StateMachine);
            EditorPanelGui.SetListener(EditorLevelController);
            PalettePanelGui.SetListener(EditorLevelController);
        }
        
        public EditorState(LevelPair levelPair, StateMachineData stateMachineData, IStateMachine stateMachine) : base(stateMachineData, stateMachine)
        {
            EditorPanelGui = EditorPanelGui.Find(stateMachineData.ResourceReferenceManager);
            PalettePanelGui = PalettePanelGui.Find(stateMachineData.PaletteData);
            EditorLevelController = new EditorLevelController(levelPair, EditorPanelGui, PalettePanelGui, StateMachineData, StateMachine);
            EditorPanelGui.SetListener(EditorLevelController);
            PalettePanelGui.SetListener(EditorLevelController);
        }
        
        public override void OnUpdate(float elapse)
        {
            EditorLevelController.OnUpdate(elapse);
        }

        public override void OnGui()
        {
            EditorLevelController.OnGui();
        }
    }
}
