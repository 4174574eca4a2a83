/*
 * Immutable request in the FinishGame group naming the music to play.
 */
namespace GameLogic
{
    public class PlayMusicFxProcess: FxProcess
    {
        public readonly MusicType MusicType;

        public PlayMusicFxProcess(MusicType musicType) : base(GroupType.FinishGame)
        {
            MusicType = musicType;
        }
    }
}
