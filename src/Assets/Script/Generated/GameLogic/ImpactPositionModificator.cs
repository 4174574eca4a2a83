/*
 * Pushes a position away from an impact cell. The shift points along the delta and is scaled by
 * Amplitude, by a sine pulse over Time, and by a falloff that reaches zero at distance 5.
 */
namespace GameLogic
{
using UnityEngine;
public class ImpactPositionModificator : PositionModificator
{
public ImpactPositionModificator(float amplitude, Index2<LevelGrid> cellCoord)
    : base(amplitude, cellCoord)
{
}

protected override Vector2 GetShift(Vector2 delta)
{
    var dir = delta.normalized;
    // Form(3*Time) peaks at Time ≈ 0.167 and is zero after 1/3, and at distance 2.5 FormByLen
    // gives 0.5.
    var k = Form(3*Time)*FormByLen(delta.magnitude)*Amplitude;

    return dir * k;
}

private static float FormByLen(float magnitude)
{
    var r = 1 - magnitude/5;
    if (r < 0)
    {
        return 0;
    }
    return r;
}

private static float Form(float x)
{
    if (x < 0)
    {
        return 0;
    }
    if (x > 1 )
    {
        return 0;
    }
    return Mathf.Sin(x * 3.1415927f);
}
}
}
