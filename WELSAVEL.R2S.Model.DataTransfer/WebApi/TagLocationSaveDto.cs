/*
 * Optional tag id and X, Y, Z coordinates; every member is nullable, so any may be absent.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class TagLocationSaveDto
    {

        public Guid?  TagId { get; set; }

        public float? PositionX { get; set; }

        public float? PositionY { get; set; }

        public float? PositionZ { get; set; }
    }
}
