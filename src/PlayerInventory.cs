using UnityEngine;

/// <summary>
/// What the player carries: at most one book.
/// </summary>
public class PlayerInventory : MonoBehaviour
{
    public bool hasBook;
}
