/*
 * Holds one markup polygon as a data-contract model: its identity, the asset and tag it is linked
 * to, its display settings and its list of corner points. The polygon id is copied into each
 * point's ParentPolygonId by two setters. The id setter pushes the id to the points already held,
 * and the points setter stamps a newly assigned list with the current id. Because of this, the
 * points end up carrying the polygon's id whichever of the two a serializer or caller sets last.
 * Null entries in the point list are skipped.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;
using Codify.Common.Validation;

namespace WELSAVEL.R2S.Model
{
    [DataContract]
    public partial class MarkupPolygon : IAssociatedAsset, IMarkupPolygonChipModel
    {
        private IProjectContext context;

        private MarkupPolygonId? markupPolygonId;

        private Guid resourceId;

        private AssetId? parentAssetId;
        private AssetId? associatedAssetId;

        private string associatedAssetName;

        private TagId? associatedTagId;
        private TagDatasetId? associatedTagDatasetId;
        private string associatedTagName;

        private string name;
        private string description;
        private MarkupType markupType;

        private int? lineColour;
        private int? createdByUserId;

        private int? zIndex;

        private IList<MarkupPolygonPoint> polygonPoints;

        private bool isPublic;
        private bool isLocked;

        /// <summary>
        /// This is separate from the context field above. ProjectId reads through this property, so
        /// ProjectId is null while Context is null.
        /// </summary>
        public IProjectContext Context { get; private set; }

        [DataMember]
        public MarkupPolygonId? MarkupPolygonId
        {
            get => markupPolygonId;
            set
            {
                markupPolygonId = value;
                // Writes the new id, null included, onto every non-null point already in the list.
                PolygonPoints.WhereNotNull().ForEach(p => p.ParentPolygonId = value);
            }
        }

        [DataMember]
        public Guid ResourceId
        {
            get => resourceId;
            set
            {
                resourceId = value;

                PolygonPoints.WhereNotNull().ForEach(p => p.ParentPolygonId = markupPolygonId);
            }
        }

        public ProjectId? ProjectId => Context?.ProjectId;


        #region Associated Assets

        [DataMember]
        public AssetId? ParentAssetId
        {
            get => parentAssetId;
            set => parentAssetId = value;
        }

        [DataMember]
        public AssetId? AssociatedAssetId
        {
            get => associatedAssetId;
            set => associatedAssetId = value;
        }

        /// <summary>
        /// This is a plain auto-property. Neither this setter nor the AssociatedAssetId setter
        /// updates the other, so the two can disagree unless the caller keeps them aligned. The
        /// same holds for AssociatedTagIntId and AssociatedTagId.
        /// </summary>
        [DataMember]
        public int? AssociatedAssetIntId { get; set; }

        [DataMember]
        public string AssociatedAssetName
        {
            get => associatedAssetName;
            set => associatedAssetName = value;
        }

        [DataMember]
        public TagId? AssociatedTagId
        {
            get => associatedTagId;
            set => associatedTagId = value;
        }

        [DataMember]
        public int? AssociatedTagIntId { get; set; }

        [DataMember]
        public string AssociatedTagName
        {
            get => associatedTagName;
            set => associatedTagName = value;
        }

        /// <summary>
        /// This property has no [DataMember], so the data-contract serializer leaves it out. After
        /// a round trip it is null, even though the other tag fields survive.
        /// </summary>
        public TagDatasetId? AssociatedTagDatasetId
        {
            get => associatedTagDatasetId;
            set => associatedTagDatasetId = value;
        }

        #endregion

        /// <summary>
        /// MaxLength(250) and CannotBeEmptyOrWhiteSpace only declare rules. The setter itself
        /// accepts any string, including null, so the checks happen wherever these attributes are
        /// evaluated.
        /// </summary>
        [DataMember]
        [MaxLength(250)]
        [CannotBeEmptyOrWhiteSpace]
        public string Name
        {
            get => name;
            set => name = value;
        }

        [DataMember]
        public string Description
        {
            get => description;
            set => description = value;
        }

        [DataMember]
        public int? LineColour { get => lineColour; set => lineColour = value; }

        /// <summary>
        /// Derived from LineColour and not serialized. A value of -1 maps to no fill, and a null
        /// LineColour becomes null through the nullable OR. Any other value gets bit 0x40000000
        /// set, so 0x00FF0000 becomes 0x40FF0000. A value that already has that bit set comes back
        /// unchanged.
        /// </summary>
        public uint? FillColour
        {
            get
            {
                if (LineColour == -1)
                    return null;
                
                return (uint?)LineColour | 0x40000000u;
            }
        }

        [DataMember]
        public MarkupType MarkupType
        {
            get => markupType;
            set => markupType = value;
        }

        [DataMember]
        public int? CreatedByUserId
        {
            get => createdByUserId;
            set => createdByUserId = value;
        }

        [DataMember]
        public bool IsPublic
        {
            get => isPublic;
            set => isPublic = value;
        }

        [DataMember]
        public bool IsLocked
        {
            get => isLocked;
            set => isLocked = value;
        }

        [DataMember]
        public int? ZIndex { get => zIndex; set => zIndex = value; }

        [DataMember]
        public IList<MarkupPolygonPoint> PolygonPoints
        {
            get => polygonPoints;
            set
            {
                polygonPoints = value;
                // This runs after the assignment, so the new list's points take the current
                // polygon id. If the id is not yet set, each point's parent is overwritten with
                // null, including any parent it already carried.
                polygonPoints.WhereNotNull().ForEach(p => p.ParentPolygonId = markupPolygonId);
            }
        }
    }
}
