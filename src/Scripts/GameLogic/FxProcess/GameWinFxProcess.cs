/*
 * Immutable request in the FinishGame group. It holds a star count, a starting and an ending money
 * amount, and a show-money flag, all forwarded unchanged to ShowGameWin.
 */
using Utils;

namespace GameLogic
{
    public class GameWinFxProcess : FxProcess
    {
        public readonly int Star;
        public readonly int MoneyStart;
        public readonly int MoneyEnd;
        public readonly bool ShowMoney;

        public GameWinFxProcess(int star, int moneyStart, int moneyEnd, bool showMoney) : base(GroupType.FinishGame)
        {
            Star = star;
            MoneyStart = moneyStart;
            MoneyEnd = moneyEnd;
            ShowMoney = showMoney;
        }
    }
}
