using System.Threading.Tasks;

namespace MyDrugs
{
	public interface ICurrentVersionCheckService
	{
		/// <summary>
		/// The latest published version numbers for this platform, or null when they could not be
		/// fetched.
		/// </summary>
		Task<int[]> GetCurrentVersion();
	}
}
