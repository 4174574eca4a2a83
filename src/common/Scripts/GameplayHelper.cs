/*
 * Holds the fixed gameplay numbers and small lookup helpers used across the game. These cover
 * sublevel classification, bonus-effect cell patterns, and life and timer values per bonus level
 * or mode. They also cover empty-color checks, level-menu arrow visibility, and state switches
 * that attach a background scene name. GetBonusCellList picks one of the per-bonus pattern
 * generators, and each generator yields offsets around a target cell at (0,0). The four
 * Set...State helpers all derive their background name through GetLevelBackgroundScene from a
 * level index. The Index1 fields at the end are built from the constants and are what
 * GetSublevelType compares against.
 */
using System.Collections.Generic;
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public static class GameplayHelper
    {
        public const int LevelLifeCount = 3;
        public const int LevelBonusCount = 16;
        /// <summary>
        /// Easy and Normal share 300 seconds and only Expert differs, at 600;
        /// GetTotalBonusFillTimeSecond picks among them.
        /// </summary>
        public const int EasyTotalBonusFillTimeSecond = 300; 
        public const int NormalTotalBonusFillTimeSecond = 300;
        public const int ExpertTotalBonusFillTimeSecond = 600;
        public const int StoreSlotCount = 5;
        public const int AchievementCount = 7;
        public const int ItemCount = 24;
        public const int QuestionCount = 3;
        public const int AnswerCount = 3;
        public const int PaletteSlotCount = 20;
        public const int ProfileCount = 5;
        public const int ColorCount = 6;
        public const int CrystalCount = 5;
        public const int DotCount = 5;
        public const int ColumnCount = 20;
        public const int RowCount = 15;  
        public const int LevelCount = 20;
        /// <summary>
        /// BonusSubevel 7 and PuzzleSubevel 8 come right after the six main sublevels, and
        /// SublevelCount 8 equals the last of them; these feed the Index1 fields at the end of the
        /// class.
        /// </summary>
        public const int MainSubevelCount = 6;
        public const int BonusSubevel = 7;
        public const int PuzzleSubevel = 8;
        public const int SublevelCount = 8;
        public const int UnlockLevelStar = 2;
        public const int MaxStar = 3;
        public const int MaxGroupCount = 6;
        public const int DirectionCount = 4;
        /// <summary>
        /// Builds MobileLockedLevelIndex, level index 2.
        /// </summary>
        public const int MobileLockedLevelCount = 2;

        /// <summary>
        /// Any index other than the bonus (7) or puzzle (8) sublevel counts as Main, including
        /// values outside the sublevel range; nothing is validated here.
        /// </summary>
        public static SublevelType GetSublevelType(this Index1<SublevelSet> sublevel)
        {
            if (sublevel == BonusSubevelIndex)
            {
                return SublevelType.Bonus;
            }
            if (sublevel == PuzzleSubevelIndex)
            {
                return SublevelType.Puzzle;
            }
            return SublevelType.Main;
        }

        /// <summary>
        /// Joins the level and sublevel values with a dot, each formatted through its own ToString.
        /// </summary>
        public static string GetSublevelTotalNumber(this LevelNumber levelNumber)
        {
            return string.Format("{0}.{1}", levelNumber.Level, levelNumber.Sublevel);
        }

        /// <summary>
        /// Eye bonus strength maps directly to a cell count: Level1 gives 1, Level2 gives 2 and
        /// Level3 gives 3; any other value throws.
        /// </summary>
        public static int GetEyeCellCount(this BonusLevelType bonusLevelType)
        {
            switch (bonusLevelType)
            {
                case BonusLevelType.Level1:
                    return 1;
                case BonusLevelType.Level2:
                    return 2;
                case BonusLevelType.Level3:
                    return 3;
                default:
                    throw new ImpossibleCaseException();
            }
        }
        
        /// <summary>
        /// Not an extension method, unlike the generators it calls. The generators are lazy
        /// iterators, so an unknown BonusLevelType is not detected here. It surfaces only when the
        /// caller first enumerates the result. An unknown BonusType, by contrast, throws at once.
        /// </summary>
        public static IEnumerable<IndexDelta2<LevelGrid>> GetBonusCellList(BonusType bonusType, BonusLevelType bonusLevelType)
        {
            switch (bonusType)
            {
                case BonusType.Area:
                    return GetAreaCellList(bonusLevelType);
                case BonusType.Blast:
                    return GetBlastCellList(bonusLevelType);
                case BonusType.Fill:
                    return GetFillCellList(bonusLevelType);
                case BonusType.Eye:
                    return GetEyeCellList(bonusLevelType);
                default:
                    throw new ImpossibleCaseException();
            }
        }
        
        /// <summary>
        /// Offsets are relative to the target cell. Level1 is the plus shape of cells within
        /// Manhattan distance 1 (5 cells), and Level2 is the full 3×3 square (9 cells). Level3 is
        /// every cell within Manhattan distance 2 (13 cells: the 3×3 square plus the four cells two
        /// steps away along the axes). All patterns are symmetric, so which component is row and
        /// which is column does not alter the shape.
        /// </summary>
        public static IEnumerable<IndexDelta2<LevelGrid>> GetAreaCellList(this BonusLevelType bonusLevelType)
        {
            switch (bonusLevelType)
            {
                case BonusLevelType.Level1:
                    yield return new IndexDelta2<LevelGrid>(0, 0);
                    yield return new IndexDelta2<LevelGrid>(1, 0);
                    yield return new IndexDelta2<LevelGrid>(-1, 0);
                    yield return new IndexDelta2<LevelGrid>(0, 1);
                    yield return new IndexDelta2<LevelGrid>(0, -1);
                    yield break;
                case BonusLevelType.Level2:
                    yield return new IndexDelta2<LevelGrid>(0, 0);
                    yield return new IndexDelta2<LevelGrid>(1, 0);
                    yield return new IndexDelta2<LevelGrid>(-1, 0);
                    yield return new IndexDelta2<LevelGrid>(0, 1);
                    yield return new IndexDelta2<LevelGrid>(0, -1);
                    yield return new IndexDelta2<LevelGrid>(1, 1);
                    yield return new IndexDelta2<LevelGrid>(1, -1);
                    yield return new IndexDelta2<LevelGrid>(-1, -1);
                    yield return new IndexDelta2<LevelGrid>(-1, 1);
                    yield break;
                case BonusLevelType.Level3:
                    yield return new IndexDelta2<LevelGrid>(0, 0);
                    yield return new IndexDelta2<LevelGrid>(1, 0);
                    yield return new IndexDelta2<LevelGrid>(-1, 0);
                    yield return new IndexDelta2<LevelGrid>(0, 1);
                    yield return new IndexDelta2<LevelGrid>(0, -1);
                    yield return new IndexDelta2<LevelGrid>(1, 1);
                    yield return new IndexDelta2<LevelGrid>(1, -1);
                    yield return new IndexDelta2<LevelGrid>(-1, -1);
                    yield return new IndexDelta2<LevelGrid>(-1, 1);
                    yield return new IndexDelta2<LevelGrid>(2, 0);
                    yield return new IndexDelta2<LevelGrid>(0, 2);
                    yield return new IndexDelta2<LevelGrid>(-2, 0);
                    yield return new IndexDelta2<LevelGrid>(0, -2);
                    yield break;
                default:
                    // Inside an iterator this throw fires on the first MoveNext, not when the
                    // method is called.
                    throw new ImpossibleCaseException();
            }
        }
        
        /// <summary>
        /// Level1 gives 2, Level2 gives 3 and Level3 gives 4; other values throw.
        /// </summary>
        public static int GetFillIterationCount(this BonusLevelType bonusLevelType)
        {
            switch (bonusLevelType)
            {
                case BonusLevelType.Level1:
                    return 2;
                case BonusLevelType.Level2:
                    return 3;
                case BonusLevelType.Level3:
                    return 4;
                default:
                    throw new ImpossibleCaseException();
            }
        }

        /// <summary>
        /// Yields only the target cell whatever the level and never throws, so Fill returns one
        /// offset even for an unknown level.
        /// </summary>
        public static IEnumerable<IndexDelta2<LevelGrid>> GetFillCellList(this BonusLevelType bonusLevelType)
        {
            yield return new IndexDelta2<LevelGrid>(0, 0);
        }

        /// <summary>
        /// Yields nothing for every level, so Eye entries from GetBonusCellList always enumerate
        /// empty.
        /// </summary>
        public static IEnumerable<IndexDelta2<LevelGrid>> GetEyeCellList(this BonusLevelType bonusLevelType)
        {
            yield break;
        }
        
        /// <summary>
        /// Same offsets as GetAreaCellList at every level but kept as a separate list, so editing
        /// one pattern leaves the other unchanged.
        /// </summary>
        public static IEnumerable<IndexDelta2<LevelGrid>> GetBlastCellList(this BonusLevelType bonusLevelType)
        {
            switch (bonusLevelType)
            {
                case BonusLevelType.Level1:
                    yield return new IndexDelta2<LevelGrid>(0, 0);
                    yield return new IndexDelta2<LevelGrid>(1, 0);
                    yield return new IndexDelta2<LevelGrid>(-1, 0);
                    yield return new IndexDelta2<LevelGrid>(0, 1);
                    yield return new IndexDelta2<LevelGrid>(0, -1);
                    yield break;
                case BonusLevelType.Level2:
                    yield return new IndexDelta2<LevelGrid>(0, 0);
                    yield return new IndexDelta2<LevelGrid>(1, 0);
                    yield return new IndexDelta2<LevelGrid>(-1, 0);
                    yield return new IndexDelta2<LevelGrid>(0, 1);
                    yield return new IndexDelta2<LevelGrid>(0, -1);
                    yield return new IndexDelta2<LevelGrid>(1, 1);
                    yield return new IndexDelta2<LevelGrid>(1, -1);
                    yield return new IndexDelta2<LevelGrid>(-1, -1);
                    yield return new IndexDelta2<LevelGrid>(-1, 1);
                    yield break;
                case BonusLevelType.Level3:
                    yield return new IndexDelta2<LevelGrid>(0, 0);
                    yield return new IndexDelta2<LevelGrid>(1, 0);
                    yield return new IndexDelta2<LevelGrid>(-1, 0);
                    yield return new IndexDelta2<LevelGrid>(0, 1);
                    yield return new IndexDelta2<LevelGrid>(0, -1);
                    yield return new IndexDelta2<LevelGrid>(1, 1);
                    yield return new IndexDelta2<LevelGrid>(1, -1);
                    yield return new IndexDelta2<LevelGrid>(-1, -1);
                    yield return new IndexDelta2<LevelGrid>(-1, 1);
                    yield return new IndexDelta2<LevelGrid>(2, 0);
                    yield return new IndexDelta2<LevelGrid>(0, 2);
                    yield return new IndexDelta2<LevelGrid>(-2, 0);
                    yield return new IndexDelta2<LevelGrid>(0, -2);
                    yield break;
                default:
                    throw new ImpossibleCaseException();
            }
        }
        
        /// <summary>
        /// Zero-pads values below 10 to two digits. Level 3 gives "mosaicBackground03", level 12
        /// gives "mosaicBackground12", and index 0 gives "mosaicBackground00".
        /// </summary>
        private static string GetLevelBackgroundScene(Index1<LevelSet> level)
        {
            if (level.Value < 10)
            {
                return "mosaicBackground0" + level.Value;
            }
            else
            {
                return "mosaicBackground" + level.Value;
            }
        }
        
        /// <summary>
        /// Background follows the current profile's selected level.
        /// </summary>
        public static void SetLevelMenuState(IStateMachineSwitcher stateMachineSwitcher, ProfileManager profileManager)
        {
            var level = profileManager.CurrentProfile.CurrentLevelIndex;
            stateMachineSwitcher.SetLevelMenuState(GetLevelBackgroundScene(level));
        }
        
        public static void SetMosaicState(IStateMachineSwitcher stateMachineSwitcher, LevelPair levelPair, bool autoComplete, bool fromEditor)
        {
            // Only the level part of the pair's number picks the background; the sublevel has no
            // effect on it.
            stateMachineSwitcher.SetMosaicState(levelPair, GetLevelBackgroundScene(levelPair.LevelNumber.Level), autoComplete, fromEditor);
        }

        public static void SetMainMenuState(IStateMachineSwitcher stateMachineSwitcher)
        {
            // The main menu uses level index 0 regardless of the profile's current level.
            stateMachineSwitcher.SetMainMenuState(GetLevelBackgroundScene(new Index1<LevelSet>(0)));
        }

        public static void SetPuzzleState(IStateMachineSwitcher stateMachineSwitcher, LevelNumber levelNumber, StartSettings startSettings)
        {
            stateMachineSwitcher.SetPuzzleState(levelNumber, startSettings, GetLevelBackgroundScene(levelNumber.Level));
        }
        
        /// <summary>
        /// -1 is the empty-color sentinel produced by LevelColorSlot.EmptyColor; unpainted grid
        /// cells hold it.
        /// </summary>
        public static bool IsEmptyColor(this Index1<LevelColorSlot> index)
        {
            return index.Value == -1;
        }

        public static bool NotEmptyColor(this Index1<LevelColorSlot> index)
        {
            return index.Value != -1;
        }

        public static bool LevelMenuLeftArrowButtonVisible(ProfileManager profileManager)
        {
            // Hidden on the first level, when the current index is not greater than
            // LevelSet.MinIndex.
            return CompareHelper.Greater(profileManager.CurrentProfile.CurrentLevelIndex, SetInfoHelper.LevelSet.MinIndex);
        }
        
        public static bool LevelMenuRightArrowButtonVisible(ProfileManager profileManager)
        {
            // Hidden on the last level, when the current index is not less than LevelSet.MaxIndex.
            return CompareHelper.Less(profileManager.CurrentProfile.CurrentLevelIndex, SetInfoHelper.LevelSet.MaxIndex);
        }

        /// <summary>
        /// Level1 gives 2 lives, Level2 gives 3 and Level3 gives 4. An unknown value throws a plain
        /// System.Exception, so catch sites filtering on ImpossibleCaseException will not see it.
        /// </summary>
        public static int GetLifeCount(BonusLevelType lifeLevelType)
        {
            switch (lifeLevelType)
            {
                case BonusLevelType.Level1:
                    return 2;
                case BonusLevelType.Level2:
                    return 3;
                case BonusLevelType.Level3:
                    return 4;
                default:
                    throw new System.Exception();
            }
        }
        
        public static int GetTotalBonusFillTimeSecond(GameplayMode gameplayMode)
        {
            switch (gameplayMode)
            {
                case GameplayMode.Easy:
                    return EasyTotalBonusFillTimeSecond;
                case GameplayMode.Normal:
                    return NormalTotalBonusFillTimeSecond;
                case GameplayMode.Expert:
                    return ExpertTotalBonusFillTimeSecond;
                default:
                    throw new ImpossibleCaseException();
            }
        }
        
        /// <summary>
        /// These fields are static but not readonly, and are set from the constants when the class
        /// initializes: 6, 7 and 8 here. GetSublevelType compares against the bonus and puzzle
        /// values, so reassigning them changes how sublevels are classified.
        /// </summary>
        public static Index1<SublevelSet> MainSubevelIndex = new Index1<SublevelSet>(MainSubevelCount);
        public static Index1<SublevelSet> BonusSubevelIndex = new Index1<SublevelSet>(BonusSubevel);
        public static Index1<SublevelSet> PuzzleSubevelIndex = new Index1<SublevelSet>(PuzzleSubevel);
        public static Index1<LevelSet> MobileLockedLevelIndex = new Index1<LevelSet>(MobileLockedLevelCount);
        /// <summary>
        /// Palette slot ColorCount - 1, which is 5.
        /// </summary>
        public static Index1<PaletteSlot> SettingsPaletIndex = new Index1<PaletteSlot>(ColorCount - 1);
    }
}
