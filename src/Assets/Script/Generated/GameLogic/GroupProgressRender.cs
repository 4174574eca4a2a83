/*
 * Draws a group's count digit beside the grid and fades the digit and a completion mark in and
 * out. Visibility and the mark are animated booleans advanced in OnUpdate. Each frame, OnUpdate
 * slides the object between its hide and show positions, tints the digit and scales alpha by the
 * controller's border alpha. Refresh syncs the mark with the group's Completed flag, and Destroy
 * releases the object only once.
 */
namespace GameLogic
{
using System;
using System.Linq;
using UnityEngine;
using Utils;
public class GroupProgressRender : IRender
{
public readonly MosaicEyeController MosaicEyeController;
public readonly GroupProgress GroupProgress;

private readonly GameObject GridGameObject;
private readonly GameObject GameObject;
private readonly GameObject GroupCompletedMark;
private readonly SpriteRenderer MarkSpriteRenderer;
private readonly SpriteReferenceMono SpriteReferenceMono;
private readonly SpriteRenderer DigitSpriteRenderer;
private readonly Vector3 ShowPosition;
private readonly Vector3 HidePosition;

private const float ColorFactor = 0.6f;

/// <summary>
/// Remembers the last digit color so OnUpdate can skip assignments when nothing changed.
/// </summary>
private VersionColor VersionColor = new VersionColor();

/// <summary>
/// The render's own tint, used unless the controller is in monochrome mode.
/// </summary>
Color Color = new Color(1, 1, 1, 1);

private readonly MoveableBool
    Visible = new MoveableBool(false), 
    MarkVisible = new MoveableBool(false);

public GroupProgressRender(MosaicEyeController mosaicEyeController, GroupProgress groupProgress, GameObject gridGameObject, Color color)
{
    Color = color;
    MosaicEyeController = mosaicEyeController;
    GroupProgress = groupProgress;
    GridGameObject = gridGameObject;

    GameObject = RenderHelper.CreateGameObject("Gameplay/GroupProgressRender");
    GameObject.transform.SetParent(gridGameObject.transform);

    // Both positions are computed once here and reused every frame to animate the slide.
    ShowPosition = GridHelper.GetGroupProgressShowPosition(groupProgress, 1);
    HidePosition = GridHelper.GetGroupProgressHidePosition(groupProgress, 1);

    GameObject.transform.localPosition = ShowPosition;
    GameObject.transform.localScale = RenderHelper.FloatToScale(1);

    SpriteReferenceMono = RenderHelper.GetComponentRelyable<SpriteReferenceMono>(GameObject);

    GroupCompletedMark = RenderHelper.GetChild(GameObject, "GroupCompletedMark");
    MarkSpriteRenderer = GroupCompletedMark.GetComponent<SpriteRenderer>();
    DigitSpriteRenderer = GameObject.GetComponent<SpriteRenderer>();
    DigitSpriteRenderer.sprite = SpriteReferenceMono.GetDigitSpriteName(GroupProgress.Count);
    // The mark starts inactive, and OnUpdate activates it once both fades are above zero.
    GroupCompletedMark.SetActive(false);

    // Both fades use the same speed, so the digit and the mark animate in step.
    Visible.SetSpeed(2);
    MarkVisible.SetSpeed(2);
}

public bool Destroyed { get; private set; }

public void SetVisible(bool visible)
{
    Visible.Set(visible);
}

public void OnUpdate(float elapse)
{
    Visible.OnUpdate(elapse);
    MarkVisible.OnUpdate(elapse);

    // Alpha is the visibility fade times the border alpha; for example, half faded in (0.5) with a
    // border alpha of 0.8 gives 0.4.
    var alpha = Visible.ValueFloat * MosaicEyeController.BorderAlpha;

    // Monochrome mode replaces this group's own color with the controller's current line color.
    var color = MosaicEyeController.Monochrome? MosaicEyeController.LineColorVersion.CurrentValue: Color;

    var rbg = new Color(
        Helper.Interpolate(ColorFactor, 1, color.r),
        Helper.Interpolate(ColorFactor, 1, color.g),
        Helper.Interpolate(ColorFactor, 1, color.b), alpha);
    if (MarkVisible.ValueBool)
    {
        // While the completion mark is on, the digit turns grey, keeping the same alpha.
        rbg = new Color(0.5f, 0.5f, 0.5f, alpha); 
    }

    
    VersionColor.Set(rbg);

    // The renderer's color is reassigned only when the computed color differs from the previous
    // one.
    if (VersionColor.Changed)
    {
        DigitSpriteRenderer.color = rbg;
    }


    // The position follows the fade, moving from HidePosition toward ShowPosition as the group
    // becomes visible.
    GameObject.transform.localPosition = RenderHelper.Interpolate(Visible.ValueFloat, HidePosition, ShowPosition);
    // Mark alpha multiplies both fades and the border alpha, so the mark only shows on a visible,
    // completed group.
    MarkSpriteRenderer.color = RenderHelper.WhiteColor(Visible.ValueFloat * MarkVisible.ValueFloat * MosaicEyeController.BorderAlpha);
    // Objects are deactivated once they have fully faded out.
    GameObject.SetActive(Visible.NoZero());
    GroupCompletedMark.SetActive(Visible.NoZero() && MarkVisible.NoZero());
}

public void Refresh()
{
    if (GroupProgress.Completed)
    {
        MarkVisible.Set(true);
    }
    else
    {
        MarkVisible.Set(false);
    }
}

public void Destroy()
{
    // This guard keeps the game object from being destroyed twice.
    if (!Destroyed)
    {
        RenderHelper.DestroyGameObject(GameObject);
        Destroyed = true;
    }
}

public IFxObject CreateWaveExplosion()
{
    // The explosion is placed at the show position and created with the grid object rather than
    // this render's own object.
    return F3DHelper.CreateExplosion(ExplosionType.PuzleWaveRed, ShowPosition, GridGameObject);
}


}
}
