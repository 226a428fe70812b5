/*
 * Keeps the borrowed and late lists of people and shows them as text entries in the notebook.
 * NotebookTrigger's Enabled and Disabled events build and remove the text objects. Clock.DayChange
 * moves due borrowers to the late list, and NPC adds borrowers through the static instance. The
 * lists are restored from and written to GameData.
 */
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine;

public class NotebookInteractScreen : MonoBehaviour, IDataPersistence
{
    public static NotebookInteractScreen instance;
    public PeopleList allPeople = HoldingData.AllPeople(); //refelctia a toata lista de personaje

    public PeopleList allBurrow = new PeopleList(); //lista cu burrowed

    public PeopleList allLate = new PeopleList(); //lista cu late

    private List<GameObject> texts = new List<GameObject>(); //pentru update text

    public GameObject textPrefab;

    public GameObject burrowed; //referinta la titlu pentru update
    public GameObject late;

    public Vector2 extraFromTitle = new Vector2(0, 20);
    public Vector2 Offset = Vector2.down;

    private void Awake()
    {
        if (instance == null)
        {
            Debug.Log("Bag pula in unity");
            instance = this;
            // Marks the parent to survive scene loads, so the lists last across scene changes.
            DontDestroyOnLoad(gameObject.transform.parent);
            return;
        }
        // A copy from a newly loaded scene removes itself, leaving the first instance in charge.
        Destroy(gameObject);
    }
    private void Start()
    {
        Clock.DayChange += OnDayChange;

        NotebookTrigger.Enabled += ShowNames;
        NotebookTrigger.Disabled += DeleteNames;
    }

    public void LoadData(GameData data)
    {
        // Takes GameData's own list objects, so changes here show in the manager's GameData until
        // the next load.
        allBurrow = data.allBurrow;
        allLate = data.allLate;
    }

    public void SaveData(ref GameData data)
    {
        // allPeople is written from a freshly built roster, not from this object's field.
        data.allPeople = HoldingData.AllPeople();
        data.allBurrow.list = allBurrow.list;
        data.allLate.list = allLate.list;
    }


    private void Update()
    {

    }


    void ShowNames()
    {
        Vector3 RefPos = burrowed.transform.position;
        
        RefPos.x += extraFromTitle.x;
        RefPos.y += extraFromTitle.y;
        
        Debug.Log(allBurrow.list.Count);
        foreach (Human person in allBurrow.list) //afcisaza toti care au burrowed
        {
            int index = allBurrow.list.IndexOf(person);
            // Entries step by Offset from the title plus extraFromTitle; with the defaults and a
            // title at y 100 they sit at y 120, 119, 118.
            Vector3 pos = new Vector3(RefPos.x + Offset.x * index, RefPos.y + Offset.y * index, RefPos.z);
            GameObject obj = Instantiate(textPrefab, pos, Quaternion.identity, gameObject.transform);
            texts.Add(obj);

            obj.GetComponent<TMP_Text>().text = person.String();

        }

        Vector3 LateRef = late.transform.position;
        LateRef.x += extraFromTitle.x;
        LateRef.y += extraFromTitle.y;

        Debug.Log(allLate.list.Count);
        foreach (Human person in allLate.list) //aciasaza toti care n-au referit cartea
        {
            int index = allLate.list.IndexOf(person);
            Vector3 pos = new Vector3(LateRef.x + Offset.x * index, LateRef.y + Offset.y * index, LateRef.z);
            GameObject obj = Instantiate(textPrefab, pos, Quaternion.identity, gameObject.transform);
            texts.Add(obj);

            obj.GetComponent<TMP_Text>().text = person.String();

        }
    }

    void DeleteNames()
    {
        foreach (GameObject text in texts)
        {
            Destroy(text);
        }
        texts.Clear();
    }
    void OnDayChange(int day) //daca cineva ramane prea mult ajunge la late
    {
        for (int i = 0; i < allBurrow.list.Count; i++)
        {
            Human person = allBurrow.list[i];
            if (person.ReturnByDate == day)
            {
                allLate.list.Add(person);
                allBurrow.list.Remove(person);
                // Stepping back rechecks slot i, which now holds the next person. For [A due 3, B
                // due 3, C due 5] on day 3, A and B both move and C stays.
                i--;
            }
        }
    }
}
