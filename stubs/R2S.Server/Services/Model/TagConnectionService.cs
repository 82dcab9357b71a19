// Stand-in for the R2S backend: links between datatags; a tag sees the links it starts (outgoing) and those that
// end at it (incoming).
using Codify.Common.WebServices;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class TagConnectionService(ModelStore store) : ITagConnectionService
{
    public Task<IList<TagConnectionInfoDto>> GetTagConnectionsForTag(ProjectId projectId, TagId tagId)
    {
        lock (store)
        {
            store.GetTag(projectId, tagId);
            IList<TagConnectionInfoDto> connections = store.TagConnections
                .Where(connection => connection.ProjectId == projectId && (connection.FromTagId == tagId || connection.ToTagId == tagId))
                .Select(connection => connection.FromTagId == tagId
                    ? Describe(connection, connection.ToTagId, TagConnectionDirection.Outgoing)
                    : Describe(connection, connection.FromTagId, TagConnectionDirection.Incoming))
                .OrderBy(connection => connection.Name, StringComparer.OrdinalIgnoreCase)
                .ToList();
            return Task.FromResult(connections);
        }
    }

    public Task Create(ProjectId projectId, TagId fromTagId, IEnumerable<TagId> toTagIds)
    {
        lock (store)
        {
            store.GetTag(projectId, fromTagId);
            foreach (TagId toTagId in toTagIds.Distinct())
            {
                store.GetTag(projectId, toTagId);
                if (toTagId == fromTagId)
                    throw new FaultException("A tag cannot be linked to itself.");
                if (store.TagConnections.Any(connection => connection.FromTagId == fromTagId && connection.ToTagId == toTagId))
                    continue;
                store.TagConnections.Add(new TagConnectionRecord
                {
                    TagConnectionId = new TagConnectionId(store.NewId()),
                    ProjectId = projectId,
                    FromTagId = fromTagId,
                    ToTagId = toTagId,
                });
            }
        }
        return Task.CompletedTask;
    }

    public Task Delete(TagConnectionId tagConnectionId)
    {
        lock (store)
        {
            TagConnectionRecord connection = store.TagConnections.SingleOrDefault(c => c.TagConnectionId == tagConnectionId)
                ?? ModelStore.NotFound<TagConnectionRecord>("tag link");
            store.TagConnections.Remove(connection);
        }
        return Task.CompletedTask;
    }

    private TagConnectionInfoDto Describe(TagConnectionRecord connection, TagId otherTagId, TagConnectionDirection direction)
    {
        TagDto tag = store.FindTag(otherTagId).Tag;
        TagDatasetDto dataset = store.TagDatasets.SingleOrDefault(d => d.TagDatasetId == tag.TagDatasetId)?.Dataset;
        return new TagConnectionInfoDto
        {
            TagConnectionId = connection.TagConnectionId,
            Name = tag.Name,
            Description = tag.Description,
            TagResourceId = tag.ResourceId ?? Guid.Empty,
            TagDatasetId = tag.TagDatasetId ?? default,
            TagDatasetName = dataset?.Name,
            DatasetType = dataset?.DatasetType ?? default,
            Direction = direction,
            TagId = otherTagId,
            BadgeText = tag.BadgeText,
            BadgeColour = tag.BadgeColour,
            Position = ModelStore.Copy(tag.Position),
            ChildCount = store.Tags.Count(child => child.Tag.ParentTag?.TagId == otherTagId),
        };
    }
}
