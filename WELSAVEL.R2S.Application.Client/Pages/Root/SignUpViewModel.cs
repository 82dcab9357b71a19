/*
 * Defines the ordered steps of the sign-up flow.
 */
using WELSAVEL.R2S.Application.Client.Inputs;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.Client.Validation;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Application.Client.Navigation;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects.Authentication;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

/// <summary>
/// The steps come in declaration order, with account type first, then password, then user details,
/// so their values are 0, 1 and 2.
/// </summary>
public enum SignUpStep
{
	ChooseAccountType,
	SetPassword,
	SetUserDetails
}
