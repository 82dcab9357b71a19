using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{

    public partial class Icon
    {
        #region Variables
        /// <summary>
        /// Set once by the constructor and never replaced.
        /// </summary>
        private readonly IProjectContext projectContext;
        #endregion // Variables

        #region Properties

        /// <summary>
        /// The colloqial name of the icon
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The file name of the icon, which is also the file name used to request the icon from the server by request/response
        /// </summary>
        public string FileName { get; set; }
        #endregion // Properties
    }
}
