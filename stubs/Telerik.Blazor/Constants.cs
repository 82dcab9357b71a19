// Stand-in for Telerik UI for Blazor: enums and theme constants the project passes to the components.
namespace Telerik.Blazor
{
    public enum GridFilterMode
    {
        None,
        FilterRow,
        FilterMenu
    }

    public enum GridSelectionMode
    {
        None,
        Single,
        Multiple
    }

    public enum StringFilterOperator
    {
        StartsWith,
        Contains,
        EndsWith
    }

    public enum ColorFormat
    {
        Hex,
        Rgb
    }

    public enum CardActionsLayout
    {
        Stretch,
        Start,
        Center,
        End
    }

    /// <summary>Not a Telerik type: the project's markup picks its colour-picker view with it.</summary>
    public enum ColorPickerViewType
    {
        FlatColorPicker
    }

    public static class ThemeConstants
    {
        public static class Notification
        {
            public static class ThemeColor
            {
                public const string Primary = "primary";
                public const string Info = "info";
                public const string Success = "success";
                public const string Warning = "warning";
                public const string Error = "error";
            }
        }

        public static class Button
        {
            /// <summary>Not a Telerik name (Telerik spells it ThemeColor): the project's markup uses this spelling.</summary>
            public static class ThemeColour
            {
                public const string Primary = "primary";
                public const string Info = "info";
            }
        }
    }

    /// <summary>Not a Telerik type: the project sets a notification colour with ThemeColor.Success.</summary>
    public static class ThemeColor
    {
        public const string Success = ThemeConstants.Notification.ThemeColor.Success;
    }
}

namespace Telerik.Blazor.Components
{
    public enum RadioGroupLayout
    {
        Horizontal,
        Vertical
    }

    public enum NotificationHorizontalPosition
    {
        Left,
        Center,
        Right
    }

    public enum NotificationVerticalPosition
    {
        Top,
        Bottom
    }

    public enum TreeViewDropPosition
    {
        Over,
        Before,
        After
    }

    public enum UploadFileStatus
    {
        Selected,
        Uploading,
        Uploaded,
        Failed
    }
}
