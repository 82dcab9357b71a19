using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Holds the mappers a source uses, by name, for callers that need the same mapping.
/// </summary>
public class HybridMapperAdapter
{
    private readonly Dictionary<string, object> mappers = new Dictionary<string, object>();

    public object this[string name]
    {
        get => mappers.TryGetValue(name, out object mapper) ? mapper : null;
        set => mappers[name] = value;
    }
}
