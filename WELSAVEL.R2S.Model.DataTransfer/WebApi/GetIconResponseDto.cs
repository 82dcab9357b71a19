/*
 * Plain holder of an icon's name, file name and resource URI.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class IconDto
    {
        public string Name { get; set; }
        public string FileName { get; set; }
        public string ResourceUri { get; set; }
    }
}
