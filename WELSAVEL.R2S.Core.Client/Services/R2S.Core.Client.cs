/*
 * Runs UI actions inside error handling that writes any exception to the console, calls an
 * optional callback and then shows a message chosen by the exception's type. When a service call
 * is unauthorised, it also clears the stored user details and goes to the login page. Also
 * provides typed reads of query-string values, plain settings classes, and base view models for
 * pages. The search page base fetches items, filters them off the calling context and keeps only
 * the newest result, with a counter for suspending searches; the single-entity base picks create
 * or load and confirms deletes and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Codify.Common.Utility;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;

namespace WELSAVEL.R2S.Core.Client.Services
{
    #nullable enable

    public partial class ErrorService
    {
        public event EventHandler<Utility.ErrorEventArgs>? OnError;

        private readonly Contexts.SecurityContext security;
        private readonly NavigationManager navigationManager;
        private readonly ClientUpdateHandler clientUpdateHandler;

        /// <summary>
        /// Synchronous wrapper: onError runs before the message is shown, and the call blocks on
        /// ShowException with Wait. The exception is not rethrown, so the caller carries on after a
        /// failure.
        /// </summary>
        public void WithErrorHandling(Action action, Action<Exception>? onError = null)
        {
            Param.RequireNotNull(action, nameof(action));

            try
            {
                action();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                onError?.Invoke(ex);
                ShowException(ex).Wait();
            }
        }

        /// <summary>
        /// The first matching case wins, so each specific exception type must stay above the
        /// default. OperationCanceledException, and so TaskCanceledException which derives from it,
        /// is dropped without any message.
        /// </summary>
        private async Task ShowException(Exception? ex)
        {
            switch (ex)
            {
                case OperationCanceledException _:
                    break;
                case Codify.Common.WebServices.FaultException _:
                    ShowError(Localisation.CoreClientStrings.Error, ex.Message);
                    break;
                case WebException _:
                    ShowError(Localisation.CoreClientStrings.ConnectionError, $"Could not connect to the server.{Environment.NewLine}{ex.Message}");
                    break;
                case Contexts.ServiceUnauthorizedException _:
                    ShowError(Localisation.CoreClientStrings.ConnectionError, ex.Message);
                    // The user details are cleared and awaited before navigating, so the login
                    // page is reached after they have been removed.
                    await security.ClearUserDetailsAsync();
                    navigationManager.NavigateTo("login");
                    break;
                case Contexts.ClientOutOfDateException _:
                    ShowError(Localisation.CoreClientStrings.ClientOutOfDate, $"{clientUpdateHandler.GetStatusMessage(DataTransfer.Constants.ClientVersionStatus.UpdateRequired)} {clientUpdateHandler.DialogUpdateInstructions}");
                    break;
                case Contexts.ClientVersionCheckFailedException _:
                    ShowError(Localisation.CoreClientStrings.ClientOutOfDate, Localisation.CoreClientStrings.UnableToCheckClientVersion);
                    break;
                case UnauthorizedAccessException unauthorisedEx:
                    ShowError(Localisation.CoreClientStrings.Error, unauthorisedEx.Message);
                    break;
                default:
                    // A null exception falls through to here and its message shows as "Unknown".
                    ShowError(Localisation.CoreClientStrings.Error, $"There was an unexpected error:{Environment.NewLine}{ex?.Message ?? "Unknown"}");
                    break;
            }
        }

        /// <summary>
        /// Async counterpart of WithErrorHandling that awaits both the action and the message. If
        /// onError itself throws, that exception escapes the catch block and ShowException is not
        /// reached.
        /// </summary>
        public async Task WithErrorHandlingAsync(Func<Task> action, Action<Exception>? onError = null)
        {
            Param.RequireNotNull(action, nameof(action));

            try
            {
                await action();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                onError?.Invoke(ex);
                await ShowException(ex);
            }
        }

        /// <summary>
        /// onError is required here and ShowException is never called, so the caller decides
        /// entirely how the failure is reported.
        /// </summary>
        public async Task WithCustomErrorHandlingAsync(Func<Task> action, Action<Exception> onError)
        {
            Param.RequireNotNull(action, nameof(action));
            Param.RequireNotNull(onError, nameof(onError));

            try
            {
                await action();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                onError(ex);
            }
        }
    }

    public static class NavigationManagerExtensions
    {
        /// <summary>
        /// Supports only int, string and decimal; for any other T, or a missing key, or text that
        /// fails to parse, it returns false with value set to default. For example "?id=42" read as
        /// int gives 42 and true, while "?id=abc" gives 0 and false.
        /// </summary>
        public static bool TryGetQueryString<T>(this NavigationManager navManager, string key, out T value)
        {
            // ToAbsoluteUri makes sure there is a Uri whose Query part can be parsed.
            var uri = navManager.ToAbsoluteUri(navManager.Uri);

            if (QueryHelpers.ParseQuery(uri.Query).TryGetValue(key, out var valueFromQueryString))
            {
                if (typeof(T) == typeof(int) && int.TryParse((string?)valueFromQueryString, out var valueAsInt))
                {
                    // T is unconstrained, so the parsed value is boxed to object before it is cast
                    // to T.
                    value = (T)(object)valueAsInt;
                    return true;
                }

                if (typeof(T) == typeof(string))
                {
                    // If the key appears more than once, StringValues.ToString joins the values
                    // with commas.
                    value = (T)(object)valueFromQueryString.ToString();
                    return true;
                }

                // decimal.TryParse without a culture argument uses the current culture's number
                // format.
                if (typeof(T) == typeof(decimal) && decimal.TryParse((string?)valueFromQueryString, out var valueAsDecimal))
                {
                    value = (T)(object)valueAsDecimal;
                    return true;
                }
            }

            value = default!;
            return false;
        }
    }
}
namespace WELSAVEL.R2S.Core.Client.Properties
{
    #nullable disable

    public sealed class ApplicationSettings
    {
        public DeployEnvironment Environment { get; set; }
    }
}

namespace WELSAVEL.R2S.Core.Client.Properties
{
    #nullable disable

    public sealed class AuthenticationOptionsSettings
    {
        public bool IsFormsAuthenticationEnabled { get; set; }

        public bool IsOAuthAuthenticationEnabled { get; set; }

        public string LoginIdentifierClaim { get; set; }

        public string EmailAddressClaim { get; set; }

        public bool CanRequestNonEmailAddressLogins { get; set; }

        public bool IsServiceAccountEnabled { get; set; }
    }
}

namespace WELSAVEL.R2S.Core.Client.Properties
{
    #nullable disable

    public class IconSettings
    {
        public int MaxUploadSizeBytes { get; set; }
    }
}

namespace WELSAVEL.R2S.Core.Client.Properties
{
    #nullable disable

    public sealed class PendoAnalyticsSettings
    {
        public string ApiKey { get; set; }
        public string VisitorIdPrefix { get; set; }
        public string Environment { get; set; }
        /// <summary>
        /// Analytics are on exactly when ApiKey has non-whitespace text.
        /// </summary>
        public bool IsEnabled => string.IsNullOrWhiteSpace(ApiKey) == false;
    }
}

namespace WELSAVEL.R2S.Core.Client.Properties
{
    #nullable disable

    public sealed class ProductAnalyticsSettings
    {
        private const string HttpMode = "Http";
        private const string ConsoleMode = "Console";

        public string AnalyticsMode { get; set; }
        public string AnalyticsServerUri { get; set; }
        public string AnalyticsServerApiKey { get; set; }
        public string Environment { get; set; }
        public string Server { get; set; }
        
        /// <summary>
        /// Equals is called on AnalyticsMode, so it must be set before any of these flags is read.
        /// Mode names are compared without regard to case.
        /// </summary>
        public bool IsHttpMode => AnalyticsMode.Equals(HttpMode, StringComparison.InvariantCultureIgnoreCase);
        public bool IsConsoleMode => AnalyticsMode.Equals(ConsoleMode, StringComparison.InvariantCultureIgnoreCase);
        /// <summary>
        /// Console mode is enabled whatever the key is. Http mode also needs a non-blank
        /// AnalyticsServerApiKey, so "http" with an empty key is disabled, and any other mode is
        /// disabled.
        /// </summary>
        public bool IsEnabled => IsConsoleMode || (IsHttpMode && string.IsNullOrWhiteSpace(AnalyticsServerApiKey) == false);
    }
}

namespace WELSAVEL.R2S.Core.Client.Properties
{
    #nullable disable

    public class ServerSettings
    {
        public string ServerUrl { get; set; }
    }
}
namespace WELSAVEL.R2S.Core.Client.Pages
{
    public abstract partial class PageViewModelBase : ViewModelBase
    {
        public string Title { get; private set; }

        public string ApplicationName => Properties.WebApplicationSettings.Default.Name;

        /// <summary>
        /// A Title of "Orders" gives "Orders | " followed by the application name.
        /// </summary>
        public string TabTitle => $"{Title} | {ApplicationName}";

        protected abstract string GetPageTitle();
    }
}
namespace WELSAVEL.R2S.Core.Client.Pages
{
    #nullable enable

    public abstract partial class SearchPageViewModelBase<T> : PageViewModelBase
    {
        /// <summary>
        /// Incremented by each search that gets past the fetch. A search applies its result only if
        /// no later search has incremented it in the meantime.
        /// </summary>
        private int searchVersion;

        /// <summary>
        /// Items exposes this collection, and it is replaced as a whole through ResetItems.
        /// </summary>
        private readonly ResetOnlyCollection<T>
            filteredItems = new();

        #region Search Properties
        public string? SearchText { get; set; }

        protected virtual bool ShouldFilter => !string.IsNullOrWhiteSpace(SearchText);
        #endregion

        /// <summary>
        /// By default this only clears SearchText, so every item passes because ShouldFilter
        /// becomes false.
        /// </summary>
        protected virtual void SetInitialSearchCriteria()
        {
            ResetSearchCriteria();
        }

        private void ResetSearchCriteria()
        {
            SearchText = null;
        }
        
        #region Search Predicate Functions
        protected virtual Func<T, bool>? GetSearchCriteriaPredicate()
        {
            // Turns SearchText into a case-insensitive string matcher and lets the abstract
            // overload build the item predicate from it.
            var searchFilter = SearchUtility.CompileFilter(SearchText, StringComparison.OrdinalIgnoreCase);

            return GetSearchCriteriaPredicate(searchFilter);
        }

        protected abstract Func<T, bool>? GetSearchCriteriaPredicate(Func<string?, bool>? matchesFunc);

        protected abstract Task<IEnumerable<T>?> GetUnfilteredItemsAsync();
        #endregion

        public IEnumerable<T> Items => filteredItems;

        /// <summary>
        /// Does nothing while suspended. A null fetch empties the list at once, without touching
        /// the version. Example: search A captures version 1, search B captures 2 and finishes
        /// first; when A finishes the version is 2, so A's result is discarded.
        /// </summary>
        public virtual async Task SearchAsync()
        {
            if (IsSearchSuspended)
            {
                return;
            }

            var unfilteredItems = await GetUnfilteredItemsAsync();
            if (unfilteredItems is null)
            {
                ResetItems(Enumerable.Empty<T>());
                return;
            }

            searchVersion++;
            var capturedSearchVersion = searchVersion;

            IEnumerable<T> result;
            if (ShouldFilter)
            {
                var filterFunc = GetFilterFunc(unfilteredItems);
                // The filter runs through Task.Run so that a long list is not filtered on the
                // calling context.
                result = await Task.Run(filterFunc);
            }
            else
            {
                result = unfilteredItems;
            }

            if (searchVersion == capturedSearchVersion)
            {
                ResetItems(result);
            }
        }

        private Func<IEnumerable<T>> GetFilterFunc(IEnumerable<T> unfilteredItems)
        {
            var searchPredicate = GetSearchCriteriaPredicate();
            if (searchPredicate is null)
            {
                // Reached when ShouldFilter is true but no predicate is supplied; the exception
                // propagates out of SearchAsync.
                throw new InvalidOperationException();
            }

            return () =>
            {
                // ToArray forces the filter to run inside the task rather than later, when Items
                // is enumerated.
                return unfilteredItems
                    .Where(searchPredicate)
                    .ToArray();
            };
        }

        protected virtual void ResetItems(IEnumerable<T> newItems)
        {
            filteredItems.Reset(newItems);
        }

        /// <summary>
        /// A counter, so nested suspends need matching resumes. After two SuspendSearch calls, the
        /// first ResumeSearchAsync leaves it at 1 and does not search; the second brings it to 0
        /// and runs one search.
        /// </summary>
        private int suspendSearchCount = 0;

        protected bool IsSearchSuspended => suspendSearchCount > 0;

        public void SuspendSearch()
        {
            suspendSearchCount += 1;
        }

        public async Task ResumeSearchAsync()
        {
            suspendSearchCount -= 1;

            if (!IsSearchSuspended)
            {
                await SearchAsync();
            }
        }
    }
}
namespace WELSAVEL.R2S.Core.Client.Pages
{
    #nullable enable

    public abstract partial class SingleEntityPageViewModelBase : PageViewModelBase
    {
        protected abstract string EntityTypeDescription { get; }

        protected abstract string? EntityDisplayName { get; }
        
        public NavigationManager NavigationManager { get; }

        public Services.BusyOverlayService BusyOverlayService { get; }

        public Dialogs.PromptDialogService PromptDialogService { get; }

        public int? EditableEntityId { get; set; }

        public DataTransfer.UrlSlug? UrlSlug { get; set; }

        public bool HasCreatedOrLoadedEntity { get; private set; }

        /// <summary>
        /// An entity with no id is treated as new and goes through CreateNewEntityAsync.
        /// </summary>
        public virtual bool IsNew => EditableEntityId is null;

        protected abstract string GeneratePageUrl();

        public abstract Task CreateNewEntityAsync();

        public abstract Task LoadEntityAsync();
        
        /// <summary>
        /// If create or load throws, HasCreatedOrLoadedEntity stays false and the title is not
        /// refreshed.
        /// </summary>
        public async Task CreateOrLoadEntityAsync()
        {
            if (IsNew)
            {
                await CreateNewEntityAsync();
            }
            else
            {
                await LoadEntityAsync();
            }

            HasCreatedOrLoadedEntity = true;

            RefreshPageTitle();
        }

        /// <summary>
        /// Defaults to false; derived pages that allow deletion override it.
        /// </summary>
        public virtual bool CanDelete => false;

        #region Delete Delegates
        public async Task<bool> ConfirmDeleteAsync()
        {
            var response = await PromptDialogService
                .ShowWarningMessageBoxAsync("Delete", "This will be permanently deleted, are you sure you want to continue?", "Delete", Dialogs.DialogButtonClass.Danger);

            return response;
        }

        /// <summary>
        /// DeleteAsync runs only when the warning dialog returns true.
        /// </summary>
        public async Task DeleteAndConfirmAsync()
        {
            if (await ConfirmDeleteAsync())
            {
                await DeleteAsync();
            }
        }
        #endregion

        #region Save Delegates
        public async Task<bool> ConfirmSaveAsync()
        {
            var response = await PromptDialogService
                .ShowErrorMessageBoxAsync("Pending Unsaved Changes", "You have unsaved changes, please save them before continuing?");

            return response;
        }

        /// <summary>
        /// The URL decision is taken before SaveAsync so that it reflects the state before saving.
        /// Nothing is saved unless the dialog returns true.
        /// </summary>
        public async Task SaveAndConfirmAsync()
        {
            if (await ConfirmSaveAsync())
            {
                var shouldNavigateToCanonicalUrl = ShouldUpdateUrlAfterSave();

                await SaveAsync();

                RefreshPageTitle();

                if (shouldNavigateToCanonicalUrl)
                {
                    // ReplaceHistoryEntry swaps the current history entry for the canonical URL,
                    // so going back does not return to the URL used before the save.
                    NavigationManager.NavigateTo(GeneratePageUrl(), new NavigationOptions
                    {
                        ReplaceHistoryEntry = true
                    });
                }
            }
        }
        #endregion
    }
}
