namespace WELSAVEL.R2S.Model.Tags
{
	public partial class Tag
	{
		/// <summary>
		/// The names of the tag's known ancestors and of the tag, from the top, joined by dots.
		/// </summary>
		public string ReconstituteFullPath() =>
			string.Join('.', new[] { GrandparentTag?.Name, ParentTag?.Name, Name }.Where(name => !string.IsNullOrEmpty(name)));

		/// <summary>
		/// The tag's own name: the last segment of its full path.
		/// </summary>
		public string ShortName() => Name;
	}
}
