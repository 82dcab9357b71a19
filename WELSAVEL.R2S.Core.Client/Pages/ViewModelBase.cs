/*
 * Base for page view models, with day-first date formats. HasChanges and CanSave are read-only and
 * stay false unless a subclass overrides them.
 */
using System.Diagnostics.CodeAnalysis;
using Telerik.DataSource;

namespace WELSAVEL.R2S.Core.Client.Pages;

public class ViewModelBase
{
	public const string DateFormatString = "dd/MM/yyyy";
	public const string DateTimeFormatString = "dd/MM/yyyy HH:mm:ss";

	private IList<Codify.Common.Utility.LifetimeHandle> lifetimeHandles;

	public virtual bool HasChanges { get; }

	public virtual bool CanSave { get; }
}
