/// <summary>
/// Marks a move driven by a directional arrow; the parameterless constructor leaves
/// hasDirectionalArrow false.
/// </summary>
public class DirectionalArrowMove
{
    public string moveDirection;
    public bool hasDirectionalArrow;

    public DirectionalArrowMove()
    { }

    public DirectionalArrowMove(string moveDirection)
    {   
        this.moveDirection = moveDirection;
        this.hasDirectionalArrow = true;
    }
}
