// Stand-in for the maker's licence library, which cannot be had here. It holds no
// licence and always refuses: no key, setting or date lets a check pass.
using System.ComponentModel;

namespace RalneVo.ClassLibraries
{
	/// <summary>
	/// Licence check that always refuses.
	/// </summary>
	public class PrinefenLicense
	{
		/// <summary>
		/// Refuses the licence for the named product.
		/// </summary>
		public static void Validate(string product)
		{
			throw new LicenseException(null, null, "No licence for " + product);
		}
	}
}
