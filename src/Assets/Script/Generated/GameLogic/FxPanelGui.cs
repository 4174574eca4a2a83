/*
 * Wraps the effects panel GUI object. Create builds it from "Gui/FxPanelGui" and parents it to the
 * given canvas, while Find wraps an existing object looked up by the name "FxPanelGui".
 */
namespace GameLogic
{
using UnityEngine;
public class FxPanelGui : GameObjectGui
{
    public FxPanelGui(GameObject gameObject)
        : base(gameObject)
    {

    }

    public static FxPanelGui Create(GameObject canvas)
    {
        var libGameObject = RenderHelper.CreateGameObject("Gui/FxPanelGui");
        var fxPanelGui = new FxPanelGui(libGameObject);
        fxPanelGui.SetParent(canvas);
        return fxPanelGui;
    }

    public static FxPanelGui Find()
    {
        var libGameObject = RenderHelper.Find("FxPanelGui");
        var fxPanelGui = new FxPanelGui(libGameObject);
        return fxPanelGui;
    }
}
}
