/*
 * Wraps a text widget and binds its child named StarIcon as an image widget.
 */
namespace GameLogic {
public class ResultRecord : TextGui {
    public readonly ImageGui StarIcon;

    public ResultRecord(UnityEngine.GameObject gameObject) : base(gameObject) {
        this.StarIcon = new ImageGui(GetChild("StarIcon"));
    }
}
}
