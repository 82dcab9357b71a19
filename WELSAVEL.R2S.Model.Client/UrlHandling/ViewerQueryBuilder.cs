/*
 * Partial class wrapping a QueryBuilder from ASP.NET Core HTTP extensions.
 */
using Microsoft.AspNetCore.Http.Extensions;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

public partial class ViewerQueryBuilder
{
    private QueryBuilder qb;
}
