/*
 * Base for an effect's on-screen render, tracking its lifecycle from WaitForStart to Destroyed.
 * Subclasses implement the start, update and destroy hooks and call Finish or SetNeedDestroy,
 * while FxController performs the other transitions.
 */
namespace GameLogic
{
using System.Collections.Generic;
using UnityEngine;
public abstract class FxProcessRender
{
public readonly FxProcess StateFxProcess;
public bool Removed;
private bool Finished;
public StateType State;
protected FxProcessRender(
    FxProcess stateFxProcess)
{
    StateFxProcess = stateFxProcess;
    State = StateType.WaitForStart;
}

public readonly List<FxProcessRender> StartAfterRender = new List<FxProcessRender>();

public void OnUpdate(float elapse)
{
}

public abstract void OnStartProcess();
public abstract void OnUpdateProcess(float elapse);
public abstract void OnDestroyProcess();

public bool IsDestroyed()
{
    return State == StateType.Destroyed;
}

protected void Finish()
{
    Finished = true;
}

protected void SetNeedDestroy()
{
    State = StateType.NeedDestroy;
}
/// <summary>
/// This also counts as finished once the render is destroyed or replaced, so renders waiting on it
/// can start.
/// </summary>
public bool IsFinished()
{
    return Finished || State == StateType.Destroyed || Removed;
}

public enum StateType
{
    WaitForStart,
    InProcess,
    NeedDestroy,
    Destroyed
}
}
}
