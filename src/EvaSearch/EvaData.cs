/*
 * One rating row from Tally: rater ID and data-flag.
 */
namespace EvaSearch
{
	public class EvaData
	{
		public string ID;
		public int Flag;
	}
}
