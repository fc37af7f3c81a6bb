/// <summary>
/// Object persisted by SaveManager under its ID.
/// </summary>
public interface ISaveBase
{
	string GetID();
	System.Type GetGenericType();
	void Load(object parametro);
	object Save();
}
