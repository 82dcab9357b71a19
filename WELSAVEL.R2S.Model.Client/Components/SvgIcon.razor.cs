/*
 * Looks up the icon string for ResourceName in the injected ISvgIconCache whenever parameters are
 * set, and exposes it through Icon alongside the Class, Colour and Height parameters.
 */
namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class SvgIcon : ComponentBase
    {
        private ISvgIconCache iconCache;

        [Inject]
        public ISvgIconCache IconCache { get => iconCache; set => iconCache = value; }

        [Parameter, EditorRequired] public string ResourceName { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string Colour { get; set; }

        [Parameter]
        public string Height { get; set; }

        public string Icon { get; private set; }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Blazor can render while this await is pending, so Icon may still be null on the
            // first render.
            Icon = await IconCache.GetOrCreate(ResourceName);
        }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    }
}
