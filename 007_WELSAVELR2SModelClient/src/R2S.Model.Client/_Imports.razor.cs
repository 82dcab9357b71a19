global using Telerik.Blazor.Components;

global using System.Collections.Generic;
global using Microsoft.AspNetCore.Components.Web;

global using WELSAVEL.R2S.Core.DataTransfer;
global using WELSAVEL.R2S.Core.DataTransfer.Ids;
global using WELSAVEL.R2S.Mathematics;
global using WELSAVEL.R2S.Model.Client.Data.GridData;
global using WELSAVEL.R2S.Model.Client.Data.Graphic;
global using WELSAVEL.R2S.Model.DataTransfer;
global using WELSAVEL.R2S.Model.Client.Localisation;
global using WELSAVEL.R2S.Model.SourceData.Metrics;
global using WELSAVEL.R2S.Model.TilesSets;
global using WELSAVEL.R2S.Model.ViewModel.Help;
global using WELSAVEL.R2S.R2SViewer.Core;
global using WELSAVEL.R2S.R2SViewer.ThreeCS;
global using WELSAVEL.R2S.Model.Client.Components.Chips;
global using Telerik.SvgIcons;
global using Three;
global using Microsoft.Extensions.Localization;
global using IconType = Telerik.SvgIcons.SvgIcon;
global using WELSAVEL.R2S.Model.ViewModel.Metrology;
global using GenericGridData = WELSAVEL.R2S.Model.Client.Data.GridData.GenericGridData;
global using WELSAVEL.R2S.Application.Client.Data.EventCallbackData;
global using SupervisionMetrics = WELSAVEL.R2S.Plugins.BriletiaDocumentum.Client.Data.Supervision.Metrics;
global using WELSAVEL.R2S.Application.Client.Components.Loading;
