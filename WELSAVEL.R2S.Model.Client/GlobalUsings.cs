global using Telerik.Blazor.Components;

global using System.Collections.Generic;
global using Microsoft.AspNetCore.Components.Web;

global using WELSAVEL.R2S.Core.DataTransfer;
global using WELSAVEL.R2S.Core.DataTransfer.Ids;
global using WELSAVEL.R2S.Mathematics;
global using WELSAVEL.R2S.Model.DataTransfer;
global using WELSAVEL.R2S.Model.Client.Localisation;
global using WELSAVEL.R2S.R2SViewer.Core;
global using WELSAVEL.R2S.R2SViewer.ThreeCS;
global using WELSAVEL.R2S.Model.Client.Components.Chips;
global using Telerik.SvgIcons;
global using Microsoft.Extensions.Localization;
global using IconType = Telerik.SvgIcons.SvgIcon;
