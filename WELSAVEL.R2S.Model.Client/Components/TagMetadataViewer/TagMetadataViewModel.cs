/*
 * Holds metadata for one tag. The caller assigns TagMetadataSource, then LoadMetadataAsync
 * replaces Metadatum with the list the source returns for a tag id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Model.Tags.Metadata;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Client.Components.TagMetadataViewer;

public class TagMetadataViewModel : ViewModelBase
{
	public TagMetadataMapper Mapper { get; private set; } = null!;
	public override bool HasChanges => true;
	public override bool CanSave => true;

	public ITagMetadataSource TagMetadataSource { get; set; } = null!;
	public IList<TagMetadata> Metadatum { get; set; } = null!;

	public async Task LoadMetadataAsync(TagId tagId)
	{
		// Metadatum stays null until the first load completes.
		Metadatum = await TagMetadataSource.GetTagMetadata(tagId);
	}
}
