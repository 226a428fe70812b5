/// <summary>
/// Something the player can use with the Interact input while standing in its trigger.
/// </summary>
public interface Interactable
{
    void Interact();
}
