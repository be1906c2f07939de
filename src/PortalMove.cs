/// <summary>
/// Describes a move through a portal; only the two-argument constructor sets hasPortal, so the
/// empty one leaves it false.
/// </summary>
public class PortalMove
{
    public Portal targetPortal;
    public string moveDirection;
    public bool hasPortal;

    public PortalMove()
    { }

    public PortalMove(Portal targetPortal, string moveDirection)
    {   
        this.targetPortal = targetPortal;
        this.moveDirection = moveDirection;
        this.hasPortal = true;
    }
}
