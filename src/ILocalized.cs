/// <summary>
/// Template whose text attribute depends on the system language (see UtLocalization).
/// </summary>
public interface ILocalized
{
    string DefaultTag { get; set; }
    string LocalizedTag { get; set; }
}
