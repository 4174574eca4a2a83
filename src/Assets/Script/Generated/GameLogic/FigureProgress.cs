/*
 * Holds the tracked state of one figure: its color slot, the grid cells it covers and its
 * circuits, plus a public completion flag that other code sets.
 */
namespace GameLogic
{
using DataBaseLib;
using NetLoggerLib;
using System.Collections.Generic;
using Utils;
public class FigureProgress
{
public readonly Index1<LevelColorSlot> ColorIndex;
public readonly List<FigureCircuit> FigureCircuitList;
public readonly HashSet<Index2<LevelGrid>> CellCoordList;
/// <summary>
/// Starts false because the constructor never assigns it.
/// </summary>
public bool Completed;
public FigureProgress(
    Index1<LevelColorSlot> colorIndex,
    HashSet<Index2<LevelGrid>> cellCoordList,
    List<FigureCircuit> figureCircuitList)
{
    ColorIndex = colorIndex;
    CellCoordList = cellCoordList;
    FigureCircuitList = figureCircuitList;
}
}
}
