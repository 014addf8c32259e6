/// <summary>
/// An object whose state SaveLoadManager writes and reads back under its dataTag.
/// </summary>
public interface ISaveable
{
    string dataTag { get; }
    void Load(string data);
    string Save();
}
