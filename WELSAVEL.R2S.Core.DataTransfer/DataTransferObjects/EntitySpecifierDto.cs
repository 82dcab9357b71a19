/*
 * Names one entity by its type and its integer primary key.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Constants;

namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    [DataContract]
    public class EntitySpecifierDto
    {
        private EntityType entityType;
        private int primaryKey;

        /// <summary>
        /// Both members omit default values, so an enum value of zero or a key of 0 is left out of
        /// the serialized data.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public EntityType EntityType
        {
            get { return entityType; }
            set { entityType = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        public int PrimaryKey
        {
            get { return primaryKey; }
            set { primaryKey = value; }
        }
    }
}
