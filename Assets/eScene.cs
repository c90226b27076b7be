/// <summary>
/// Build indices of the scenes loaded by index.
/// </summary>
public enum eScene
{
    Level1 = 3
}
