/*
 * Holds one measurement as a data-contract model: name, owning and associated asset, linked tag
 * and dataset, type, visibility flags, a row version and the list of measured points. As with the
 * markup polygon, the measurement id is copied into each point's ParentMeasurementId by both the
 * id setter and the points setter. The points therefore carry the current id whichever of the two
 * is assigned first, and null points are skipped. Unlike the polygon, ParentAssetId is marked as
 * required and the tag dataset id is serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;
using Codify.Common.Validation;

namespace WELSAVEL.R2S.Model
{
    [DataContract]
    public partial class Measurement
    {
        private IProjectContext context;

        private MeasurementId? measurementId;

        private Guid resourceId;

        private string name;
        private string description;

        private AssetId? parentAssetId;
        private AssetId? associatedAssetId;

        private string associatedAssetName;

        private TagId? associatedTagId;
        private string associatedTagName;
        private TagDatasetId? associatedTagDatasetId;

        private MeasurementType measurementType;

        private int? createdByUserId;

        private int index;

        private bool isPublic;
        private bool isLocked;

        private byte[] rowVersion;

        private IList<MeasurementPoint> measurementPoints;

        public IProjectContext Context { get; private set; }

        public ProjectId? ProjectId => context?.ProjectId;

        [DataMember]
        public MeasurementId? MeasurementId
        {
            get => measurementId;
            set
            {
                measurementId = value;
                // Pushes the new id, null included, to each non-null point already held.
                MeasurementPoints.WhereNotNull().ForEach(p => p.ParentMeasurementId = value);
            }
        }

        [DataMember]
        public Guid ResourceId
        {
            get => resourceId;
            set
            {
                resourceId = value;
                MeasurementPoints.WhereNotNull().ForEach(p => p.ParentMeasurementId = measurementId);
            }
        }

        /// <summary>
        /// Carries the same length and non-blank rules as the markup polygon name. They are
        /// declared only; the setter does not enforce them.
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

        #region Asset

        /// <summary>
        /// MustBeSelected declares that a parent asset is required. The setter still accepts null,
        /// leaving the check to whatever evaluates the attribute.
        /// </summary>
        [DataMember]
        [MustBeSelected]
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

        [DataMember]
        public TagDatasetId? AssociatedTagDatasetId
        {
            get => associatedTagDatasetId;
            set => associatedTagDatasetId = value;
        }

        /// <summary>
        /// An auto-property kept apart from AssociatedTagDatasetId; neither setter updates the
        /// other.
        /// </summary>
        [DataMember]
        public int? AssociatedTagDatasetIntId { get; set; }

        #endregion

        [DataMember]
        public MeasurementType MeasurementType
        {
            get => measurementType;
            set => measurementType = value;
        }

        [DataMember]
        public int? CreatedByUserId
        {
            get => createdByUserId;
            set => createdByUserId = value;
        }

        /// <summary>
        /// This is non-nullable, so an unset index reads 0 and cannot be told apart from a real
        /// index of 0.
        /// </summary>
        [DataMember]
        public int Index
        {
            get => index;
            set => index = value;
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

        /// <summary>
        /// The setter keeps the caller's array reference without copying it, so later changes to
        /// that array show through this property.
        /// </summary>
        [DataMember]
        public byte[] RowVersion
        {
            get => rowVersion;
            set => rowVersion = value;
        }

        [DataMember]
        public IList<MeasurementPoint> MeasurementPoints
        {
            get => measurementPoints;
            set
            {
                measurementPoints = value;
                // Stamps the current measurement id on each non-null point of the new list. If the
                // id is not yet set, each point's parent is overwritten with null.
                measurementPoints.WhereNotNull().ForEach(p => p.ParentMeasurementId = measurementId);
            }
        }
    }
}
