namespace TalsaVio.ADF
{
	/// <summary>
	/// Implemented by every action an ADFRuleManager holds and executes in insertion order.
	/// </summary>
	public interface IActionRule
	{
	}
}
