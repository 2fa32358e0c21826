namespace MyDrugs.Util
{
	/// <summary>
	/// Files kept by name in the app's own folder; a load of a missing file gives null.
	/// </summary>
	public interface IFileSystemService
	{
		void SaveText(string filename, string text);

		string LoadText(string filename);

		void SaveBytes(string filename, byte[] bytes);

		byte[] LoadBytes(string filename);
	}
}
