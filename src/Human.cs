using System;

/// <summary>
/// A person who can borrow one book and must bring it back on day ReturnByDate.
/// </summary>
[Serializable]
public class Human
{
    public string name;
    public int id;
    public string book;
    public int ReturnByDate;

    public Human(string name, int id, string book, int returnByDate)
    {
        this.name = name;
        this.id = id;
        this.book = book;
        ReturnByDate = returnByDate;
    }

    public string String()
    {
        return name + " - " + book + " - return by day " + ReturnByDate;
    }
}
