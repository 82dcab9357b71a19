// Stand-in for Codify.Common.Utility (Codify's library is not served by any registry).
namespace Codify.Common.Utility;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

[DataContract]
public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}

/// <summary>Runs its release action once, when disposed: ties something's lifetime to its owner's.</summary>
public sealed class LifetimeHandle(Action release) : IDisposable
{
    private Action? release = release;

    public void Dispose() => Interlocked.Exchange(ref this.release, null)?.Invoke();
}

/// <summary>The deployment an application runs in, bound from configuration.</summary>
public enum DeployEnvironment
{
    Development,
    Test,
    Staging,
    Production,
}
