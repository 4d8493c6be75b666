/// <summary>
/// One entry per colour of ColorList, in its order, so a cube's colour index names its entry.
/// </summary>
public enum CubeColors
{
    Red,
    Green,
    Blue,
    Yellow,
    Gray,
    Black,
    Magenta
}
