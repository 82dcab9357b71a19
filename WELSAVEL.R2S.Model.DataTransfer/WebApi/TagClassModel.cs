/*
 * Tag class name with its own and parent ids, both as strings.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class TagClassModel
    {
        public string Name { get; set; }

        public string TagClassId { get; set; }

        public string ParentTagClassId { get; set; }
    }
}
