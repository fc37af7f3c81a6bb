/// <summary>
/// A serializable school record. RemoteSchool fills inep, name, uf and students.
/// </summary>
[System.Serializable]
public class School
{
    public int id;
    public int inep;
    public string name;
    public string city;
    public string uf;
    public int students;
}
