/*
 * Holds one shared instance of each set description the game uses, plus fixed lists of bonus
 * kinds. The static readonly fields are created once, when the class is first used, and are then
 * read from anywhere, so every caller sees the same objects. MainSublevelSet is not stored; it is
 * rebuilt from SublevelSet each time it is read.
 */
using System.Collections.Generic;
using System.Linq;
using DataBaseLib;

namespace GameLogic
{
    public static class SetInfoHelper
    {
        /// <summary>
        /// Static initializers run in textual order, so a constructor here that read a field
        /// declared further down would still see null.
        /// </summary>
        public static readonly LevelSet LevelSet = new LevelSet();
        public static readonly LevelColorSlot LevelColorSlot = new LevelColorSlot();
        public static readonly SublevelSet SublevelSet = new SublevelSet();
        public static readonly AchievementSet AchievementSet = new AchievementSet();
        public static readonly ProfileSet ProfileSet = new ProfileSet();
        public static readonly CrystalSet CrystalSet = new CrystalSet();
        public static readonly ItemSet ItemSet = new ItemSet();
        public static readonly DotSet DotSet = new DotSet();
        public static readonly AnswerSet AnswerSet = new AnswerSet();
        public static readonly QuestionSet QuestionSet = new QuestionSet();
        public static readonly DirectionSet DirectionSet = new DirectionSet();
        public static readonly MixedAnswerSet MixedAnswerSet = new MixedAnswerSet();
        public static readonly HelpPageSet HelpPageSet = new HelpPageSet();
        public static readonly PaletteSlot PaletteSlot = new PaletteSlot();
        public static readonly StoreSlotSet StoreSlotSet = new StoreSlotSet();
        public static readonly MoreGameSetInfo MoreGameSetInfo = new MoreGameSetInfo();

        // bonuses the player can upgrade in the store
        public static readonly BonusType[] StoreBonusType = { BonusType.Eye, BonusType.Area, BonusType.Fill, BonusType.Blast, BonusType.Life };

        // bonuses that are only picked up on the grid
        public static readonly BonusType[] OnlyBonusType = { BonusType.Eye, BonusType.Area, BonusType.Fill, BonusType.Blast };

        /// <summary>
        /// Keeps the sublevel indexes up to and including GameplayHelper.MainSubevelIndex, in
        /// SublevelSet's own order. The filter runs again each time the result is enumerated.
        /// </summary>
        public static IEnumerable<Index1<SublevelSet>> MainSublevelSet => SublevelSet.Where(i => i <= GameplayHelper.MainSubevelIndex);
    }
}
