/*
 * Supplies the fixed roster of four people that the notebook and NPCs use.
 */
using System;
using UnityEngine;

[Serializable]
public class HoldingData : MonoBehaviour
{
    public static PeopleList data;

    public static PeopleList AllPeople()
    {
        // Each call builds a new list of new Human objects and overwrites the static data field.
        data = new PeopleList();
        data.list.Add(new Human("Gigi Becali", 1, "Imblanzitorul de lei", 1));
        data.list.Add(new Human("Ion Ionel", 2, "Berserk Manga Vol 2", 2));
        data.list.Add(new Human("Jotaro Kujo", 3, "How to kill grannies with a bazooka", 2));
        data.list.Add(new Human("Edward Elric", 4, "How to transmute your granny from a bazooka shell", 1));

        return data;
    }
}
