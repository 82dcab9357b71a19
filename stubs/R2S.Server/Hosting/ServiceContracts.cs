// Stand-in for the R2S backend: the contracts the server implements, each by one class, and the endpoint that
// answers their calls with the protocol of Codify.Common.WebServices.DataContractServiceProtocol.
using System.Reflection;
using Codify.Common.WebServices;
using Microsoft.AspNetCore.Authorization;
using R2S.Server.Services.Application;
using R2S.Server.Services.Core;
using R2S.Server.Services.Model;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Hosting;

public static class ServiceContracts
{
    /// <summary>
    /// The base path of the contracts: each contract is at {origin}/services/{interface name}/, each of its methods at
    /// {origin}/services/{interface name}/{method name}.
    /// </summary>
    public const string BasePath = "/services";

    public static IServiceCollection AddServiceContracts(this IServiceCollection services)
    {
        return services
            .AddServiceContract<ILoginService, LoginService>()
            .AddServiceContract<IUserPasswordService, UserPasswordService>()
            .AddServiceContract<IEulaService, EulaService>()
            .AddServiceContract<ILicenceService, LicenceService>()
            .AddServiceContract<ISecurityAdminService, SecurityAdminService>()
            .AddServiceContract<IRoleAdminService, RoleAdminService>()
            .AddServiceContract<IUserAdminService, UserAdminService>()
            .AddServiceContract<IMyAccountService, MyAccountService>()
            .AddServiceContract<IJobFieldService, JobFieldService>()
            .AddServiceContract<IUserInviteService, UserInviteService>()
            .AddServiceContract<IUserInviteCommandService, UserInviteCommandService>()
            .AddServiceContract<IUserRequestService, UserRequestService>()
            .AddServiceContract<IUserLoginHistoryService, UserLoginHistoryService>()
            .AddServiceContract<IUserFailedLoginHistoryService, UserFailedLoginHistoryService>()
            .AddServiceContract<IProjectGroupAdminService, ProjectGroupAdminService>()
            .AddServiceContract<IProjectGroupApprovalService, ProjectGroupApprovalService>()
            .AddServiceContract<IDatasetIconsAdminService, DatasetIconsAdminService>()
            .AddServiceContract<IProjectService, ProjectService>()
            .AddServiceContract<IProjectGroupService, ProjectGroupService>()
            .AddServiceContract<IAssetService, AssetService>()
            .AddServiceContract<IAssetClassService, AssetClassService>()
            .AddServiceContract<IAssetMetadataService, AssetMetadataService>()
            .AddServiceContract<IAnnotationService, AnnotationService>()
            .AddServiceContract<IComponentService, ComponentService>()
            .AddServiceContract<IHotspotService, HotspotService>()
            .AddServiceContract<IIconService, IconService>()
            .AddServiceContract<IMarkupService, MarkupService>()
            .AddServiceContract<IMeasurementService, MeasurementService>()
            .AddServiceContract<IMetadataFilterPresetService, MetadataFilterPresetService>()
            .AddServiceContract<IPointCloudService, PointCloudService>()
            .AddServiceContract<IRelativeDateFilterPeriodService, RelativeDateFilterPeriodService>()
            .AddServiceContract<IStructureFolderService, StructureFolderService>()
            .AddServiceContract<ISurveyService, SurveyService>()
            .AddServiceContract<ITagAttachmentService, TagAttachmentService>()
            .AddServiceContract<ITagConnectionService, TagConnectionService>()
            .AddServiceContract<ITagDatasetMetadataSchemaService, TagDatasetMetadataSchemaService>()
            .AddServiceContract<ITagDatasetService, TagDatasetService>()
            .AddServiceContract<ITagHotspotService, TagHotspotService>()
            .AddServiceContract<ITagMetadataService, TagMetadataService>()
            .AddServiceContract<ITagService, TagService>();
    }

    public static void MapServiceContracts(this IEndpointRouteBuilder endpoints)
    {
        Dictionary<string, ServiceContract> contracts = endpoints.ServiceProvider
            .GetServices<ServiceContract>()
            .ToDictionary(contract => contract.Type.Name);

        endpoints.MapPost(BasePath + "/{contract}/{method}", (HttpContext context, string contract, string method) =>
            contracts.TryGetValue(contract, out ServiceContract serviceContract)
                ? serviceContract.InvokeAsync(context, method)
                : Task.FromResult(Results.NotFound()));
    }

    private static IServiceCollection AddServiceContract<TContract, TImplementation>(this IServiceCollection services)
        where TContract : class
        where TImplementation : class, TContract
    {
        return services
            .AddScoped<TContract, TImplementation>()
            .AddSingleton(new ServiceContract(typeof(TContract), typeof(TImplementation)));
    }

    private sealed class ServiceContract(Type type, Type implementationType)
    {
        public Type Type { get; } = type;

        public async Task<IResult> InvokeAsync(HttpContext context, string methodName)
        {
            MethodInfo method = Type.GetMethods().SingleOrDefault(m => m.Name == methodName);
            if (method == null)
                return Results.NotFound();

            if (!IsAnonymousAllowed(method) && context.RequestServices.GetRequiredService<UserSession>().User == null)
                return Results.Unauthorized();

            using var body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body, context.RequestAborted);
            object[] arguments;
            try
            {
                arguments = DataContractServiceProtocol.ReadArguments(method, body.ToArray());
            }
            catch (Exception exception) when (exception is System.Runtime.Serialization.SerializationException or System.Xml.XmlException)
            {
                return Results.BadRequest(exception.Message);
            }

            object result;
            try
            {
                result = method.Invoke(context.RequestServices.GetRequiredService(Type), arguments);
                if (result is Task task)
                {
                    await task;
                    result = DataContractServiceProtocol.GetResultType(method) == null ? null : task.GetType().GetProperty(nameof(Task<object>.Result)).GetValue(task);
                }
            }
            catch (Exception exception) when (Unwrap(exception) is FaultException fault)
            {
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                context.Response.Headers[DataContractServiceProtocol.FaultHeader] = "true";
                return Results.Bytes(DataContractServiceProtocol.WriteFault(fault), DataContractServiceProtocol.ContentType);
            }

            return Results.Bytes(DataContractServiceProtocol.WriteResult(method, result), DataContractServiceProtocol.ContentType);
        }

        private bool IsAnonymousAllowed(MethodInfo method)
        {
            InterfaceMapping map = implementationType.GetInterfaceMap(Type);
            MethodInfo implementation = map.TargetMethods[Array.IndexOf(map.InterfaceMethods, method)];
            return implementation.IsDefined(typeof(AllowAnonymousAttribute)) || implementationType.IsDefined(typeof(AllowAnonymousAttribute));
        }

        private static Exception Unwrap(Exception exception)
        {
            return exception is TargetInvocationException { InnerException: not null } invocation ? invocation.InnerException : exception;
        }
    }
}
