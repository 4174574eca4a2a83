/*
 * Schedules the effect renders produced by a move result and drives them frame by frame. Execute
 * asks the subclass for a render for each effect process, and Add links that render to the
 * existing renders it must wait for. If a render already in the list can stack with the new one,
 * Add replaces it. OnUpdate then moves each render through its states. Waiting renders start once
 * every predecessor is finished, running ones update, and ones flagged for destruction are
 * destroyed and pruned.
 */
namespace GameLogic
{
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public abstract class FxController
{
public abstract FxProcessRender GetFxProcessRender(FxProcess fxProcess);
public abstract void Execute(FxProcess fxProcess);

private readonly List<FxProcessRender> FxProcessRenderList = new List<FxProcessRender>();

protected FxController()
{
}

public void Execute(MoveResult moveResult)
{
    foreach (var fxProcess in moveResult.TraverseFxProcess())
    {
        Add(GetFxProcessRender(fxProcess));
    }
}

protected void Add(FxProcessRender fxProcessRender)
{
    //check for previous process
    var f = FxProcessRenderList.FirstOrDefault(f2 => f2.StateFxProcess.IsStakable(fxProcessRender.StateFxProcess));
    foreach (var fxProcess in fxProcessRender.StateFxProcess.TraverseFxProcess())
    {
        // Each process reached from the new one that already has a render here becomes a
        // predecessor, so the new render waits for it.
        var prev = FxProcessRenderList.FirstOrDefault(f2 => f2.StateFxProcess == fxProcess);
        if (prev != null)
        {
            fxProcessRender.StartAfterRender.Add(prev);
        }
    }
    if (f != null)
    {
        foreach (var after in f.StartAfterRender)
        {
            fxProcessRender.StartAfterRender.Add(after);
        }
        FxProcessRenderList.Remove(f);
        // Marking it removed makes IsFinished true, so renders still waiting on it are not
        // blocked.
        f.Removed = true;
    }
    FxProcessRenderList.Add(fxProcessRender);
}

public void OnUpdate(float elapse)
{
    foreach (var fxProcessRender in FxProcessRenderList)
    {
        OnUpdate(elapse, fxProcessRender);
    }
    // Destroyed renders are pruned after the loop, because the list cannot change while it is
    // being iterated.
    FxProcessRenderList.RemoveAll(fx => fx.IsDestroyed());
}

private void OnUpdate(float elapse, FxProcessRender fxProcessRender)
{
    switch (fxProcessRender.State)
    {
        case FxProcessRender.StateType.WaitForStart:
            {
                if (fxProcessRender.StartAfterRender.All(process => process.IsFinished()))
                {
                    fxProcessRender.State = FxProcessRender.StateType.InProcess;
                    fxProcessRender.OnStartProcess();
                    // A zero-elapse update right after starting lets the render apply its initial
                    // state in the same frame.
                    fxProcessRender.OnUpdateProcess(0);
                }
            }
            break;

        case FxProcessRender.StateType.InProcess:

            fxProcessRender.OnUpdateProcess(elapse);
            break;

        case FxProcessRender.StateType.NeedDestroy:

            fxProcessRender.State = FxProcessRender.StateType.Destroyed;
            fxProcessRender.OnDestroyProcess();
            break;
    }
}

public void OnCheatGui(bool cheatKeyPressed)
{
    GUILayout.Label("proc: " + FxProcessRenderList.Count);
    if (cheatKeyPressed)
    {
        foreach (var fxProcessRender in FxProcessRenderList)
        {
            GUILayout.Label("   " + fxProcessRender.GetType());
        }
    }
}

public bool InProcess()
{
    // Gives false when the list is empty.
    return FxProcessRenderList.Any(process => !process.IsFinished());
}
}
}
