using System.Linq;
using Klondike;
using Xunit;

namespace Klondike.Tests
{
	public class CardRulesTests
	{
		[Fact]
		public void InitializePutsTheWholeDeckIntoTheStock()
		{
			var table = new Playtable();
			table.Initialize(new KlondikeDeckGenerator().Generate());

			Assert.Equal(52, table.stock.m_cards.Count);
			Assert.Equal(52, table.stock.m_cards.Select(c => c.ID).Distinct().Count());
		}
	}
}
