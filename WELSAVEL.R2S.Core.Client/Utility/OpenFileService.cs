/*
 * Starts a browser file download. The bytes are wrapped in a MemoryStream and a
 * DotNetStreamReference, then passed with the file name to the JavaScript function
 * downloadFileFromStream.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.Core.Client.Utility
{
    public partial class OpenFileService
    {
        private readonly IJSRuntime jSRuntime;

        public async Task DownloadFileFromByteArray(byte[] data, string fileName)
        {
            // Both using declarations dispose the stream and its reference only after the awaited
            // JavaScript call returns.
            using var streamRef = new MemoryStream(data);
            using var dotNetStreamReference = new DotNetStreamReference(streamRef);
            await jSRuntime.InvokeVoidAsync("downloadFileFromStream", fileName, dotNetStreamReference);
        }
    }
}
