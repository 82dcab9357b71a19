namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class RightToolbarPanel
    {
        /// <summary>
        /// Opens the panel and makes its tab the active one.
        /// </summary>
        public void Open()
        {
            // The tab is made active even when the panel is already open, so calling Open again
            // switches tabs without raising PanelVisiblityChanged.
            TabState.ActiveTab = TabType;
            if (IsOpen)
            {
                return;
            }

            IsOpen = true;
            PanelVisiblityChanged?.Invoke(this, true);
            StateHasChanged();
        }

        /// <summary>
        /// Closes the panel as its close button does.
        /// </summary>
        public void Close() => CloseBackClickHandler();

        /// <summary>
        /// Reached only after ComfirmCanClose has allowed the close.
        /// </summary>
        private void CompleteClose()
        {
            IsOpen = false;
            PanelVisiblityChanged?.Invoke(this, false);
            StateHasChanged();
        }
    }
}
