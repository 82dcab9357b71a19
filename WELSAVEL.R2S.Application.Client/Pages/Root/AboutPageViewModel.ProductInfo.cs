using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;
using System.Reflection;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

public partial class AboutPageViewModel : PageViewModelBase
{
    /// <summary>
    /// Field initializers run before the constructor body, so this value is ready when
    /// VersionNumber is assigned. The null-forgiving operator means the assembly must carry a file
    /// version attribute.
    /// </summary>
    private readonly string applicationVersion = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyFileVersionAttribute>()!.Version;
    public LicenceDto LicenceDetail { get; private set; } = null!;
    private readonly ServiceCaller<ILicenceService> licenceServiceProxy;

    public AboutPageViewModel(ServiceCaller<ILicenceService> licenceServiceProxy)
    {
        this.licenceServiceProxy = licenceServiceProxy;
        VersionNumber = applicationVersion;
        // The culture is captured at construction, so a later change of UI culture is not
        // reflected here.
        CurrentCultureNativeName = System.Globalization.CultureInfo.CurrentUICulture.NativeName;
        CopyrightNotice = string.Format(ApplicationClientStrings.CopyrightFormat, Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright);
    }

    public string VersionNumber { get; }

    public string CurrentCultureNativeName { get; }

    public string CopyrightNotice { get; }
    public string LicenceName { get; }

    public string LicenceExpiry { get; }

    public string LicenceHostName { get; }

    /// <summary>
    /// LicenceDetail stays at its null placeholder until this call completes.
    /// </summary>
    public async Task LoadLicenceAsync()
    {
        LicenceDto licence = await licenceServiceProxy.CallAsync(s => s.GetLicence());
        LicenceDetail = licence;
    }
}
