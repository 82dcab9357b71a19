namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class RightToolbarPanel
    {
        /// <summary>
        /// Opens the panel and makes its tab the active one.
        /// </summary>
        public void Open()
        {
            TabState.ActiveTab = TabType;
            if (IsOpen)
            {
                return;
            }

            IsOpen = true;
            PanelVisiblityChanged?.Invoke(this, true);
            StateHasChanged();
        }

        private void CompleteClose()
        {
            IsOpen = false;
            PanelVisiblityChanged?.Invoke(this, false);
            StateHasChanged();
        }
    }
}
