/*
 * Checks the validation rules on data transfer objects through ValidationUtility, comparing the
 * property names of the reported errors in order. Also checks the per-property errors that the
 * objects report about themselves.
 */
namespace R2S.Tests;

using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

public class ValidationTests
{
    [Fact]
    public void TagDto_needs_a_dataset_and_a_short_non_blank_name()
    {
        var tag = new TagDto { Name = "  " };
        // A blank name counts as missing, and both errors come in the order listed.
        Assert.Equal(["TagDatasetId", "Name"], Errors(tag));

        // 251 characters is too long for Name. With the dataset now set, only the Name error
        // remains.
        tag.Name = new string('x', 251);
        tag.TagDatasetId = new TagDatasetId(1);
        Assert.Equal(["Name"], Errors(tag));

        tag.Name = "Pump 1";
        Assert.Empty(Errors(tag));
    }

    [Fact]
    public void MustBeSelected_fails_on_unset_enums_and_values_but_not_on_chosen_ones()
    {
        var project = new ProjectEditBasicInfoDto { Title = "Plant", UrlSlug = UrlSlug.FromString(new string('a', 101)) };
        // A 101-character slug is too long, and the three unset values also fail.
        Assert.Equal(["UrlSlug", "ArchiveVolumeSize", "DefaultDisplayMeasurementUnit", "DefaultHotspotRange"], Errors(project));

        project.UrlSlug = UrlSlug.FromString("plant");
        // Zero counts as a chosen value for ArchiveVolumeSize.
        project.ArchiveVolumeSize = 0;
        project.DefaultDisplayMeasurementUnit = DisplayMeasurementUnit.Meters;
        project.DefaultHotspotRange = 5;
        Assert.Empty(Errors(project));
        Assert.Contains(ValidationUtility.GetErrors(new MeasurementDto()), e => e.PropertyName == "MeasurementType");
    }

    [Fact]
    public void Data_transfer_objects_report_their_errors_per_property()
    {
        var schema = new TagDatasetMetadataSchemaDto { Name = "Colour" };
        Assert.True(schema.HasErrors);
        Assert.Single(schema.GetErrors("MetadataType"));
        Assert.Empty(schema.GetErrors("Name"));

        schema.MetadataType = nameof(MetadataType.String);
        Assert.False(schema.HasErrors);
    }

    /// <summary>
    /// Flattens nested errors and turns a null property name into the empty string.
    /// </summary>
    private static string[] Errors(object model)
        => ValidationUtility.GetErrors(model).FlattenValidationErrors().Select(e => e.PropertyName ?? string.Empty).ToArray();
}
