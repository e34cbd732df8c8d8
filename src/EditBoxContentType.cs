using System;

namespace RalneVo.Controls
{
	#region Enums
	/// <summary>
	/// Datatypes handled by EditBox controls.
	/// </summary>
	public enum EditBoxContentType
	{
		/// <summary>
		/// Text imposes no input or value restrictions.
		/// </summary>
		Text = 0,
		/// <summary>
		/// Whole numbers only, with an optional leading minus.
		/// </summary>
		Integer = 1,
		/// <summary>
		/// Decimal numbers, limited by DecimalDigits.
		/// </summary>
		Double = 2
	}
	#endregion
}
