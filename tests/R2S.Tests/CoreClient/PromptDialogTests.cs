/*
 * Tests that PromptDialog shows what PromptDialogService and ErrorService ask for, one dialog at a
 * time, and that each Show call's task completes with the answer of the clicked button. The dialog
 * is rendered before the service is called. WaitForAssertion then waits for the re-render before
 * buttons are found and clicked. The other registrations fill the container the dialog is rendered
 * from.
 */
namespace R2S.Tests;

using Bunit;
using Microsoft.Extensions.DependencyInjection;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;

public class PromptDialogTests : BunitContext
{
    /// <summary>
    /// One instance is used both by the tests to ask questions and by the rendered dialog through
    /// the container.
    /// </summary>
    private readonly PromptDialogService dialogService = new();

    public PromptDialogTests()
    {
        Services.AddLocalization();
        Services.AddSingleton(dialogService);
        Services.AddSingleton<SecurityContext>();
        Services.AddSingleton<ClientUpdateHandler, BrowserRefreshClientUpdateHandler>();
        Services.AddSingleton<ErrorService>();
    }

    [Fact]
    public async Task Question_returns_the_button_the_user_clicks()
    {
        var dialog = Render<PromptDialog>();

        var answer = dialogService.ShowQuestionMessageBoxAsync("Delete", "Delete the tag?");
        dialog.WaitForAssertion(() => Assert.Contains("Delete the tag?", dialog.Markup));
        // No answers the question with false, and the modal is removed afterwards.
        dialog.FindAll("button").Single(b => b.TextContent == "No").Click();

        Assert.False(await answer);
        dialog.WaitForAssertion(() => Assert.Empty(dialog.FindAll(".modal")));
    }

    [Fact]
    public async Task Dialogs_are_shown_one_after_the_other()
    {
        var dialog = Render<PromptDialog>();

        var first = dialogService.ShowWarningMessageBoxAsync("First", "first message", "Remove", DialogButtonClass.Danger);
        // Asked while the first dialog is still open, so it waits and is not shown until the first
        // is answered.
        var second = dialogService.ShowQuestionMessageBoxAsync("Second", "second message");
        dialog.WaitForAssertion(() => Assert.Contains("first message", dialog.Markup));
        Assert.DoesNotContain("second message", dialog.Markup);

        // The warning's confirm button carries the Danger class as btn-danger; clicking it
        // completes the first task with true.
        dialog.Find("button.btn-danger").Click();
        Assert.True(await first);

        dialog.WaitForAssertion(() => Assert.Contains("second message", dialog.Markup));
        dialog.FindAll("button").Single(b => b.TextContent == "Yes").Click();
        Assert.True(await second);
    }

    [Fact]
    public void Errors_of_the_error_service_are_shown()
    {
        var dialog = Render<PromptDialog>();

        // An error from ErrorService uses the same dialog and is closed with its OK button.
        Services.GetRequiredService<ErrorService>().ShowError("Error", "The server could not be reached.");

        dialog.WaitForAssertion(() => Assert.Contains("The server could not be reached.", dialog.Markup));
        dialog.FindAll("button").Single(b => b.TextContent == "OK").Click();
        dialog.WaitForAssertion(() => Assert.Empty(dialog.FindAll(".modal")));
    }
}
