/// <summary>
/// A width and height in world units. A class, so a holder's get-only property can be changed in
/// place.
/// </summary>
public class Size
{
    public float width;
    public float height;
}
