namespace Syrobex.iSudoku.Tests
{
    using Syrobex.iSudoku.ElementType;
    using Xunit;

    public class SmokeTests
    {
        [Fact]
        public void PuzzleStateStartsEmpty()
        {
            PuzzleState state = new PuzzleState(9);
            Assert.True(state.IsEmpty);
        }
    }
}
