/*
 * Checks a scanned value and its aim code against optional rules: a prefix, a suffix, length
 * bounds and a list of allowed aim codes. Any rule left unset is skipped.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalsaVio.ADF
{
	public class Criteria
	{
		public string StartsWith { get; set; }

		public string EndsWith { get; set; }

		public int MinLength { get; set; }

		public int MaxLength { get; set; }

		private readonly IReadOnlyCollection<string> _aimCodeIdentifiers;

		public IReadOnlyCollection<string> AimCodeIdentifiers { get { return _aimCodeIdentifiers; } }

		/// <summary>
		/// Keeps a reference to the caller's list, so later edits to that list change which aim
		/// codes match.
		/// </summary>
		public Criteria(List<string> aimList)
		{
			_aimCodeIdentifiers = aimList;
		}

		public Criteria()
		{
			_aimCodeIdentifiers = new List<string>();
		}

		/// <summary>
		/// Returns false at the first rule that fails.
		/// </summary>
		public bool CriteriaMatch(string aimCodeFromScanner, string valueFromScanner)
		{
			if (!string.IsNullOrEmpty(StartsWith))
			{
				if (!valueFromScanner.StartsWith(StartsWith))
				{
					return false;
				}
			}

			if (!string.IsNullOrEmpty(EndsWith))
			{
				if (!valueFromScanner.EndsWith(EndsWith))
				{
					return false;
				}
			}

			// Zero or negative bounds turn the check off. For example, MinLength 3 rejects "12".
			if (MinLength > 0)
			{
				if (valueFromScanner.Length < MinLength)
				{
					return false;
				}
			}

			if (MaxLength > 0)
			{
				if (valueFromScanner.Length > MaxLength)
				{
					return false;
				}
			}

			// Aim codes are compared without regard to case.
			if (AimCodeIdentifiers.Count > 0)
			{
				if (!_aimCodeIdentifiers.ToList().Exists(ai =>
					ai.Equals(aimCodeFromScanner, System.StringComparison.InvariantCultureIgnoreCase)))
				{
					return false;
				}
			}

			return true;
		}
	}
}
