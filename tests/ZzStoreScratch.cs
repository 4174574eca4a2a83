using GameLogic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ZzStoreScratch
    {
        [Fact]
        public void Print()
        {
            using var game = new GameHarness();
            game.RunUntil(() => game.Find("Canvas/ProfilePanelGui/NameRequestPanel/NameInputField")?.GetComponent<UnityEngine.UI.InputField>().text.Length > 0);
            game.Type("Canvas/ProfilePanelGui/NameRequestPanel/NameInputField", "Alice");
            game.Click("Canvas/ProfilePanelGui/NameRequestPanel/NameOkButton");
            game.Frames(10);
            MainMono._stateMachine.StateMachineData.ProfileManager.SetGameplayMode(GameplayMode.Normal);
            game.Click("Canvas/MainPanelGui/PlayButton");
            game.RunUntil(() => game.Find("Canvas/LevelBoxContainerGui/Container/LevelBoxGui(Clone)#7") != null);
            game.Click("Canvas/LevelBoxContainerGui/Container/LevelBoxGui(Clone)#7");
            game.RunUntil(() => game.Find("MosaicCanvasPref/MessagePanelGui(Clone)/MainPanel/OkButton") != null);
            var text = $"Screen {Screen.width}x{Screen.height}\n";
            foreach (var i in new[] { 0, 1, 5, 12 })
            {
                var p = Host.ScreenPointOf("CenterGameObject/GridCenterGameObject/GridGameObject/CellEmptyPref(Clone)#" + i);
                text += i + " " + p.x + " " + p.y + "\n";
            }
            System.IO.File.WriteAllText("/tmp/store-cells.txt", text);
        }
    }
}
