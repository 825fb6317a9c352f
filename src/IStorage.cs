/// <summary>
/// Keeps parameter values by key between runs.
/// </summary>
public interface IStorage
{
    bool HasKey(string key);
    object GetValue(string key);
    void SetValue(string key, object value);
    bool Load();
    void Save();
    void Setup(IParameter parameter);
}
