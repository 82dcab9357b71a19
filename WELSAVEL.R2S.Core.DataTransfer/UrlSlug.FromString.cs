namespace WELSAVEL.R2S.Core.DataTransfer;

using WELSAVEL.R2S.Core.DataTransfer.Localisation;

using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

public partial class UrlSlug
{
    /// <summary>
    /// Private, so every slug goes through FromString.
    /// </summary>
    private UrlSlug(string urlSlug)
    {
        this.urlSlug = urlSlug;
        this.Value = urlSlug;
    }

    /// <summary>
    /// Makes the slug of a text, as used in URLs: lower case letters and digits, with single hyphens between words.
    /// A slug is returned unchanged.
    /// </summary>
    /// <param name="text">The text, e.g. a project title or a slug taken from a URL.</param>
    /// <returns>The slug.</returns>
    /// <exception cref="ArgumentException">The text has no letters or digits.</exception>
    public static UrlSlug FromString(string text)
    {
        // FormD splits an accented letter into its base letter and combining marks, and dropping
        // the marks keeps the base, so "Café" gives "Cafe". Null is treated as empty text.
        var letters = (text ?? string.Empty).Normalize(NormalizationForm.FormD)
            .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
        // Each run of other characters becomes one hyphen and end hyphens are trimmed, so "My
        // Project (v2)" gives "my-project-v2". Feeding that result back in gives the same slug.
        var slug = Regex.Replace(new string(letters.ToArray()).ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');
        if (slug.Length == 0)
        {
            throw new ArgumentException(CoreDataTransferStrings.InvalidURL, nameof(text));
        }

        return new UrlSlug(slug);
    }

    public override string ToString() => Value;
}
