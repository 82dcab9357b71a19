/*
 * Holds a URI and its query parameters as string values, a HasQueryParams flag, and the point
 * cloud path constant.
 */
using WELSAVEL.R2S.R2SViewer.Core;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Web;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

public partial class ViewerQueryParser
{
    public const string PointCloudPath = "/point-cloud";
    private Uri uri;
    private Dictionary<string, StringValues> query;

    public bool HasQueryParams { get; }
}
