// Stand-in for Telerik UI for Blazor: what the input components share (value binding, form validation, change, blur, focus).
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Telerik.Blazor.Components
{
    public abstract class TelerikInputBase<TValue> : ComponentBase
    {
        object lastChangeValue;
        bool changeValueKnown;

        [CascadingParameter] EditContext EditContext { get; set; }

        [Parameter] public TValue Value { get; set; }

        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }

        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }

        [Parameter] public string Id { get; set; }

        [Parameter] public string Class { get; set; }

        [Parameter] public string Width { get; set; }

        [Parameter] public bool Enabled { get; set; } = true;

        /// <summary>Raised when the user commits a new value (blur, Enter or a pick).</summary>
        [Parameter] public EventCallback<object> OnChange { get; set; }

        [Parameter] public EventCallback OnBlur { get; set; }

        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        protected ElementReference Element;

        protected string WidthStyle => string.IsNullOrEmpty(Width) ? null : $"width:{Width}";

        /// <summary>The form's valid/invalid classes for the bound field.</summary>
        protected string FieldClass => EditContext != null && ValueExpression != null
            ? EditContext.FieldCssClass(FieldIdentifier.Create(ValueExpression))
            : null;

        public async Task FocusAsync() => await Element.FocusAsync();

        protected override void OnParametersSet()
        {
            if (!changeValueKnown)
            {
                lastChangeValue = Value;
                changeValueKnown = true;
            }
        }

        protected async Task SetValueAsync(TValue value)
        {
            if (EqualityComparer<TValue>.Default.Equals(value, Value)) return;
            Value = value;
            await ValueChanged.InvokeAsync(value);
            if (EditContext != null && ValueExpression != null)
            {
                EditContext.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
            }
        }

        /// <summary>Raises OnChange when the value differs from the one last committed.</summary>
        protected async Task CommitAsync()
        {
            if (Equals(lastChangeValue, Value)) return;
            lastChangeValue = Value;
            await OnChange.InvokeAsync(Value);
        }

        protected Task BlurAsync() => OnBlur.InvokeAsync();
    }

    /// <summary>Inputs typed into as text: keeps what the user typed and passes the parsed value on after DebounceDelay.</summary>
    public abstract class TelerikTextInputBase<TValue> : TelerikInputBase<TValue>
    {
        int version;
        bool hasValue;
        TValue shownValue;

        [Parameter] public int DebounceDelay { get; set; } = 150;

        protected string CurrentText { get; set; }

        protected abstract string Format(TValue value);

        protected abstract bool TryParse(string text, out TValue value);

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            if (!hasValue || !EqualityComparer<TValue>.Default.Equals(shownValue, Value))
            {
                hasValue = true;
                shownValue = Value;
                CurrentText = Format(Value);
            }
        }

        protected async Task OnInputAsync(ChangeEventArgs args)
        {
            CurrentText = args.Value?.ToString() ?? string.Empty;
            var current = ++version;
            if (DebounceDelay > 0) await Task.Delay(DebounceDelay);
            if (current == version) await PushAsync();
        }

        protected async Task OnChangeAsync(ChangeEventArgs args)
        {
            CurrentText = args.Value?.ToString() ?? string.Empty;
            version++;
            await PushAsync();
            await CommitAsync();
        }

        async Task PushAsync()
        {
            if (!TryParse(CurrentText, out var value)) return;
            shownValue = value;
            await SetValueAsync(value);
        }
    }
}
