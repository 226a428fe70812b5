/*
 * Closes a popup by destroying its object when a button is clicked.
 */
using UnityEngine;

public class GenericInteractScreen : MonoBehaviour
{
    public void onButtonClick()
    {
        Destroy(gameObject);
    }


}
