/*
 * Extension methods that turn the game's typed Index1 indices into lookups on the DataBaseLib
 * tables, plus a balance check over the economy data. Question and answer lookups convert through
 * SetInfoHelper's GetInternalIndex, level lookups pass the raw Value, and item, achievement and
 * sublevel lookups scan the table values for a matching Index. LogBalance sums prices and rewards
 * over every set, logs the totals and throws when they do not balance.
 */
namespace GameLogic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DataBaseLib;
    using UnityEngine;

    public static class DataBaseHelper
    {
        public static string GetAnswer(
            this QuestionTable questionTable,
            Index1<AnswerSet> answerIndex)
        {
            return questionTable.GetAnswer(SetInfoHelper.AnswerSet.GetInternalIndex(answerIndex));
        }

        public static QuestionTable GetQuestion(
            this LevelTable levelTable,
            Index1<QuestionSet> questionIndex)
        {
            // On a bad index, logs the level index, the question count, the typed index and the
            // converted index, then rethrows the same exception so its stack trace is kept.
            try
            {
                return levelTable.GetQuestionTableList().ElementAt(SetInfoHelper.QuestionSet.GetInternalIndex(questionIndex));
            }
            catch (Exception)
            {
                Debug.Log(levelTable.Index);
                Debug.Log(levelTable.GetQuestionTableList().Count());
                Debug.Log(questionIndex);
                Debug.Log(SetInfoHelper.QuestionSet.GetInternalIndex(questionIndex));
                throw;
            }
        }

        public static LevelTable GetLevel(
            this DataBase dataBase,
            Index1<LevelSet> levelIndex)
        {
            return dataBase.GetLevel(levelIndex.Value);
        }

        public static Index1<ItemSet> GetItemIndex(this ItemTable itemTable)
        {
            return new Index1<ItemSet>(itemTable.Index);
        }

        public static Index1<AchievementSet> GetAchievementIndex(this AchievementTable achievementTable)
        {
            return new Index1<AchievementSet>(achievementTable.Index);
        }

        public static ItemTable GetItem(
            this DataBase dataBase,
            Index1<ItemSet> itemIndex)
        {
            // First throws InvalidOperationException when no item has this index; GetAchievement
            // and GetSublevelTable behave the same way.
            return dataBase.ItemTable.Values.First(itemTable => GetItemIndex(itemTable) == itemIndex);
        }

        public static AchievementTable GetAchievement(
            this DataBase dataBase,
            Index1<AchievementSet> achievementIndex)
        {
            return dataBase.AchievementTable.Values.First(itemTable => GetAchievementIndex(itemTable) == achievementIndex);
        }

        public static IEnumerable<LevelNumber> GetLevelNumberList(
            this AchievementTable achievementTable)
        {
            // Each key is split by position: characters 0 and 1 give the level, characters 2 and 3
            // the sublevel, and the rest the sublevel type.
            foreach (string levelInfo in achievementTable.LevelKeyList)
            {
                string level = levelInfo.Take(2).Join();
                // The sublevel digits are stored minus one, so a key starting "0302" gives level 3
                // and sublevel 1; int.Parse throws if either pair is not numeric.
                int sublevel = int.Parse(levelInfo.Skip(2).Take(2).Join()) - 1;
                string sublevelType = levelInfo.Skip(4).Join();
                yield return new LevelNumber(new Index1<LevelSet>(int.Parse(level)), new Index1<SublevelSet>(sublevel));
            }
        }

        public static SublevelTable GetSublevelTable(
            this DataBase dataBase,
            Index1<SublevelSet> sublevelIndex)
        {
            return dataBase.SublevelTable.Values.First(sublevelTable => sublevelTable.Index == sublevelIndex.Value);
        }

        public static int GetLevelMoney(
            this DataBase dataBase,
            LevelNumber levelNumber)
        {
            var levelTable = dataBase.GetLevel(levelNumber.Level);
            var sublevelTable = dataBase.GetSublevelTable(levelNumber.Sublevel);

            // The reward is the sublevel's base money plus one level amount chosen by kind: bonus,
            // puzzle, or main for every other sublevel. Example: base 10 and MoneyBonus 5 give 15
            // for the bonus sublevel.
            if (levelNumber.Sublevel == GameplayHelper.BonusSubevelIndex)
            {
                return sublevelTable.Money + levelTable.MoneyBonus;
            }

            if (levelNumber.Sublevel == GameplayHelper.PuzzleSubevelIndex)
            {
                return sublevelTable.Money + levelTable.MoneyPuzzle;
            }

            return sublevelTable.Money + levelTable.MoneyMain;
        }

        public static void LogBalance(
            this DataBase dataBase)
        {
            // Total spending: every item price plus PriceL2 and PriceL3 of each store bonus type.
            int itemPrice = SetInfoHelper.ItemSet.Sum(itemIndex => dataBase.GetItem(itemIndex).Price);
            int bonusPrice = SetInfoHelper.StoreBonusType.Sum(bonusType => dataBase.GetBonus(bonusType).PriceL2 + dataBase.GetBonus(bonusType).PriceL3);
            int mainLevelBalance = SetInfoHelper.LevelSet.Sum(levelIndex => dataBase.GetLevel(levelIndex).MoneyMain);
            int bonusLevelBalance = SetInfoHelper.LevelSet.Sum(levelIndex => dataBase.GetLevel(levelIndex).MoneyBonus);
            int puzzleLevelBalance = SetInfoHelper.LevelSet.Sum(levelIndex => dataBase.GetLevel(levelIndex).MoneyPuzzle);
            // Sums GetLevelMoney over every level and sublevel pair, so each level adds all the
            // sublevel base amounts plus its main, bonus and puzzle amounts.
            int totalLevelProfit = SetInfoHelper.LevelSet.Sum(levelIndex => SetInfoHelper.SublevelSet.Sum(sublevelIndex => dataBase.GetLevelMoney(new LevelNumber(levelIndex, sublevelIndex))));

            Debug.Log("Item cost: " + itemPrice);
            Debug.Log("Bonus cost: " + bonusPrice);
            Debug.Log("mainLevelBalance: " + mainLevelBalance);
            Debug.Log("bonusLevelBalance: " + bonusLevelBalance);
            Debug.Log("puzzleLevelBalance: " + puzzleLevelBalance);
            Debug.Log("Total cost: " + (itemPrice + bonusPrice));
            Debug.Log("Total LevelProfit: " + totalLevelProfit);

            // The economy must close exactly: total level rewards must equal total spending, and
            // the main, bonus and puzzle columns must each sum to zero, or an exception is thrown.
            if (itemPrice + bonusPrice != totalLevelProfit)
            {
                throw new Exception();
            }

            if (mainLevelBalance != 0)
            {
                throw new Exception();
            }

            if (bonusLevelBalance != 0)
            {
                throw new Exception();
            }

            if (puzzleLevelBalance != 0)
            {
                throw new Exception();
            }
        }
    }
}
