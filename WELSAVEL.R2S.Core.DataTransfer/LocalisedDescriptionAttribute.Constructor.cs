namespace WELSAVEL.R2S.Core.DataTransfer;

using System;
using System.Resources;

public partial class LocalisedDescriptionAttribute
{
    /// <summary>
    /// Initialises the attribute with the key of the description in the resources of the given strings class.
    /// </summary>
    /// <param name="resourceKey">The key of the localised description.</param>
    /// <param name="resourceType">The strongly-typed resource class (e.g. CoreDataTransferStrings) holding the key.</param>
    public LocalisedDescriptionAttribute(string resourceKey, Type resourceType)
    {
        this.resourceKey = resourceKey;
        this.resourceManager = new ResourceManager(resourceType);
        // Looked up once, in the current UI culture. A missing key falls back to the key itself.
        // GetDescription caches what it reads, so the culture of the first lookup is the one kept.
        this.Description = this.resourceManager.GetString(this.resourceKey) ?? this.resourceKey;
    }
}
