/// <summary>
/// A path step encoded as x + 200 * y, as Character writes it.
/// </summary>
public enum PathDirection
{
    RIGHT = 1,
    LEFT = -1,
    UP = 200,
    DOWN = -200,
    RIGHT_UP = 201,
    LEFT_UP = 199,
    RIGHT_DOWN = -199,
    LEFT_DOWN = -201
}
