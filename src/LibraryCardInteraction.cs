/*
 * Lays out the borrowed and late card prefabs as two diagonal piles under this object on wake.
 */
using System.Collections.Generic;
using UnityEngine;

public class LibraryCardInteraction : MonoBehaviour
{
    public GameObject card;
    public List<GameObject> burrowed; //arrays/lists of gameobjects for placement
    public List<GameObject> late;
    void Awake()
    {
        for (int i = 0; i < burrowed.Count; i++) //selects according object 
        {
            GameObject borrowedCard = Instantiate(burrowed[i]);
            // Setting parent keeps the world position, so each card starts where its prefab was
            // placed.
            borrowedCard.transform.parent = gameObject.transform;
            // Card i shifts 0.5 units left and down per index; the third card (i = 2) moves by
            // (-1, -1).
            borrowedCard.transform.position = new Vector3(borrowedCard.transform.position.x - 0.5f * i, borrowedCard.transform.position.y - 0.5f * i, borrowedCard.transform.position.z);
            //extend the pile down
        }
        for (int i = 0; i < late.Count; i++) //selects according object 
        {
            GameObject lateCard = Instantiate(late[i]);
            lateCard.transform.parent = gameObject.transform;
            lateCard.transform.position = new Vector3(lateCard.transform.position.x - 0.5f * i, lateCard.transform.position.y - 0.5f * i, lateCard.transform.position.z);
            //extend the pile down
        }
    }
    void Start()
    {

    }

    void Update()
    {
        
    }
}
