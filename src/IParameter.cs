using UTXmlParser;

/// <summary>
/// Named value that expressions, bindings and storages read and write; OnChange follows each change.
/// </summary>
public interface IParameter
{
    string Name { get; }
    object Value { get; set; }

    bool IsString { get; }
    bool IsInteger { get; }
    bool IsFloat { get; }
    bool IsBoolean { get; }

    string ValueAsString { get; }
    int ValueAsInteger { get; }
    float ValueAsFloat { get; }
    bool ValueAsBoolean { get; }

    event OnChangeParameterEvent OnChange;
}
