using System;
using System.Collections.Generic;

/// <summary>
/// A list of people wrapped in a class, so it can be saved as a field of GameData.
/// </summary>
[Serializable]
public class PeopleList
{
    public List<Human> list = new List<Human>();
}
