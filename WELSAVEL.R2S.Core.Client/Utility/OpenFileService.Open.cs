/*
 * Checks the JS runtime when the service is created, and passes each file to
 * DownloadFileFromByteArray with the bytes first and the name second.
 */
using System.Threading.Tasks;
using Codify.Common.Utility;
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.Core.Client.Utility
{
    public partial class OpenFileService
    {
        public OpenFileService(IJSRuntime jSRuntime)
        {
            Param.RequireNotNull(jSRuntime, nameof(jSRuntime));

            this.jSRuntime = jSRuntime;
        }

        public Task OpenFile(string fileName, byte[] data)
        {
            return DownloadFileFromByteArray(data, fileName);
        }
    }
}
