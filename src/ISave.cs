/// <summary>
/// Object persisted by SaveSystem under its ID.
/// </summary>
public interface ISave
{
	string GetID();
	System.Type GetGenericType();
	void Load(object parametro);
	object Save();
}
