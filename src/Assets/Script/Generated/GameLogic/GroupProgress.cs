/*
 * Holds progress for one numbered group on a grid line: its fixed count, true position, line type
 * and indices, plus a mutable group count, completion flag and position range that other code
 * sets.
 */
namespace GameLogic
{
using DataBaseLib;
using Utils;
using UnityEngine;
public class GroupProgress
{
public readonly int Count;
public readonly int TruePosition;
public readonly LineType LineType;
public readonly int LineIndex;
public readonly int GroupIndex;

public int GroupCount;
public bool Completed;

public int MinPosition;
public int MaxPosition;

public GroupProgress(
    int count,
    int truePosition,
    LineType lineType,
    int lineIndex,
    int groupIndex
    )
{
    Count = count;
    TruePosition = truePosition;
    LineType = lineType;
    LineIndex = lineIndex;
    GroupIndex = groupIndex;
}
}
}
