/*
 * Checks the data-transfer types on their own, with no server: vector arithmetic, permission
 * parsing on login replies, id value types and their JSON and data-contract forms, polymorphic
 * filter descriptors, slug building and localised descriptions. Each test builds its values
 * directly. The RoundTrip helper writes a value with the DataContractSerializer and reads it back.
 * It is internal, so other tests in the assembly can call it.
 */
namespace R2S.Tests;

using System.Runtime.Serialization;
using System.Text.Json;
using System.Xml;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

public class DataTransferTests
{
    [Fact]
    public void Vector3D_distance_normalize_and_operators()
    {
        var a = new Vector3D(1, 2, 2);
        // (1, 2, 2) has length sqrt(1 + 4 + 4) = 3. The third argument compares to 12 decimal
        // places because the distance comes from a square root.
        Assert.Equal(3, Vector3D.Distance(a, Vector3D.Zero), 12);
        // Normalising gives (1/3, 2/3, 2/3), whose length is 1.
        Assert.Equal(1, Vector3D.Distance(Vector3D.Normalize(a), Vector3D.Zero), 12);
        // The zero vector has no direction, so it must normalise to zero instead of being divided
        // by its zero length.
        Assert.Equal(Vector3D.Zero, Vector3D.Normalize(Vector3D.Zero));
        Assert.Equal(new Vector3D(2, 4, 4), a + a);
        Assert.Equal(Vector3D.Zero, a - a);
        Assert.Equal(new Vector3D(-1, -2, -2), -a);
        Assert.Equal(new Vector3D(0.5, 1, 1), a / 2);
        // The * operator and the static Multiply must give the same vector.
        Assert.Equal(Vector3D.Multiply(2, a), a * 2);
        Assert.True(a != Vector3D.One);
    }

    [Fact]
    public void LoginReply_parses_known_permissions_and_skips_unknown_ones()
    {
        // "NoSuchPermission" matches no Permission member, so only the two known names appear in
        // the parsed set.
        var reply = new LoginReply { PermissionsValues = ["ManageTags", "NoSuchPermission", "ManageUsers"] };

        Assert.Equal(new HashSet<Permission> { Permission.ManageTags, Permission.ManageUsers }, reply.Permissions);
        // With no string values set, Permissions is null rather than an empty set.
        Assert.Null(new LoginReply().Permissions);
    }

    [Fact]
    public void Ids_print_compare_and_travel_as_the_bare_int()
    {
        // An int converts to the id implicitly.
        ProjectId project = 42;
        TagId tag = new(7);

        Assert.Equal("42", project.ToString());
        // Interpolation goes through ToString, so the id prints as the bare number with no type
        // name.
        Assert.Equal("projects/42", $"projects/{project}");
        Assert.True(tag < new TagId(8));
        Assert.Equal(7, (int)tag);
        // JSON writes the id as a plain number, not as an object with a nested field.
        Assert.Equal("{\"Id\":42}", JsonSerializer.Serialize(new { Id = project }));
        Assert.Equal(tag, JsonSerializer.Deserialize<TagId>("7"));
        Assert.Equal(tag, RoundTrip(tag));
        // The duplicate 1 collapses and order does not matter, so equality and hashing go by the
        // int value alone.
        Assert.Equal(new HashSet<UserId> { 1, 2 }, new HashSet<UserId> { 2, 1, 1 });
    }

    [Fact]
    public void Filter_descriptors_keep_their_types_through_the_data_contract_serializer()
    {
        // The list holds two different descriptor types under one element type. To read them back
        // as themselves, the serializer has to record each element's concrete type.
        var parameters = new PageSortFilterParameters
        {
            FilterDescriptors =
            [
                new DataFilterDescriptor { Member = "Name", Operator = DataFilterOperator.Contains, Value = "pump" },
                new TagMetadataFilterDescriptor { TagDatasetMetadataSchemaIds = [new TagDatasetMetadataSchemaId(3)], Value = new List<string> { "a" } },
            ],
        };

        var copy = RoundTrip(parameters);

        var filter = Assert.IsType<DataFilterDescriptor>(copy.FilterDescriptors[0]);
        Assert.Equal("pump", filter.Value);
        var metadata = Assert.IsType<TagMetadataFilterDescriptor>(copy.FilterDescriptors[1]);
        // The ids are set as TagDatasetMetadataSchemaIds and read back through
        // TagDatasetMetadataSchemaIntIds, so the int view must survive the round trip.
        Assert.Equal([3], metadata.TagDatasetMetadataSchemaIntIds);
        // The list value has to come back as the same List<string> type it was written as.
        Assert.Equal(["a"], Assert.IsType<List<string>>(metadata.Value));
    }

    [Fact]
    public void UrlSlug_is_made_from_text_and_rejects_text_without_letters()
    {
        // The input is trimmed and lower-cased, é loses its accent, '#' is dropped, and spaces and
        // hyphens become single hyphens. "  Café North-Wing #2 " therefore becomes
        // "cafe-north-wing-2".
        Assert.Equal("cafe-north-wing-2", UrlSlug.FromString("  Café North-Wing #2 ").Value);
        // A text that is already a valid slug passes through unchanged.
        Assert.Equal("cafe-north-wing-2", UrlSlug.FromString("cafe-north-wing-2").ToString());
        Assert.StartsWith("Invalid URL", Assert.Throws<ArgumentException>(() => UrlSlug.FromString("?!")).Message);
    }

    [Fact]
    public void Localised_descriptions_come_from_the_resources()
    {
        Assert.Equal("Manage all Project Groups", Permission.ManageAllProjectGroups.GetDescription());
        Assert.Equal("Single-Sign-On", WELSAVEL.R2S.Core.DataTransfer.Constants.LoginMethod.Sso.GetDescription());
        Assert.Equal("Hdr spherical image", WELSAVEL.R2S.Model.DataTransfer.Localisation.ModelDataTransferStrings.AssetType_HdrSphericalImage);
    }

    internal static T RoundTrip<T>(T value)
    {
        var serializer = new DataContractSerializer(typeof(T));
        using var stream = new MemoryStream();
        serializer.WriteObject(stream, value);
        // Writing leaves the stream at its end, so it must be rewound before reading.
        stream.Position = 0;
        // The reader uses the maximum quotas so that the default reader limits cannot cut off
        // larger object graphs.
        return (T)serializer.ReadObject(XmlDictionaryReader.CreateTextReader(stream, XmlDictionaryReaderQuotas.Max))!;
    }
}
