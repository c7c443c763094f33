/*
 * HasErrors must be true only while ErrorList holds at least one entry, and a null list counts as
 * no errors.
 */
using VelbeTix;
using Xunit;

namespace QuaviRel.Tests
{
	public class UpdateResultTests
	{
		[Fact]
		public void HasErrorsOnlyWithAnError()
		{
			UpdateResult result = new UpdateResult();
			Assert.False(result.HasErrors);
			result.ErrorList.Add("Server not reachable");
			Assert.True(result.HasErrors);
			result.ErrorList = null;
			Assert.False(result.HasErrors);
		}
	}
}
