namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine
{
	using System.Threading.Tasks;
	using WELSAVEL.R2S.Core.DataTransfer;

	public partial class MeasurementLine
	{
		/// <summary>
		/// Moves the selected end of the line to a position, and measures it again.
		/// </summary>
		/// <param name="position">the position.</param>
		/// <returns>a <see cref="Task" />.</returns>
		public Task UpdateSelectedPosition(Vector3D position) => this.Redraw(position);
	}
}
