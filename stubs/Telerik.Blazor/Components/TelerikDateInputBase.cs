// Stand-in for Telerik UI for Blazor: date and date-time pickers, shown as the browser's own date inputs.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    public abstract class TelerikDateInputBase<TValue> : TelerikInputBase<TValue>
    {
        /// <summary>Telerik's display format; the browser's date input shows its own.</summary>
        [Parameter] public string Format { get; set; }

        /// <summary>
        /// Not read in this stub: the value changes on the input's change event, while Telerik's
        /// picker waits this many milliseconds after the last keystroke.
        /// </summary>
        [Parameter] public int DebounceDelay { get; set; } = 150;

        protected abstract string InputType { get; }

        protected abstract string WireFormat { get; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders the browser's native input of type date or datetime-local with no popup
            // calendar, unlike Telerik's own picker.
            builder.OpenElement(0, "input");
            builder.AddMultipleAttributes(1, AdditionalAttributes);
            builder.AddAttribute(2, "type", InputType);
            builder.AddAttribute(3, "id", Id);
            builder.AddAttribute(4, "class", $"k-datepicker form-control {Class} {FieldClass}");
            builder.AddAttribute(5, "style", WidthStyle);
            builder.AddAttribute(6, "disabled", !Enabled);
            builder.AddAttribute(7, "value", Value switch
            {
                DateTime dateTime => dateTime.ToString(WireFormat, CultureInfo.InvariantCulture),
                DateTimeOffset offset => offset.ToString(WireFormat, CultureInfo.InvariantCulture),
                DateOnly date => date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                _ => string.Empty
            });
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnDateChangedAsync));
            builder.AddAttribute(9, "onblur", EventCallback.Factory.Create(this, BlurAsync));
            builder.AddElementReferenceCapture(10, element => Element = element);
            builder.CloseElement();
        }

        async Task OnDateChangedAsync(ChangeEventArgs args)
        {
            var text = args.Value?.ToString();
            var type = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
            object value = null;
            if (!string.IsNullOrEmpty(text) && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed))
            {
                value = type == typeof(DateOnly) ? DateOnly.FromDateTime(parsed)
                    : type == typeof(DateTimeOffset) ? (object)new DateTimeOffset(parsed)
                    : parsed;
            }
            if (value == null && Nullable.GetUnderlyingType(typeof(TValue)) == null) return;
            await SetValueAsync((TValue)value);
            await CommitAsync();
        }
    }

    public class TelerikDatePicker<TValue> : TelerikDateInputBase<TValue>
    {
        protected override string InputType => "date";

        protected override string WireFormat => "yyyy-MM-dd";
    }

    public class TelerikDateTimePicker<TValue> : TelerikDateInputBase<TValue>
    {
        protected override string InputType => "datetime-local";

        protected override string WireFormat => "yyyy-MM-ddTHH:mm";
    }
}
