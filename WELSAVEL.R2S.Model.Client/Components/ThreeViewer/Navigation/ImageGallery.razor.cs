/*
 * Renders a collapsible, horizontally scrollable strip of thumbnails and links it to a JavaScript
 * module. Nothing is rendered unless IsVisible is true. IsExpanded chooses between a bare expand
 * button and the full toolbar, which has left and right scroll buttons and one ImageGalleryImage
 * per entry of Images, each given its Image and this gallery. After the first render the module is
 * imported and SetUpTimer runs. On that render and every later one, SetUpJsEvents registers the
 * component with the module once, passing a .NET object reference and the panel's element id.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;

public partial class ImageGallery : ComponentBase, IDisposable
{
    /// <summary>
    /// Backing field for IsVisible. While it is false, BuildRenderTree emits nothing at all, so the
    /// expand button is hidden too.
    /// </summary>
    private bool isVisible = false;
    private bool isExpanded = false;
    private bool shouldRefresh = false;
    /// <summary>
    /// Used both as the id of the image-panel div and as the argument to listenToEvents, so the JS
    /// module finds that panel by this value. Being readonly, it stays fixed once the component is
    /// constructed.
    /// </summary>
    private readonly string imageGalleryId;
    private bool isScrolling = false;
    private IImageGallerySource gallerySource;
    private bool visibleAfterDataChange = false;

    bool hasNotifyDataChangedFirstTime = false;
    bool isExpanding = false;
    bool shouldRender;

    public event EventHandler<EventArgs>? OnRefresh;
    public event EventHandler<EventArgs>? OnActiveImageChanged;

    [Parameter] public Action OnExpanded { get; set; }
    [Parameter] public Action OnCollapsed { get; set; }
    [Parameter] public Action OnVisibilityChanged { get; set; }

    /// <summary>
    /// If the gallery should be visible (IsActive = true)
    /// </summary>
    public bool IsActive { get; set; } = false;
    /// <summary>
    /// If the gallery is actually visible (has data)
    /// </summary>
    public bool IsVisible { get => isVisible; }
    bool parametersSet = false;
    /// <summary>
    /// Setting this changes what the next render produces: true shows the scroll buttons and the
    /// images, false shows only the expand button and adds the collapsed classes.
    /// </summary>
    public bool IsExpanded { get => isExpanded; set => isExpanded = value; }

    public bool ShouldRefresh { get => shouldRefresh; set => shouldRefresh = value; }

    public string ImageGalleryId => imageGalleryId;

    public bool IsScrolling { get => isScrolling; set => isScrolling = value; }

    public IImageGallerySource GallerySource { get => gallerySource; set => gallerySource = value; }

    /// <summary>
    /// Enumerated by BuildRenderTree whenever the gallery is both visible and expanded, so it must
    /// be non-null in that state or the foreach throws.
    /// </summary>
    public List<Image> Images { get; set; }

    [Inject] public IJSRuntime Js { get; set; }

    private bool HasParametersSet { get => parametersSet; set => parametersSet = value; }


    private bool isVisibleAfterDataChange { get => visibleAfterDataChange; set => visibleAfterDataChange = value; }

    /// <summary>
    /// Read-only from outside; it only decides whether the left and right buttons get the disabled
    /// class, and their click handlers stay bound either way.
    /// </summary>
    public bool CanScroll { get => scrollCanScroll; }
    [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    /// <summary>
    /// The number of pixels the horizontal scroll is from 0
    /// </summary>
    public int ScrollPosition { get => scrollPosition; set => scrollPosition = value; }

    /// <summary>
    /// Horizontal pixels of the container gallery
    /// </summary>
    public int Width { get => scrollWidth; set => scrollWidth = value; }

    AssetId? scrollToAssetId = null;

    #region Initialization
    /// <summary>
    /// Backing field for Width, the container's horizontal size in pixels.
    /// </summary>
    int scrollWidth;

    bool scrollCanScroll;

    bool hasSetUpJsEvents = false;
    private int scrollPosition;

    /// <summary>
    /// Module reference returned by the JS import. It is null until ImportJsModule completes, which
    /// is why SetUpJsEvents checks it before calling into the module.
    /// </summary>
    private IJSObjectReference reference;

    /// <summary>
    /// Guards the one-time registration in SetUpJsEvents. Because the setter is public, resetting
    /// it to false makes the next render call listenToEvents again.
    /// </summary>
    public bool HasSetUpJsEvents { get => hasSetUpJsEvents; set => hasSetUpJsEvents = value; }

    /// <summary>
    /// Prepared by SetUpTimer, which runs only once the JS module import has finished.
    /// System.Timers.Timer raises Elapsed on a thread-pool thread, so any UI update from it has to
    /// go through InvokeAsync.
    /// </summary>
    Timer timer;

    /// <summary>
    /// Builds the markup in two levels: an outer container holding a toolbar with a single expand
    /// or collapse button, and, only when expanded, a second toolbar with the scroll buttons and
    /// the image panel. Each node carries a fixed sequence number that the renderer uses to match
    /// this tree against the previous one. These numbers must stay constant and rise in code order,
    /// so an added node needs a new number rather than a reused one.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (IsVisible)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "gallery-container " + (IsExpanded ? "" : "collapsed"));
            __builder.AddAttribute(2, "b-pss5w91tfd");
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "d-flex justify-content-center toolbar toolbar-controls " + (IsExpanded ? "" : "toolbar-collapsed"));
            __builder.AddAttribute(5, "b-pss5w91tfd");
            // Exactly one of the two toggle buttons exists at a time: a down chevron that calls
            // Collapse while expanded, or an up chevron that calls Expand while collapsed.
            if (IsExpanded)
            {
                __builder.OpenElement(6, "button");
                __builder.AddAttribute(7, "class", "primary-btn btn btn-sm collapser");
                // Because the EventCallback is created with this component as its receiver, Blazor
                // rerenders the gallery after Collapse returns, so the new IsExpanded value shows
                // without an explicit StateHasChanged.
                __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(8, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(Collapse)));
                __builder.AddAttribute(9, "b-pss5w91tfd");
                __builder.AddMarkupContent(10, "<i class=\"fa fa-chevron-down primary-btn btn btn-sm\" b-pss5w91tfd></i>");
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(11, "button");
                __builder.AddAttribute(12, "class", "primary-btn btn btn-sm expander");
                __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(13, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(Expand)));
                __builder.AddAttribute(14, "b-pss5w91tfd");
                __builder.AddMarkupContent(15, "<i class=\"fa fa-chevron-up primary-btn btn btn-sm\" b-pss5w91tfd></i>");
                __builder.CloseElement();
            }
            __builder.CloseElement();
            // Checked a second time because the scroll toolbar sits outside the div that holds the
            // toggle buttons; when collapsed, only that small toggle div is rendered.
            if (IsExpanded)
            {
                __builder.OpenElement(16, "div");
                __builder.AddAttribute(17, "class", "d-flex toolbar");
                __builder.AddAttribute(18, "b-pss5w91tfd");
                __builder.OpenElement(19, "div");
                __builder.AddAttribute(20, "b-pss5w91tfd");
                __builder.OpenElement(21, "button");
                __builder.AddAttribute(22, "class", "primary-btn btn btn-sm " + (CanScroll ? "" : "disabled"));
                __builder.AddAttribute(23, "id", "left");
                __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(24, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(ScrollLeft)));
                __builder.AddAttribute(25, "b-pss5w91tfd");
                __builder.AddMarkupContent(26, "<i class=\"fa fa-fw fa-chevron-left primary-btn btn btn-sm\" b-pss5w91tfd></i>");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(27, "\r\n\r\n            ");
                __builder.OpenElement(28, "div");
                __builder.AddAttribute(29, "class", "image-panel");
                __builder.AddAttribute(30, "style", "max-width: 100%");
                // The same id is passed to listenToEvents, so the JS side attaches to this panel
                // element.
                __builder.AddAttribute(31, "id", ImageGalleryId);
                // Scrolling the panel calls PanelScrolled through Blazor's onscroll event, in
                // addition to whatever listeners the JS module registered on the same element.
                __builder.AddAttribute<EventArgs>(32, "onscroll", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<EventArgs>(this, new Action(PanelScrolled)));
                __builder.AddAttribute(33, "b-pss5w91tfd");
                // Each image is wrapped in a div whose id is the Image's Id, and its
                // ImageGalleryImage receives both the Image and this gallery, so the child can
                // reach gallery state.
                foreach (Image i in Images)
                {
                    __builder.OpenElement(34, "div");
                    __builder.AddAttribute(35, "class", "image");
                    __builder.AddAttribute(36, "id", i.Id);
                    __builder.AddAttribute(37, "b-pss5w91tfd");
                    __builder.OpenComponent<WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation.ImageGalleryImage>(38);
                    __builder.AddComponentParameter(39, "Image", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation.Image>(i));
                    __builder.AddComponentParameter(40, "Gallery", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation.ImageGallery>(this));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.AddMarkupContent(41, "\r\n\r\n            ");
                __builder.OpenElement(42, "div");
                __builder.AddAttribute(43, "class", "ms-auto");
                __builder.AddAttribute(44, "b-pss5w91tfd");
                __builder.OpenElement(45, "button");
                __builder.AddAttribute(46, "class", "primary-btn btn btn-sm " + (CanScroll ? "" : "disabled"));
                __builder.AddAttribute(47, "id", "right");
                __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(48, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(ScrollRight)));
                __builder.AddAttribute(49, "b-pss5w91tfd");
                __builder.AddMarkupContent(50, "<i class=\"fa fa-fw fa-chevron-right primary-btn btn btn-sm\" b-pss5w91tfd></i>");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }
    }

    /// <summary>
    /// Import is attempted only on the first render, but SetUpJsEvents runs after every render. On
    /// the first render the two run in that order, so the reference is already set when
    /// registration is tried.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await ImportJsModule();
        }
        await SetUpJsEvents();
    }

    private async Task ImportJsModule()
    {
        // Uses the standard JS-isolation pattern: invoking "import" with the module path under the
        // library's _content folder returns an object reference whose exports can be called.
        reference = await Js.InvokeAsync<IJSObjectReference>("import", "./_content/WELSAVEL.R2S.Model.Client/js/imageGallery.js");

        // Runs only after the await succeeds. If the import throws, neither the timer nor, later,
        // the JS events are set up.
        SetUpTimer();
    }

    private async Task SetUpJsEvents()
    {
        // Does nothing until the module reference exists, and does nothing once registration has
        // succeeded.
        if (!HasSetUpJsEvents && reference is not null)
        {
            // DotNetObjectReference.Create(this) lets the JS module call back into JSInvokable
            // methods on this exact instance.
            await reference.InvokeVoidAsync("listenToEvents", DotNetObjectReference.Create(this), ImageGalleryId);
            // Set only after the awaited call completes, so if listenToEvents throws the flag
            // stays false and the next render retries.
            HasSetUpJsEvents = true;
        }
    }

    #endregion
}
