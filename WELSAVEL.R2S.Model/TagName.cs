using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model
{
	/// <summary>
	/// Simple struct for holding the Id and Name of a Datatag. 
	/// </summary>
	public class TagName
	{
		#region Properties
		/// <summary>
		/// The unique Id of the datatag.
		/// This is nullable.
		/// </summary>
		public TagId? TagId {get;set;}
		
		/// <summary>
		/// The name of the datatag.
		/// </summary>
		public string Name {get;set;}
		#endregion Properties
	}
}
