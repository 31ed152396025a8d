// Stand-in for Google2u's row interface (rows generated from a spreadsheet).
namespace Google2u
{
	public interface IGoogle2uRow
	{
		int Length { get; }
		string this[int i] { get; }
	}
}
