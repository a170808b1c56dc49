/// <summary>
/// The game's states. In the global namespace it wins over System.Enum where a file says using System.
/// </summary>
public class Enum
{
    public enum Scene { Load, Lobby, Game }

    public enum Game { Gaming, ShowEffect, heartEffect, GameOver }

    public enum Button { NotTouch, Touch }
}
